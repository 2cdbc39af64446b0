using System;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Convertisseur pour afficher le facteur de zoom actuel
    /// </summary>
    class ZoomConverter : IValueConverter
    {
        /// <summary>
        /// Convertisseur utilisé lorsque l'on modifie pas le facteur de zoom de manière directe
        /// </summary>
        /// <param name="value">Valeur de binding de la propriété</param>
        /// <param name="targetType">Non utilisé</param>
        /// <param name="parameter">Non utilisé</param>
        /// <param name="culture">Nom utilisé</param>
        /// <returns>Chaine de caractère de l'affichage</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str;
            // A null or unresolved (UnsetValue) binding gives an empty string instead of failing
            // on the cast to double.
            if (value == null || value == System.Windows.DependencyProperty.UnsetValue) {
                return "";
            }
            // The value must be a boxed double. ToString uses the current culture, so 150 gives
            // "150%" and 12.5 may show as "12,5%" under French.
            str = ((double)value).ToString();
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
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                String stringValue = value as String;
                double zoom;
                // The text must contain "%", and only the part before the first one is parsed:
                // "150%" gives 150. Parsing follows the current culture.
                if (stringValue != null && stringValue.IndexOf("%") >= 0 && Double.TryParse(stringValue.Substring(0, stringValue.IndexOf("%")), out zoom))
                {
                    return zoom;
                }
                // A non-string value or a text that does not read as a zoom returns -1, the error
                // marker named in the summary.
                return -1d;
            }
            return -1d;
        }
    }
}
