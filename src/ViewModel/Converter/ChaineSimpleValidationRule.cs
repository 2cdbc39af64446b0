/*
 * Checks that a value's text length lies within the inclusive range TailleMinimale to
 * TailleMaximale, returning Erreur as the message when it does not.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Converter
{
    class ChaineSimpleValidationRule : ValidationRule
    {
        private int tailleMinimale;
        /// <summary>
        /// Defaults to Int32.MaxValue, so with no maximum set only the minimum, 0 by default,
        /// applies.
        /// </summary>
        private int tailleMaximale = Int32.MaxValue;
        private string erreur;

        public int TailleMinimale { get => tailleMinimale; set => tailleMinimale = value; }
        public int TailleMaximale { get => tailleMaximale; set => tailleMaximale = value; }
        public string Erreur { get => erreur; set => erreur = value; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // With bounds 3 and 10, "abc" passes and "ab" fails.
                if (value.ToString().Length >= tailleMinimale && value.ToString().Length <= tailleMaximale)
                {
                    return new ValidationResult(true, null);
                }
                else
                {
                    return new ValidationResult(false, erreur);
                }
            }
            catch
            {
                // A null value makes ToString throw and fails here.
                return new ValidationResult(false, erreur);
            } 
            
            
        }
    }
}
