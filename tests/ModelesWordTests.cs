using System;
using System.Collections.Generic;
using System.IO;
using Novacode;
using WeldaTix.ViewModel;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// J28 et J30 : chaque modèle Word livré, dans chaque langue, porte les balises que le
    /// remplissage du rapport cherche, et le remplacement du texte les remplit.
    /// </summary>
    public class ModelesWordTests
    {
        static string Modele(string langue, string page)
        {
            return Path.Combine(AppContext.BaseDirectory, "Ressources", "TemplateWord", langue, "Standard-" + page + ".docx");
        }

        [Theory]
        [InlineData("fr")]
        [InlineData("en")]
        public void LesModelesPortentLesBalisesDuRapportEtSeRemplissent(string langue)
        {
            DocX pageDeGarde = DocX.Load(Modele(langue, "PageDeGarde"));
            DocX inspection = DocX.Load(Modele(langue, "Inspection"));

            Assert.True(pageDeGarde.ResearchParagraph("<<<Logo>>>") >= 0);
            foreach (string balise in new[] { "<<<ImageIR>>>", "<<<ImageNum>>>", "<<<ImageFusion>>>", "<<<Graphics>>>", "<<<Shapes>>>", "<<<Bluetooth>>>" })
                Assert.True(inspection.ResearchParagraph(balise) >= 0, balise);
            Assert.Equal(-1, inspection.ResearchParagraph("<<<Absente>>>"));

            pageDeGarde.ReplaceText(new List<string> { "<<<Title>>>", "<<<Comments>>>" }, new List<string> { "Poste 3", null });
            int titre = pageDeGarde.ResearchParagraph("Poste 3");
            Assert.True(titre >= 0);
            Assert.DoesNotContain("<<<", pageDeGarde.Paragraphs[titre].Text);
            Assert.Equal(-1, pageDeGarde.ResearchParagraph("<<<Comments>>>"));
        }
    }
}
