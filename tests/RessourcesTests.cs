using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// J36 et J38 : chaque clé que le code lit dans RmReleve ou RmRapport, descriptions de Priorite
    /// comprises, existe en français et en anglais (sinon le message affiché est vide).
    /// </summary>
    public class RessourcesTests
    {
        static string Src([CallerFilePath] string ici = "")
        {
            return Path.Combine(Path.GetDirectoryName(ici), "..", "src");
        }

        [Theory]
        [InlineData("Releve")]
        [InlineData("Rapport")]
        public void ToutesLesClesLuesExistentDansLesDeuxLangues(string nom)
        {
            string code = string.Join("\n", Directory.GetFiles(Src(), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
            var cles = Regex.Matches(code, "Rm" + nom + @"\.GetString\(""([^""]+)""\)").Select(m => m.Groups[1].Value).ToList();
            if (nom == "Rapport")
                cles.AddRange(Regex.Matches(File.ReadAllText(Path.Combine(Src(), "Model", "Rapport", "Priorite.cs")), @"Description\(""([^""]+)""\)").Select(m => m.Groups[1].Value));
            Assert.NotEmpty(cles);

            foreach (string fichier in new[] { nom + ".resx", nom + ".en.resx" })
            {
                var presentes = XDocument.Load(Path.Combine(Src(), "Ressources", fichier)).Root.Elements("data")
                    .Where(d => !string.IsNullOrEmpty((string)d.Element("value"))).Select(d => (string)d.Attribute("name")).ToHashSet();
                Assert.Empty(cles.Where(c => !presentes.Contains(c)).Distinct());
            }
        }
    }
}
