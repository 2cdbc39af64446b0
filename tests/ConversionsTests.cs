/*
 * Checks Temperature conversions between Celsius, Fahrenheit and Kelvin, and its rejection of
 * values below absolute zero or of an unknown unit letter. It also checks the history list's size
 * limit, duplicate removal and ordering.
 */
using System;
using System.Globalization;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.Rapport;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Conversions d'unités de température ; règles de la liste de l'historique.
    /// </summary>
    public class ConversionsTests
    {
        [Fact]
        public void LesTemperaturesSeConvertissentEntreLesTroisUnites()
        {
            Assert.Equal(100M, new Temperature("F", 212M).Celsius);
            Assert.Equal(-40M, new Temperature(-40M).Fahrenheit);
            // The unit letter is accepted in lower case: 300 K minus 273.15 gives 26.85 °C.
            Assert.Equal(26.85M, new Temperature("k", 300M).Celsius);
            Assert.Equal(273.15M, new Temperature(0M).Kelvin);
            // 21.46 is rounded to one decimal, and the French culture supplies the comma.
            Assert.Equal("21,5 °C", new Temperature(21.46M).ToString("C", new CultureInfo("fr-FR")));
        }

        [Fact]
        public void SousLeZeroAbsoluOuUniteInconnueLaTemperatureEstRefusee()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new Temperature(-273.16M));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Temperature("K", -1M));
            Assert.Throws<FormatException>(() => new Temperature("X", 10M));
        }

        [Fact]
        public void LHistoriqueGardeSixRapportsSansDoublonLePlusRecentEnTete()
        {
            var historique = new ObservableNoDoublonWithRemplacementCollection<string>();
            for (int i = 1; i <= 7; i++)
                historique.Insert(0, "r" + i + ".rap");
            historique.Insert(0, "r4.rap");

            // Seven inserts at the head leave r7 down to r2, r1 being dropped past six;
            // re-inserting r4 removes its old entry before placing it first.
            Assert.Equal(new[] { "r4.rap", "r7.rap", "r6.rap", "r5.rap", "r3.rap", "r2.rap" }, historique);

            // Add also removes the existing r7, so the name moves to the end.
            historique.Add("r7.rap");
            Assert.Equal(new[] { "r4.rap", "r6.rap", "r5.rap", "r3.rap", "r2.rap", "r7.rap" }, historique);
        }
    }
}
