/*
 * Accepts an emissivity typed as a number, with a comma or dot decimal separator, from 0.001 up to
 * EmissiviteConverter.EmissiviteMax inclusive; unparseable, null or out-of-range input fails with
 * the fixed message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Méthode de validation de l'émissivité
    /// </summary>
    class EmissiviteValidationRule : ValidationRule
    {

        private static string erreur = "L'Emissivité est un nombre compris entre 0 et 1.";
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                var valeur = Double.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
                // The lower bound is fixed here rather than read from the converter, so 0 itself
                // is rejected.
                if (valeur < 0.001)
                {
                    return new ValidationResult(false, erreur);
                }
                if (valeur > EmissiviteConverter.EmissiviteMax)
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
