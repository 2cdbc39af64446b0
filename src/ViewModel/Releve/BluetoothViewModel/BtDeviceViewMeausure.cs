/*
 * Wraps one Bluetooth measure stored with the image, for display, and lets the user apply it to
 * the image's physical quantities. Most properties forward to the wrapped BtDeviceMeausure and
 * raise change notification, while the constructor picks the device and measure icon URIs from two
 * static tables. The ChangeInfluence command calls DoChangeInfluence, which works through the
 * owning TabBluetoothViewModel. It saves the image's own distance, humidity or ambient
 * temperature, writes the measured value in its place, and restores the saved value when the
 * measure is turned off. TabBluetoothViewModel also calls DoChangeInfluence(true) directly for
 * measures already marked as influencing.
 */
using System;
using WeldaTix.Model.Images.Chunk;
using System.Windows.Media.Imaging;
using WeldaTix.Model.Images.Bluetooth;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel.Releve.BluetoothViewModel
{
    class BtDeviceViewMeausure : MdiChildViewModel
    {
        #region Liste Icone

        /// <summary>
        /// Device icons are keyed by a fragment of the device name. The constructor takes the first
        /// key that the name contains, so one icon file can serve several models.
        /// </summary>
        private static Dictionary<String, String> dictionnaryDeviceIcone = new Dictionary<String, String>
        {
            { "MTX329","pack://application:,,,/WeldaTix;component/Ressources/Icones/asycIV.png"},
            { "F407","pack://application:,,,/WeldaTix;component/Ressources/Icones/F607.png"},
            { "F607","pack://application:,,,/WeldaTix;component/Ressources/Icones/F607.png"}
        };

        /// <summary>
        /// Measure icons are keyed by measure type, and several types share a file. Types absent
        /// from this table get the unknown-measure icon in the constructor.
        /// </summary>
        private static Dictionary<e_MeasureType, String> dictionnaryMeasureIcone = new Dictionary<e_MeasureType, String>
        {
            { e_MeasureType.MEASURE_CODE_VOLTAGE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measVolt.jpg"},
            { e_MeasureType.MEASURE_CODE_CURRENT,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measAmpere.jpg"},
            { e_MeasureType.MEASURE_CODE_FREQUENCY,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measFrequency.jpg"},
            { e_MeasureType.MEASURE_CODE_IMPEDANCE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measOhm.jpg"},
            { e_MeasureType.MEASURE_CODE_CAPACITANCE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measUnknown.jpg"},
            { e_MeasureType.MEASURE_CODE_TEMPERATURE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measTemperature.jpg"},
            { e_MeasureType.MEASURE_CODE_ABSOLUTE_HUMIDITY,"pack://application:,,,/WeldaTix;component/Ressources/Icones/nuage.png"},
            { e_MeasureType.MEASURE_CODE_SPECIFIC_HUMIDITY,"pack://application:,,,/WeldaTix;component/Ressources/Icones/nuage.png"},
            { e_MeasureType.MEASURE_CODE_RELATIVE_HUMIDITY,"pack://application:,,,/WeldaTix;component/Ressources/Icones/nuage.png"},
            { e_MeasureType.MEASURE_CODE_DISTANCE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/metre4.png"},
            { e_MeasureType.MEASURE_CODE_ACTIVE_POWER,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measPuissance.jpg"},
            { e_MeasureType.MEASURE_CODE_REACTIVE_POWER,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measPuissance.jpg"},
            { e_MeasureType.MEASURE_CODE_APPARENT_POWER,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measPuissance.jpg"},
            { e_MeasureType.MEASURE_CODE_RIPPLE,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measUnknown.jpg"},
            { e_MeasureType.MEASURE_CODE_CF,"pack://application:,,,/WeldaTix;component/Ressources/Icones/measUnknown.jpg"}
        };

        #endregion Listes des icones

        #region Attribut
        public ObservableCollection<ligneTableau> ListeProprieteAAfficher
        {
            get { return listeProprieteAAfficher; }
        }
        /// <summary>
        /// Pack URIs are chosen once in the constructor and turned into images on each read of
        /// IconeDevice and IconeMeasure.
        /// </summary>
        protected String urlIconDevice;
        protected String urlIconMeasure;
        protected ObservableCollection<ligneTableau> listeProprieteAAfficher = new ObservableCollection<ligneTableau>();
        /// <summary>
        /// The owning tab, used to reach the sibling measures, the saved original values and the
        /// image view model.
        /// </summary>
        private TabBluetoothViewModel tabBlueDevice;
        private BtDeviceMeausure deviceMeasure;
        /// <summary>
        /// Created on the first read of ChangeInfluence and reused afterwards.
        /// </summary>
        private ICommand changeInfluence;
        #endregion

        #region Propriété
        public BtDeviceMeausure DeviceMeasure
        {
            get
            {
                return deviceMeasure;
            }
            set
            {
                deviceMeasure = value;
            }
        }

        public e_BtDeviceUse DeviceUse
        {
            get { return DeviceMeasure.IdentDevice.deviceUse; }
            set { DeviceMeasure.DeviceUse = value; OnPropertyChanged("DeviceUse"); }
        }
        /// <summary>
        /// Each forwarding property writes through to the wrapped model and raises notification
        /// under its own name.
        /// </summary>
        public int Status
        {
            get { return DeviceMeasure.Status; }
            set { DeviceMeasure.Status = value; OnPropertyChanged("Status"); }
        }
        public String Address
        {
            get { return DeviceMeasure.Address; }
            set { DeviceMeasure.Address = value; OnPropertyChanged("Address"); }
        }
        public String Name
        {
            get { return DeviceMeasure.Name; }
            set { DeviceMeasure.Name = value; OnPropertyChanged("Name"); }
        }
        public int ConnectState
        {
            get { return DeviceMeasure.ConnectState; }
            set { DeviceMeasure.ConnectState = value; OnPropertyChanged("ConnectState"); }
        }
        public ushort MinReadPeriod
        {
            get { return DeviceMeasure.MinReadPeriod; }
            set { DeviceMeasure.MinReadPeriod = value; OnPropertyChanged("MinReadPeriod"); }
        }
        public ushort ReadPeriod
        {
            get { return DeviceMeasure.ReadPeriod; }
            set { DeviceMeasure.ReadPeriod = value; OnPropertyChanged("ReadPeriod"); }
        }
        /// <summary>
        /// Replacing the ident raises notification for DeviceUse through ReadPeriod so that bound
        /// views read them again; Measure and MeasureUse are not included.
        /// </summary>
        public BtIdentDevice IdentDevice
        {
            get { return DeviceMeasure.IdentDevice; }
            set
            {
                DeviceMeasure.IdentDevice = value;
                OnPropertyChanged("DeviceUse");
                OnPropertyChanged("Status");
                OnPropertyChanged("Address");
                OnPropertyChanged("Name");
                OnPropertyChanged("ConnectState");
                OnPropertyChanged("MinReadPeriod");
                OnPropertyChanged("ReadPeriod");
            }
        }

        /// <summary>
        /// Builds a new BitmapImage from urlIconDevice on every read.
        /// </summary>
        public BitmapImage IconeDevice
        {
            get
            {
                return new BitmapImage(new Uri(urlIconDevice));
            }
        }

        /// <summary>
        /// The command parameter is passed unchanged to both delegates. DoChangeInfluence casts it
        /// to bool, so the binding must supply a boxed boolean.
        /// </summary>
        public ICommand ChangeInfluence
        {
            get
            {
                if (changeInfluence == null)
                {
                    changeInfluence = new RelayCommand1Parameter(
                        (param) => this.DoChangeInfluence(param),
                        (param) => this.CanDoChangeInfluence(param)
                        );
                }

                return changeInfluence;
            }
        }

        public BtMeasure Measure
        {
            get { return DeviceMeasure.Measure; }
            // Raising "Measure" refreshes the table cells bound to this path, such as those that
            // TableauBluetoothRapViewModel creates.
            set { DeviceMeasure.Measure = value; OnPropertyChanged("Measure"); }
        }

        public e_BtMeasureUse MeasureUse
        {
            get { return DeviceMeasure.Use; }
            // Setting MeasureUse only records the state and notifies. Any effect on the image
            // comes from DoChangeInfluence, which sets this property itself.
            set { DeviceMeasure.Use = value; OnPropertyChanged("MeasureUse"); }
        }

        public BitmapImage IconeMeasure
        {
            get
            {
                // Like IconeDevice, this returns a new image built from urlIconMeasure on each
                // read.
                return new BitmapImage(new Uri(urlIconMeasure));
            }
        }
        #endregion

        #region Constructeur
        /// <summary>
        /// The device name must already be set on the model, because the icon search calls
        /// Name.Contains on it.
        /// </summary>
        public BtDeviceViewMeausure(BtDeviceMeausure device, TabBluetoothViewModel tab)
        {
            deviceMeasure = device;

            tabBlueDevice = tab;

            //Récupère l'url de l'icone de l'appreil
            foreach (String nameDevice in dictionnaryDeviceIcone.Keys)
            {
                // This is a case-sensitive substring test, so a name such as "XYZ F607 A" matches
                // the F607 key. The first matching key in the dictionary's enumeration order wins.
                if (Name.Contains(nameDevice))
                {
                    urlIconDevice = dictionnaryDeviceIcone[nameDevice];
                    break;
                }
            }
            // No key matched the name, so a generic help icon is used.
            if (urlIconDevice == null)
            {
                urlIconDevice = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Information(Help)_7833.png";
            }

            //Récupère l'url de l'icone de la mesure
            if (!dictionnaryMeasureIcone.TryGetValue(deviceMeasure.Measure.ident, out urlIconMeasure))
            {
                // Measure types missing from the table fall back to the unknown-measure icon.
                // TryGetValue sets the out field to null when the key is absent, so this
                // assignment is required.
                urlIconMeasure = "pack://application:,,,/WeldaTix;component/Ressources/Icones/measUnknown.jpg";
            }
        }

        #endregion

        #region méthode
        private void CreeListeProprieteAAfficher()
        {

        }

        /// <summary>
        /// Only measure types with a counterpart in the image's physical quantities can be applied:
        /// ambient temperature, the three humidity types and distance. Any other type, such as
        /// voltage, disables the command. The parameter is ignored.
        /// </summary>
        public bool CanDoChangeInfluence(object param)
        {

            if (Measure.ident == e_MeasureType.MEASURE_CODE_TEMPERATURE
                || Measure.ident == e_MeasureType.MEASURE_CODE_ABSOLUTE_HUMIDITY
                || Measure.ident == e_MeasureType.MEASURE_CODE_SPECIFIC_HUMIDITY
                || Measure.ident == e_MeasureType.MEASURE_CODE_RELATIVE_HUMIDITY
                || Measure.ident == e_MeasureType.MEASURE_CODE_DISTANCE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the measure to the image when param is true and withdraws it when param is
        /// false. param must be a boxed bool, or the cast throws.
        /// </summary>
        public void DoChangeInfluence(object param)
        {

            bool influence = (bool)param;
            // Already influencing (re-applied by RefreshTabBluetooth): the original value is already saved.
            bool usedBefore = (MeasureUse == e_BtMeasureUse.BT_MEAS_INFLUENCE);
            // When applying, the original image value is recorded once, the measured value is
            // written, and RelViewModel is called with true.
            if (influence)
            {
                // Only one measure of a given type may influence at a time, so any other
                // influencing measure of the same type, or of any humidity type for a humidity,
                // is set back to unused.
                foreach (BtDeviceViewMeausure device in tabBlueDevice.ListBluetoothMeasure)
                {
                    // Humidity types match one another even when their idents differ, because all
                    // three write the same field. For example, enabling a relative humidity
                    // measure displaces an absolute humidity measure that is currently
                    // influencing.
                    if (device.MeasureUse == e_BtMeasureUse.BT_MEAS_INFLUENCE
                        && (device.Measure.ident == Measure.ident || (EstHumidite(device.Measure.ident) && EstHumidite(Measure.ident)))
                        && device != this
                        )
                    {
                        device.MeasureUse = e_BtMeasureUse.BT_MEAS_UNUSED;
                        // The displaced measure has already saved the image's original value, so
                        // the save below must be skipped. Example: the image temperature is 20 and
                        // measure A at 25 is influencing, with 20 saved. Enabling B at 27 turns A
                        // to unused, keeps 20 saved and writes 27. Turning B off then restores 20,
                        // not 25.
                        usedBefore = true;
                    }
                }
                // The setter always notifies, so the bound table cell shows the new state even
                // when the value was already INFLUENCE.
                MeasureUse = e_BtMeasureUse.BT_MEAS_INFLUENCE;

                // A value already in place (a measure applied again when the image becomes active
                // again) is not written: writing it would rerun the calculations and reset the
                // isotherms.
                switch (Measure.ident)
                {
                    case e_MeasureType.MEASURE_CODE_DISTANCE:
                        {
                            if (!usedBefore)
                            {
                                // Only on the first application: keep the image's own distance so
                                // that turning the measure off can put it back.
                                tabBlueDevice.SaveGrandeursPhysique.DistanceEffective = tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.DistanceEffective;
                            }
                            if (tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.DistanceEffective != Measure.value)
                                tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.DistanceEffective = Measure.value;
                            // Called with true on every application, including re-applications
                            // where no value was written.
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothDist(true);
                            break;
                        }
                    // All three humidity types write the same Humidite field and share one saved
                    // value, so they displace one another above.
                    case e_MeasureType.MEASURE_CODE_RELATIVE_HUMIDITY:
                        {
                            // Same save-once rule as for distance. The three humidity cases share
                            // SaveGrandeursPhysique.Humidite, so the first humidity measure
                            // applied keeps the original.
                            if (!usedBefore)
                            {
                                tabBlueDevice.SaveGrandeursPhysique.Humidite = tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite;
                            }
                            if (tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite != Measure.value)
                                tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = Measure.value;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(true);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_SPECIFIC_HUMIDITY:
                        {
                            if (!usedBefore)
                            {
                                tabBlueDevice.SaveGrandeursPhysique.Humidite = tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite;
                            }
                            if (tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite != Measure.value)
                                tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = Measure.value;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(true);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_ABSOLUTE_HUMIDITY:
                        {
                            if (!usedBefore)
                            {
                                tabBlueDevice.SaveGrandeursPhysique.Humidite = tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite;
                            }
                            if (tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite != Measure.value)
                                tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = Measure.value;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(true);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_TEMPERATURE:
                        {
                            // Ambient temperature follows the same pattern, using TempAmbiante and
                            // BluetoothTempAmb.
                            if (!usedBefore)
                            {
                                tabBlueDevice.SaveGrandeursPhysique.TempAmbiante = tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.TempAmbiante;
                            }
                            if (tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.TempAmbiante != Measure.value)
                                tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.TempAmbiante = Measure.value;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothTempAmb(true);
                            break;
                        }
                    // Reached when TabBluetoothViewModel re-applies an influencing measure of
                    // another type; only MeasureUse has been set and the image is left as it is.
                    default:
                        break;
                }


            }
            else
            {
                // When withdrawing, the saved original is written back unconditionally, without
                // the equality check used when applying, and RelViewModel is called with false.
                MeasureUse = e_BtMeasureUse.BT_MEAS_UNUSED;
                switch (Measure.ident)
                {
                    case e_MeasureType.MEASURE_CODE_DISTANCE:
                        {
                            tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.DistanceEffective = tabBlueDevice.SaveGrandeursPhysique.DistanceEffective;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothDist(false);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_RELATIVE_HUMIDITY:
                        {
                            // Restores the shared humidity original, whichever of the three
                            // humidity types was influencing.
                            tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = tabBlueDevice.SaveGrandeursPhysique.Humidite;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(false);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_SPECIFIC_HUMIDITY:
                        {
                            tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = tabBlueDevice.SaveGrandeursPhysique.Humidite;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(false);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_ABSOLUTE_HUMIDITY:
                        {
                            tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite = tabBlueDevice.SaveGrandeursPhysique.Humidite;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(false);
                            break;
                        }
                    case e_MeasureType.MEASURE_CODE_TEMPERATURE:
                        {
                            // Restores the ambient temperature saved at the first application, or
                            // at tab construction.
                            tabBlueDevice.ImageIRViewModel.GrandeursPhysiquesActuelles.TempAmbiante = tabBlueDevice.SaveGrandeursPhysique.TempAmbiante;
                            tabBlueDevice.ImageIRViewModel.MainViewModel.RelViewModel.BluetoothTempAmb(false);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Les trois types d'humidité agissent sur le même champ Humidite de l'image.
        /// </summary>
        private static bool EstHumidite(e_MeasureType ident)
        {
            // DoChangeInfluence uses this so that any two humidity types count as the same
            // quantity when displacing an influencing measure.
            return ident == e_MeasureType.MEASURE_CODE_RELATIVE_HUMIDITY
                || ident == e_MeasureType.MEASURE_CODE_SPECIFIC_HUMIDITY
                || ident == e_MeasureType.MEASURE_CODE_ABSOLUTE_HUMIDITY;
        }
        #endregion
    }
}
