/*
 * Holds one temperature as a Celsius decimal, built from Celsius directly or from a value in
 * Celsius, Fahrenheit or Kelvin chosen by a one-letter format, and rejects anything below absolute
 * zero. The Fahrenheit and Kelvin properties derive from the stored Celsius, and the ToString
 * overloads funnel into the four-argument one, which picks the unit by letter and the number
 * format, one decimal by default.
 */
using System;
using System.Globalization;

namespace WeldaTix.ViewModel.Converter
{
    /// <summary>
    /// Objet Température manipulant niv de base les Celcius,les Kelvin et les fahrenheit
    /// </summary>
    public class Temperature : IFormattable
    {
       

        /// <summary>
        /// Always in Celsius; the constructors convert other units before storing.
        /// </summary>
        decimal temp;

        public Temperature(decimal temperature)
        {
            if (temperature < -273.15M)
                throw new ArgumentOutOfRangeException(string.Format("{0} is less than absolute zero.", temperature));

            this.temp = temperature;
        }

        /// <summary>
        /// Format is a unit letter, case-insensitive; null or empty means Celsius, and any other
        /// letter throws FormatException.
        /// </summary>
        public Temperature(string format, decimal temperature)
        {
            if (String.IsNullOrEmpty(format))
                format = "G";

            switch (format.ToUpperInvariant())
            {
                case "G":
                case "C":
                    if (temperature < -273.15M)
                        throw new ArgumentOutOfRangeException(string.Format("{0} is less than absolute zero.", temperature));

                    this.temp = temperature;
                    break;
                case "F":
                    // Checked after conversion: -459.67 °F gives exactly -273.15 and passes, -460
                    // °F is rejected.
                    if ((((temperature - 32) / 1.8M)) < -273.15M)
                        throw new ArgumentOutOfRangeException(string.Format("{0} is less than absolute zero.", temperature));

                    this.temp = (temperature - 32) / 1.8M;
                    break;
                case "K":
                    if (temperature < 0)
                        throw new ArgumentOutOfRangeException(string.Format("{0} is less than absolute zero.", temperature));

                    // 300 K is stored as 26.85 °C.
                    this.temp = (temperature - 273.15M);
                    break;
                default:
                    throw new FormatException(String.Format("The {0} format string is not supported.", format));
            }
        }

        public decimal Celsius
        {
            get { return temp; }
        }

        public decimal Fahrenheit
        {
            // 100 °C gives 212 °F.
            get { return (temp * 1.8M) + 32; }
        }

        public decimal Kelvin
        {
            get { return temp + 273.15M; }
        }

        public override string ToString()
        {
            return ToString("G", CultureInfo.CurrentCulture);
        }

        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            // F1 rounds to one decimal: 21.46 °C shows as "21.5 °C" in a culture using a dot.
            return ToString(format, provider, "F1");
        }

        public string ToString(string format, IFormatProvider provider, string stringformat)
        {
            if (String.IsNullOrEmpty(format))
                format = "G";

            // A null provider falls back to the current culture, which also sets the decimal
            // separator.
            if (provider == null)
                provider = CultureInfo.CurrentCulture;

            switch (format.ToUpperInvariant())
            {
                case "G":
                case "C":
                    return temp.ToString(stringformat, provider) + " °C";
                case "F":
                    return Fahrenheit.ToString(stringformat, provider) + " °F";
                case "K":
                    return Kelvin.ToString(stringformat, provider) + " K";
                default:
                    throw new FormatException(String.Format("The {0} format string is not supported.", format));
            }
        }
    }
}
