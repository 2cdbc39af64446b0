/*
 * Maps a temperature unit's English name, held as a string in the source, to TemperatureUnitEnum
 * and back; any unrecognised name, null or non-string gives Celsius.
 */
using WeldaTix.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Converter pour les différentes unités de température
    /// </summary>
    public class TemperatureUnitEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is exact and case-sensitive: "celsius" falls to the default.
            switch (value as string)
            {
                case "Celsius":
                    return TemperatureUnitEnum.C;
                case "Kelvin":
                    return TemperatureUnitEnum.K;
                case "Fahrenheit":
                    return TemperatureUnitEnum.F;
                default:
                    return TemperatureUnitEnum.C;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws InvalidCastException for a value of another type and
            // NullReferenceException for null; any other enum value gives "Celsius".
            TemperatureUnitEnum unite = (TemperatureUnitEnum)value;
            switch (unite)
            {
                case TemperatureUnitEnum.C:
                    return "Celsius";
                case TemperatureUnitEnum.K:
                    return "Kelvin";
                case TemperatureUnitEnum.F:
                    return "Fahrenheit";
                default:
                    return "Celsius";
            }
        }
    }
}
