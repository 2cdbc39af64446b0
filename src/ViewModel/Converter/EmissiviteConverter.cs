/*
 * Converts emissivity between the bound number and the text shown for editing. Convert formats
 * with ChiffresApresVirgule decimals, and ConvertBack parses, rounds and clamps typed text into
 * [EmissiviteMin, EmissiviteMax], returning EmissiviteParDefaut when parsing fails.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    class EmissiviteConverter : IValueConverter
    {
        public static int ChiffresApresVirgule = 3; //Nb de chiffre après virgulre dans l'affichage
        public static double EmissiviteMax = 1;
        public static double EmissiviteMin = 0.01;
        public static decimal EmissiviteParDefaut = 1.0m;

        public Object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Commas become dots before the invariant parse, so "0,95" and "0.95" both give 0.95,
            // which is shown as "0.950". Here a parse failure is not caught.
            double val = Double.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
            return val.ToString("F" + ChiffresApresVirgule, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double val = double.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);

                // Rounding happens before clamping, so "0,0004" rounds to 0 and is then raised to
                // 0.01.
                val = Math.Round(val, ChiffresApresVirgule);

                if (val > EmissiviteMax)
                    val = EmissiviteMax;

                if (val < EmissiviteMin)
                    val = EmissiviteMin;

                return val;
            }
            catch (Exception)
            {
                // The fallback is a double, like successful conversions.
                return (double)EmissiviteParDefaut;
            }
        }
    }
}
