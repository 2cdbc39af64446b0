using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Surligne une vignette : le chemin lié (value) égal au chemin de la vignette (parameter)
    /// donne le pinceau de surbrillance, sinon un pinceau transparent.
    /// </summary>
    class StringCompareToBrushConverter : IValueConverter
    {
        #region Attributs

        /// <summary>
        /// Pinceau de la vignette sélectionnée.
        /// </summary>
        public static readonly Brush PinceauSurbrillance = Brushes.DodgerBlue;

        #endregion

        #region Méthodes

        /// <param name="value">Chemin sélectionné (string, peut être null)</param>
        /// <param name="parameter">Chemin de la vignette</param>
        /// <returns>PinceauSurbrillance si les deux chemins sont égaux, sinon Brushes.Transparent</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string chemin = value as string;
            string cheminVignette = parameter == null ? null : parameter.ToString();
            if (chemin != null && cheminVignette != null && string.Equals(chemin, cheminVignette, StringComparison.OrdinalIgnoreCase))
                return PinceauSurbrillance;
            return Brushes.Transparent;
        }

        /// <summary>
        /// Non utilisé (liaison à sens unique).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
