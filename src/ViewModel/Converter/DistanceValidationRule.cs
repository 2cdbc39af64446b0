using WeldaTix.Model;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Méhode de validation de la distance effective
    /// </summary>
    class DistanceValidationRule : ValidationRule
    {

        private static string erreur = "La Distance Effective est un nombre compris entre 1cm (0.01) et 1km (1000).";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // Only lowercase m and spaces are split off: "5 m" gives 5, "5 ft" gives 5 feet,
                // and "5ft" fails to parse.
                String[] param = value.ToString().Split(new char[] { 'm', ' ' });

                var valeur = Double.Parse(param[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                // Feet (an F typed, or the app's unit when no letter is typed) are checked once
                // converted to metres, as DistanceConverter reads them.
                string texte = value.ToString().ToUpper();
                if (texte.IndexOf('M') == -1 && (texte.IndexOf('F') != -1 || ((App)App.Current).LengthUnit == LengthUnitEnum.F))
                    valeur = valeur * 0.3048;
                // Accepted range is 0.01 to 1000 inclusive, the same bounds DistanceConverter
                // clamps to.
                if (valeur < DistanceConverter.DistanceMin)
                {
                    return new ValidationResult(false, erreur);
                }
                if (valeur > DistanceConverter.DistanceMax)
                {
                    return new ValidationResult(false, erreur);
                }
                return new ValidationResult(true, null);
            }
            catch
            {
                return new ValidationResult(false, erreur);
            }
        }
    }
}
