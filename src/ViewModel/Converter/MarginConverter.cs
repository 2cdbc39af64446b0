using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Marge en pourcentages de la taille de l'image : values = { largeur, hauteur, gauche %,
    /// haut %, droite %, bas % } ; gauche et droite sont des pourcentages de la largeur, haut et
    /// bas de la hauteur. Avec 320 × 240 et { 5, 5, 0, 0 } la marge vaut (16, 12, 0, 0).
    /// </summary>
    class MarginConverter : IMultiValueConverter
    {
        #region Méthodes

        /// <param name="values">Six nombres (double, int...) ; une valeur absente ou non numérique compte 0</param>
        /// <returns>Thickness</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double largeur = Valeur(values, 0), hauteur = Valeur(values, 1);
            return new Thickness(largeur * Valeur(values, 2) / 100, hauteur * Valeur(values, 3) / 100,
                                 largeur * Valeur(values, 4) / 100, hauteur * Valeur(values, 5) / 100);
        }

        /// <summary>
        /// Non utilisé.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static double Valeur(object[] values, int index)
        {
            if (values == null || index >= values.Length || !(values[index] is IConvertible))
                return 0;
            try
            {
                double v = System.Convert.ToDouble(values[index], CultureInfo.InvariantCulture);
                return double.IsNaN(v) || double.IsInfinity(v) ? 0 : v;
            }
            catch (FormatException)
            {
                return 0;
            }
        }

        #endregion
    }
}
