using System.Collections.Generic;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Recherche et remplacement des balises &lt;&lt;&lt;...&gt;&gt;&gt; dans les modèles Word chargés
    /// avec DocX.
    /// </summary>
    static class DocXExtensions
    {
        /// <summary>
        /// Renvoie l'indice, dans doc.Paragraphs, du premier paragraphe dont le texte contient la
        /// balise, ou -1 si aucun ne la contient. L'indice n'est valable que tant que le document
        /// n'est pas modifié.
        /// </summary>
        public static int ResearchParagraph(this Novacode.DocX doc, string tag)
        {
            var paragraphes = doc.Paragraphs;
            for (int i = 0; i < paragraphes.Count; i++)
            {
                if (paragraphes[i].Text.Contains(tag))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Remplace, dans tous les paragraphes du document, chaque chaîne de search par la chaîne
        /// de même indice dans replace. Une valeur null remplace par une chaîne vide. Une balise
        /// coupée sur plusieurs runs par Word est aussi remplacée.
        /// </summary>
        public static void ReplaceText(this Novacode.DocX doc, List<string> search, List<string> replace)
        {
            foreach (var paragraphe in doc.Paragraphs)
            {
                for (int i = 0; i < search.Count; i++)
                    paragraphe.ReplaceText(search[i], replace[i] ?? "");
            }
        }
    }
}
