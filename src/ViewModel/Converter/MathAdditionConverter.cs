using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Ajoute le paramètre à la valeur liée, par exemple pour décaler un marqueur de la moitié de
    /// sa taille : 120 avec le paramètre -4,5 donne 115,5.
    /// </summary>
    class MathAdditionConverter : IValueConverter
    {
        #region Méthodes

        /// <param name="value">Nombre lié</param>
        /// <param name="parameter">Nombre ajouté (double, ou chaîne au format invariant) ; absent = 0</param>
        /// <returns>value + parameter en double</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double valeur = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double ajout = parameter == null ? 0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return valeur + ajout;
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
