using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Chaque clé que le code lit dans RmReleve ou RmRapport, descriptions de Priorite
    /// comprises, existe en français et en anglais (sinon le message affiché est vide), sous un seul nom
    /// à la casse près.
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
                var donnees = XDocument.Load(Path.Combine(Src(), "Ressources", fichier)).Root.Elements("data").ToList();
                // Les noms de ressources ignorent la casse : deux noms qui n'en diffèrent que par elle
                // n'en font qu'un à la construction, et l'un des deux est perdu.
                Assert.Empty(donnees.GroupBy(d => (string)d.Attribute("name"), System.StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key));
                var presentes = donnees
                    .Where(d => !string.IsNullOrEmpty((string)d.Element("value"))).Select(d => (string)d.Attribute("name")).ToHashSet();
                Assert.Empty(cles.Where(c => !presentes.Contains(c)).Distinct());
            }
        }
    }
}
