/*
 * Holds the application-wide settings of the WPF app: a static data folder beside the executable,
 * which is created at startup, plus the chosen temperature unit, length unit and UI culture. Each
 * setter stores its value and then raises PropertyChanged with the property name, so bindings to
 * these settings refresh. The culture setter also pushes the culture to the localization manager
 * and to the current thread.
 */
using System;
using System.IO;
using System.Reflection;
using Infralution.Localization.Wpf;
using WeldaTix.Model;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows;


namespace WeldaTix
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged
    {
        /// <summary>
        /// Répertoire où sont localisés les fichiers de données
        /// </summary>
        public static Uri DataDirectory = new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName + "/Data/");

        private TemperatureUnitEnum temperatureUnit = TemperatureUnitEnum.F;
        private LengthUnitEnum lengthUnit = LengthUnitEnum.F;

        /// <summary>
        /// Constructeur
        /// </summary>
        public App()
        {
            // Creates the Data folder if it is absent. CreateDirectory does nothing when the
            // folder already exists, so later reads and writes under DataDirectory always find it.
            System.IO.Directory.CreateDirectory(DataDirectory.LocalPath); 
        }

        public TemperatureUnitEnum TemperatureUnit
        {
            get
            {
                return this.temperatureUnit;
            }
            set
            {
                this.temperatureUnit = value;
                this.OnPropertyChanged("TemperatureUnit");
            }
        }

        public LengthUnitEnum LengthUnit
        {
            get
            {
                return this.lengthUnit;
            }
            set
            {
                this.lengthUnit = value;
                this.OnPropertyChanged("LengthUnit");
            }
        }

        public string CultureCurrent
        {
            get
            {
                return CultureManager.UICulture.ToString();
            }

            set
            {
                try
                {
                    // An unknown culture name makes the CultureInfo constructor throw. Control
                    // then goes to the fallback below before any thread culture has been changed.
                    CultureManager.UICulture = new CultureInfo(value);
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(value);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
                }
                catch (Exception)
                {
                    // The fallback reapplies the thread's current culture, so a bad name leaves
                    // the UI on the culture already in use. PropertyChanged is still raised in
                    // both cases.
                    CultureManager.UICulture = CultureInfo.CurrentCulture;
                    Thread.CurrentThread.CurrentCulture = CultureManager.UICulture;
                    Thread.CurrentThread.CurrentUICulture = CultureManager.UICulture;
                }

                this.OnPropertyChanged("CultureCurrent");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from non-DEBUG builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                Debug.Fail(msg);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
