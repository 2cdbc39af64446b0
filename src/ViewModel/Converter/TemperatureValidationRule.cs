using System;
using System.Globalization;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Méthode de vlidation du format de la température
    /// </summary>
    class TemperatureValidationRule : ValidationRule
    {
        private static string erreur = "La Température Ambiante n'est pas valide, attention à l'unité choisie.";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // Only uppercase unit letters, ° and spaces are split off, so "20 °C" passes while
                // " 20" or "20c" fail.
                String[] param = value.ToString().Split('C', 'G', 'K', 'F', '°',' ');
                // Constructed only for its check against absolute zero in the typed unit, or the
                // app's unit when none is typed, as TemperatureConverter reads it.
                int position = value.ToString().ToUpper().IndexOfAny(new char[] { 'C', 'F', 'K' });
                string unite = position == -1 ? ((App)App.Current).TemperatureUnit.ToString() : value.ToString().ToUpper().Substring(position, 1);
                var temp = new Temperature(unite, decimal.Parse(param[0].Replace(',', '.'), CultureInfo.InvariantCulture));

                return new ValidationResult(true, null);
            }
            catch
            {
                return new ValidationResult(false, erreur);
            }
        }
    }
}
