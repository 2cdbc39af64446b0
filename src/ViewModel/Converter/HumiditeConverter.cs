/*
 * Converts relative humidity between a number and text ending in " %". Convert formats with one
 * decimal, and ConvertBack strips the sign, rounds the value and clamps it into [HumiditeMin,
 * HumiditeMax], returning HumiditeParDefaut on any failure.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{

    class HumiditeConverter : IValueConverter
    {
        public static int ChiffresApresVirgule = 1; //Nb de chiffre après virgulre dans l'affichage
        public static double HumiditeMax = 100;
        public static double HumiditeMin = 1;
        public static double HumiditeParDefaut = HumiditeMin;
        public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = Double.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
            return val.ToString("F" + ChiffresApresVirgule, CultureInfo.InvariantCulture) + " %";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Splitting on '%' and on space leaves the number in the first piece, so "45,25 %"
                // yields "45,25".
                var chiffres = value.ToString().Split('%', ' ');

                var val = double.Parse(chiffres[0].Replace(',', '.'), CultureInfo.InvariantCulture);

                // Math.Round rounds midpoints to even by default, so 45.25 becomes 45.2 before the
                // clamp.
                val = Math.Round(val, ChiffresApresVirgule);

                if (val > HumiditeMax)
                    val = HumiditeMax;
                if (val < HumiditeMin)
                    val = HumiditeMin;

                return val;
            }
            catch
            {
                // The fallback is the lowest humidity the clamp allows.
                return HumiditeParDefaut;
            }
        }
    }

}
