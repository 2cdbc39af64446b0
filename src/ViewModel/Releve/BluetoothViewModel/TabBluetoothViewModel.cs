/*
 * Holds the Bluetooth measures recorded with one infrared image, together with the image values
 * saved before any of them is applied. The constructor wraps each recorded measure in a
 * BtDeviceViewMeausure, re-applies those marked as influencing, and counts devices by changes of
 * address. The per-device lookups by index rely on the same address walk, and RefreshTabBluetooth
 * re-applies the influencing measures.
 */
using System;
using System.Collections.Generic;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.Model.Images.Chunk;
using System.Windows.Media.Imaging;

namespace WeldaTix.ViewModel.Releve.BluetoothViewModel
{
    class TabBluetoothViewModel : MdiChildViewModel
    {
        #region Attribut
        ImageIRViewModel imageIRViewModel;
        private List<BtDeviceViewMeausure> listBluetoothMeasure;
        private bool visibility;
        /// <summary>
        /// Image values from before any Bluetooth measure is applied. BtDeviceViewMeausure saves
        /// into it and restores from it.
        /// </summary>
        private GrandeursPhysiques saveGrandeursPhysique;
        /// <summary>
        /// Number of address changes met while walking ListMeasure in order. It sets the index
        /// range for the per-device getters.
        /// </summary>
        private int nBDevice;
        #endregion Attribut

        #region Propriété
        public List<BtDeviceViewMeausure> ListBluetoothMeasure
        {
            get { return listBluetoothMeasure; }
            set { listBluetoothMeasure = value; OnPropertyChanged("ListBluetoothMeasure"); }
        }

        public GrandeursPhysiques SaveGrandeursPhysique
        {
            get { return saveGrandeursPhysique; }
            set { saveGrandeursPhysique = value; }
        }

        public bool Visibility
        {
            get { return visibility; }
            set { visibility = value; OnPropertyChanged("Visibility"); }
        }

        public ImageIRViewModel ImageIRViewModel
        {
            get { return imageIRViewModel; }
        }

        public int NBDevice
        {
            get { return nBDevice; }
        }

        #endregion Propriété


        #region Construteur
        public TabBluetoothViewModel(ImageIRViewModel image)
        {
            this.ListBluetoothMeasure = new List<BtDeviceViewMeausure>();
            imageIRViewModel = image;
            ImageIR imageIR = image.ImageIR;
            // Built before any measure is applied, so it starts with the image's own values.
            // Re-applying a measure below then skips the save, because that measure is already
            // influencing.
            SaveGrandeursPhysique = new GrandeursPhysiques(image.GrandeursPhysiquesActuelles.GrandeursPhysiquesModel);
            nBDevice = 0;
            String addressold = "";
            // Measures are listed only when the image's chunk data has BtActivated equal to 1 and
            // holds at least one measure; otherwise the tab is hidden.
            if (imageIR.ChunkData.BtActivated == 1)
            {
                if (imageIR.ListMeasure.Count != 0)
                {
                    Visibility = true;
                    foreach (WeldaTix.Model.Images.Bluetooth.BtDeviceMeausure deviceBluetoothMeasure in imageIR.ListMeasure)
                    {
                        BtDeviceViewMeausure device = new BtDeviceViewMeausure(deviceBluetoothMeasure, this);
                        ListBluetoothMeasure.Add(device);
                        if (device.MeasureUse == e_BtMeasureUse.BT_MEAS_INFLUENCE)
                        {
                            // Runs while the list is still being filled, so the displacement loop
                            // in DoChangeInfluence only sees devices added before this one.
                            device.DoChangeInfluence(true);
                        }

                        // A device is counted each time its address differs from the previous
                        // entry, so the entries of one device must be adjacent. Addresses A, A, B
                        // give 2, but A, B, A give 3.
                        if (addressold != deviceBluetoothMeasure.Address) { nBDevice++; }
                        addressold = deviceBluetoothMeasure.Address;
                    }
                }
                else
                {
                    Visibility = false;
                }
            }
            else
            {
                Visibility = false;
            }
        }
        #endregion Construteur
        #region méthode

        /// <summary>
        /// Calls the three RelViewModel Bluetooth methods with false, then re-applies each
        /// influencing measure. Because those measures are already influencing, their saved
        /// originals are kept and unchanged image values are not rewritten, so only the quantities
        /// still in use are called again with true.
        /// </summary>
        public void RefreshTabBluetooth()
        {

            ImageIRViewModel.MainViewModel.RelViewModel.BluetoothHumidity(false);
            ImageIRViewModel.MainViewModel.RelViewModel.BluetoothTempAmb(false);
            ImageIRViewModel.MainViewModel.RelViewModel.BluetoothDist(false);


            foreach (BtDeviceViewMeausure device in ListBluetoothMeasure)
            {
                if (device.MeasureUse == e_BtMeasureUse.BT_MEAS_INFLUENCE)
                {

                    device.DoChangeInfluence(true);
                }
            }
        }
        /// <summary>
        /// Walks the list counting address changes, as the constructor does, and returns the name
        /// of the first entry of the index-th device. Example: with addresses A, A, B, index 1
        /// returns the name of the third entry. An index that is not below nBDevice, or is
        /// negative, gives null.
        /// </summary>
        public String GetNameDevice(int index)
        {
            int i = 0;
            String addressold = "";
            String name = null;
            if (index < nBDevice)
            {
                foreach (BtDeviceViewMeausure device in ListBluetoothMeasure)
                {
                    if (addressold != device.Address)
                    {
                        if (index == i)
                        {
                            name = device.Name;
                            break;
                        }
                        i++;
                    }
                    addressold = device.Address;
                }
            }
            return name;
        }

        /// <summary>
        /// Same walk as GetNameDevice; null when the index is not below nBDevice.
        /// </summary>
        public String GetAddressDevice(int index)
        {
            int i = 0;
            String addressold = "";
            String address = null;
            if (index < nBDevice)
            {
                foreach (BtDeviceViewMeausure device in ListBluetoothMeasure)
                {
                    if (addressold != device.Address)
                    {
                        if (index == i)
                        {
                            address = device.Address;
                            break;
                        }
                        i++;
                    }
                    addressold = device.Address;
                }
            }
            return address;
        }

        /// <summary>
        /// Same walk, returning a new icon image for the first entry of that device, or null.
        /// </summary>
        public BitmapImage GetIconeDevice(int index)
        {
            int i = 0;
            String addressold = "";
            BitmapImage iconeDevice = null;
            if (index < nBDevice)
            {
                foreach (BtDeviceViewMeausure device in ListBluetoothMeasure)
                {
                    if (addressold != device.Address)
                    {
                        if (index == i)
                        {
                            iconeDevice = device.IconeDevice;
                            break;
                        }
                        i++;
                    }
                    addressold = device.Address;
                }

            }
            return iconeDevice;
        }

        /// <summary>
        /// Collects every entry whose address equals that of the index-th device, including entries
        /// not adjacent to the first. Returns null when the index is out of range.
        /// </summary>
        public List<BtDeviceViewMeausure> GetListMeasureDevice(int index)
        {
            String address;
            List<BtDeviceViewMeausure> listreturn = null;
            if (index < nBDevice)
            {
                address = GetAddressDevice(index);
                if (address != null)
                {
                    listreturn = new List<BtDeviceViewMeausure>();
                    foreach (BtDeviceViewMeausure device in ListBluetoothMeasure)
                    {
                        if (address == device.Address)
                        {
                            listreturn.Add(device);
                        }
                    }
                }
            }

            return listreturn;
        }
        #endregion méthode
    }
}
