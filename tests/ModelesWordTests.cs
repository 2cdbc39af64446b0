using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Chaque modèle Word livré, dans chaque langue, porte les balises que le
    /// remplissage de sa page (PageDeGardeThread, PageInspectionThread) cherche.
    /// </summary>
    public class ModelesWordTests
    {
        // Balises de l'autre mise en page, cherchées à défaut de celle des modèles livrés :
        // <<<Graphic1>>> à <<<Graphic3>>> sans <<<Graphics>>>, <<<Images>>> au lieu de <<<ImageIR>>>.
        static readonly Dictionary<string, string> Variantes = new Dictionary<string, string>
        {
            ["<<<Graphic1>>>"] = "<<<Graphics>>>", ["<<<Graphic2>>>"] = "<<<Graphics>>>",
            ["<<<Graphic3>>>"] = "<<<Graphics>>>", ["<<<Images>>>"] = "<<<ImageIR>>>",
        };

        static string Src([CallerFilePath] string ici = "")
        {
            return Path.Combine(Path.GetDirectoryName(ici), "..", "src");
        }

        [Theory]
        [InlineData("fr", "PageDeGarde", "PageDeGardeThread.cs")]
        [InlineData("fr", "Inspection", "PageInspectionThread.cs")]
        [InlineData("en", "PageDeGarde", "PageDeGardeThread.cs")]
        [InlineData("en", "Inspection", "PageInspectionThread.cs")]
        public void ChaqueModeleLivrePorteLesBalisesDeSaPage(string langue, string page, string code)
        {
            var balises = Regex.Matches(File.ReadAllText(Path.Combine(Src(), "ViewModel", code)), "\"(<<<\\w+>>>)\"")
                .Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.NotEmpty(balises);
            string[] modeles = Directory.GetFiles(Path.Combine(Src(), "Ressources", "TemplateWord", langue), "*-" + page + ".docx");
            Assert.NotEmpty(modeles);

            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            foreach (string modele in modeles)
            {
                string texte;
                using (ZipArchive zip = ZipFile.OpenRead(modele))
                using (Stream xml = zip.GetEntry("word/document.xml").Open())
                    // Les w:t de chaque paragraphe mis bout à bout : une balise coupée en plusieurs runs reste entière.
                    texte = string.Join("\n", XDocument.Load(xml).Descendants(w + "p").Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value))));
                Assert.Empty(balises.Where(b => !texte.Contains(b) && !(Variantes.TryGetValue(b, out string v) && texte.Contains(v)))
                    .Select(b => Path.GetFileName(modele) + " : " + b));
            }
        }
    }
}
