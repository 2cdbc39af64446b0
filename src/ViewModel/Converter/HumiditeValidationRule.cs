/*
 * Accepts a humidity percentage within HumiditeConverter's inclusive HumiditeMin to HumiditeMax
 * range, failing with the fixed message on any out-of-range, unparseable or null input.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Méthode de validation de l'humidité
    /// </summary>
    class HumiditeValidationRule : ValidationRule
    {
        private static string erreur = "L'humidité est un pourcentage (nombre compris entre 1 et 100).";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // Splitting on % and space keeps the number first, so "45 %" and "45%" both give
                // "45"; a leading space leaves an empty first part that fails to parse.
                String[] param = value.ToString().Split(new char[] { '%', ' ' });

                var valeur = Double.Parse(param[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                if (valeur < HumiditeConverter.HumiditeMin)
                {
                    return new ValidationResult(false, erreur);
                }
                if (valeur > HumiditeConverter.HumiditeMax)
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
