/*
 * Shows a distance stored in metres as text in the application's length unit, and reads typed text
 * back into metres clamped to the DistanceMin to DistanceMax range. Both directions accept a comma
 * or a dot as decimal separator and parse with the invariant culture.
 */
using WeldaTix.Model;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Converter pour les conversions de distance
    /// </summary>
    class DistanceConverter : IValueConverter
    {
        /// <summary>
        /// These public static settings are shared by every instance; DistanceValidationRule also
        /// checks against DistanceMin and DistanceMax.
        /// </summary>
        public static int ChiffresApresVirgule = 2;
        public static double DistanceMax = 1000; 
        public static double DistanceMin = 0.01;
        public static decimal DistanceParDefaut = 5;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueM = Double.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
            if (((App)Application.Current).LengthUnit != LengthUnitEnum.M)
            {
                // Metres to feet: 5 m becomes 16.404..., shown as "16.40 ft" with the default two
                // decimals.
                valueM = valueM / 0.3048;
                return valueM.ToString("F" + ChiffresApresVirgule, CultureInfo.InvariantCulture) + " ft";
            }
            return valueM.ToString("F" + ChiffresApresVirgule, CultureInfo.InvariantCulture) + " m";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string unite = null;
                var indexUnite = value.ToString().ToUpper().IndexOf('M');
                if (indexUnite == -1)
                {
                    indexUnite = value.ToString().ToUpper().IndexOf('F');
                }

                // With no M or F typed, the text is read in the app's current unit.
                if (indexUnite == -1)
                {
                    unite = ((App)Application.Current).LengthUnit.ToString();
                }
                else 
                { unite = value.ToString().ToUpper().Substring(indexUnite, 1); }

                // Splitting the upper-cased text on M, F and space keeps the number first: "5 FT"
                // gives "5", "", "T"; a leading space would leave an empty first part and fall to
                // the default.
                String[] param = value.ToString().ToUpper().Split(new char[] { 'M', 'F', ' ' });


                var valueM = Double.Parse(param[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                if (unite == "F")
                {                   
                    valueM = valueM * 0.3048;
                }
                if (valueM > DistanceMax )
                {
                    valueM = DistanceMax;
                }
                if (valueM < DistanceMin)
                {
                    valueM = DistanceMin;
                }
                return valueM;
            }
            catch
            {
                // Unparseable text gives 5, as a double like the other paths.
                return (double)DistanceParDefaut;
            }
        }
    }
}
