/*
 * Converts Celsius temperatures to text in the application's chosen unit, and typed text back to
 * Celsius. Convert takes its decimal count from the binding parameter and clamps at absolute zero
 * before Temperature formats the value. ConvertBack finds a unit letter in the text, or uses the
 * application's unit if there is none, and lets Temperature convert to Celsius.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using WeldaTix.Model;

namespace WeldaTix.ViewModel.Converter
{
    class TemperatureConverter : IValueConverter
    {
        public static int ChiffresApresVirgule = 1; //Nb de chiffre après virgulre dans l'affichage
        public static decimal TemperatureMin = -273.15m; //Valeur mini de température en Celsius (temp 0 K)
        public static decimal TemperatureParDefaut = 20.0m; //Valeur de température par défaut
        public Object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value must be a boxed float. NaN is shown as the text "NaN" without any
            // formatting.
            if (float.IsNaN((float)value))
            {
                return "NaN";
            }

            Temperature temperature; //température a afficher

            int chiffreApresVirgule = ChiffresApresVirgule;
            //Récupérer les chiffres après la virgule (paramètrage par TexBox)
            if (parameter != null)
            {
                try
                {
                    // An unparseable parameter is ignored, and the class default decimal count
                    // stays in use.
                    chiffreApresVirgule = int.Parse(parameter.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
                }
                catch (Exception ) { }
            }
            string format = "F" + chiffreApresVirgule.ToString();

            decimal temperatureEnCelsius;
            try
            {
                // float.ToString follows the current culture, so a comma separator is turned into
                // a dot first. For example, 21,5 is read as 21.5, and -300 is raised to -273.15.
                temperatureEnCelsius = decimal.Parse(value.ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
                if (temperatureEnCelsius < TemperatureMin)
                    temperatureEnCelsius = TemperatureMin;
            }
            catch (Exception)
            {
                temperatureEnCelsius = TemperatureParDefaut;
            }
            temperature = new Temperature(temperatureEnCelsius);
            return temperature.ToString(((App)App.Current).TemperatureUnit.ToString(), CultureInfo.InvariantCulture, format);

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string unite = null;
                // The unit is the first of C, F or K found, in that priority order, so "98,6 °F"
                // gives F. Text with none of these letters is read in the application's current
                // unit.
                int position = value.ToString().ToUpper().IndexOf('C');
                if (position == -1) position = value.ToString().ToUpper().IndexOf('F');
                if (position == -1) position = value.ToString().ToUpper().IndexOf('K');
                if (position == -1) unite = ((App)App.Current).TemperatureUnit.ToString();
                else unite = value.ToString().ToUpper().Substring(position, 1);

                // The number is the text before the first unit or separator character, which is
                // "98,6" in that example, parsed after its comma becomes a dot.
                string[] chiffres = value.ToString().ToUpper().Split('C', 'G', 'K', 'F', '°', ' ');
                decimal temperature = decimal.Parse(chiffres[0].Replace(',', '.'), CultureInfo.InvariantCulture); //Temperature dans l'unité choisi par l'utilisateur

                Temperature tempCelsius;
                try
                {
                    tempCelsius = new Temperature(unite, temperature);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // When Temperature rejects the unit with ArgumentOutOfRangeException, the
                    // number is taken as Celsius.
                    tempCelsius = new Temperature("C", temperature);
                }

                return tempCelsius.Celsius; //retourne temperature en celsius par defaut 
            }
            catch (Exception)
            {
                return TemperatureParDefaut;
            }
        }
    }
}
