using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Convertisseur pour afficher le facteur de zoom actuel
    /// </summary>
    class ZoomStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convertisseur utilisé lorsque l'on modifie pas le facteur de zoom de manière directe
        /// </summary>
        /// <param name="value">Valeur de binding de la propriété</param>
        /// <param name="targetType">Non utilisé</param>
        /// <param name="parameter">Non utilisé</param>
        /// <param name="culture">Nom utilisé</param>
        /// <returns>Chaine de caractère de l'affichage</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str;
            // Both bound values must be present. Only the first is displayed, but a missing second
            // one still blanks the text.
            if(values[0] == null || values[1] == null || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return "";
            }
            // The first value must be a boxed double. For example, 150 gives "150%".
            str = ((double)values[0]).ToString();
            str += "%";
            return str;

        }


        /// <summary>
        /// Convertisseur utilisé lorsque l'on modifie manuellement le facteur de zoom
        /// </summary>
        /// <param name="value">Valeur de binding de la propriété</param>
        /// <param name="targetType">Non utilisé</param>
        /// <param name="parameter">Non utilisé</param>
        /// <param name="culture">Nom utilisé</param>
        /// <returns>Facteur de zoom si le converter a fonctionner, -1 en cas d'erreur </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
      
            if (value != null )
            {
                String stringValue = value as String;
                double zoom;
                if (stringValue != null && stringValue.IndexOf("%") >= 0 && Double.TryParse(stringValue.Substring(0, stringValue.IndexOf("%")), out zoom))
                {
                    // Only the first source gets the parsed number. UnsetValue in the second slot
                    // means nothing is written back to that binding.
                    return new object[] { zoom, DependencyProperty.UnsetValue };
                }
                // A non-string value or a text that does not read as a zoom returns -1 for the
                // zoom and still leaves the second source untouched.
                return new object[] { -1d, DependencyProperty.UnsetValue };
            }
            return new object[] { -1d, DependencyProperty.UnsetValue };
        }
    }
}
