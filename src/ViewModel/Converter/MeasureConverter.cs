using System;
using System.Globalization;
using System.Windows.Data;
using WeldaTix.Model.Images.Chunk;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Texte d'une mesure Bluetooth (BtMeasure) : valeur et unité, par exemple "21.50 °C" ;
    /// "OL" (hors gamme) ou "---" (en attente) selon sa validité.
    /// </summary>
    class MeasureConverter : IValueConverter
    {
        #region Attributs

        /// <summary>
        /// Nombre de décimales quand le paramètre n'en donne pas.
        /// </summary>
        public static int ChiffresApresVirgule = 2;

        #endregion

        #region Méthodes

        /// <param name="value">BtMeasure</param>
        /// <param name="parameter">Nombre de décimales (int ou chaîne), ChiffresApresVirgule si absent</param>
        /// <param name="culture">Culture du nombre, culture courante si null</param>
        /// <returns>Texte de la mesure, chaîne vide si value n'est pas une BtMeasure</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is BtMeasure))
                return "";
            BtMeasure mesure = (BtMeasure)value;
            string unite = string.IsNullOrEmpty(mesure.unit) ? "" : " " + mesure.unit.Trim();

            switch (mesure.valid)
            {
                case e_BtMeasureValid.BT_MEAS_VAL_OK:
                    int decimales;
                    if (parameter == null || !int.TryParse(parameter.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out decimales) || decimales < 0)
                        decimales = ChiffresApresVirgule;
                    return mesure.value.ToString("F" + decimales, culture ?? CultureInfo.CurrentCulture) + unite;
                case e_BtMeasureValid.BT_MEAS_VAL_OL:
                    return "OL" + unite;
                default:
                    return "---";
            }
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
