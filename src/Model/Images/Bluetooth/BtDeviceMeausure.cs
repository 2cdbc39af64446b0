/*
 * Flat, serializable view of one measurement from one Bluetooth device, pairing a device identity
 * with a single BtMeasure. Every scalar property reads or writes a field of one of those two held
 * objects, so the flat properties and the IdentDevice and Measure properties stay in agreement.
 * Replacing IdentDevice or Measure changes what all the forwarding properties return.
 */
using System;
using WeldaTix.Model.Images.Chunk;

namespace WeldaTix.Model.Images.Bluetooth
{
    [Serializable]
    class BtDeviceMeausure
    {
        private BtIdentDevice identDevice = new BtIdentDevice();
        public BtIdentDevice IdentDevice
        {
            get {
                return identDevice;
            }
            set {
                this.identDevice = value;
            }
        }

        /// <summary>
        /// The identity properties forward to identDevice fields; the constructor replaces the
        /// default identity with the source device's identity.
        /// </summary>
        public e_BtDeviceUse DeviceUse
        {
            get { return this.identDevice.deviceUse; }
            set { this.identDevice.deviceUse = value; }
        }
        public int Status
        {
            get { return this.identDevice.status; }
            set { this.identDevice.status = value; }
        }
        public string Address
        {
            get { return this.identDevice.address; }
            set { this.identDevice.address = value; }
        }
        public string Name
        {
            get { return this.identDevice.name; }
            set { this.identDevice.name = value; }
        }
        public int ConnectState
        {
            get { return this.identDevice.connectState; }
            set { this.identDevice.connectState = value; }
        }
        public ushort MinReadPeriod
        {
            get { return this.identDevice.minReadPeriod; }
            set { this.identDevice.minReadPeriod = value; }
        }
        public ushort ReadPeriod
        {
            get { return this.identDevice.readPeriod; }
            set { this.identDevice.readPeriod = value; } 
        }
        private BtMeasure measure = new BtMeasure();
        public BtMeasure Measure
        {
            get {
                return this.measure;
            }
            set {
                this.measure = value;
            }
        }
        /// <summary>
        /// The measurement properties forward to fields of measure.
        /// </summary>
        public e_MeasureType Ident
        {
            get { return this.measure.ident; }
            set { this.measure.ident = value; }
        }
        public float Value
        {
            get { return this.measure.value; }
            set { this.measure.value = value; }
        }
        public e_BtMeasureValid Valid
        {
            get { return this.measure.valid; }
            set { this.measure.valid = value; }
        }
        public e_BtMeasureUse Use
        {
            get { return this.measure.use; }
            set { this.measure.use = value; }
        }
        public String NameMeasure
        {
            get { return this.measure.name; }
            set { this.measure.name = value; }
        }
        public String Unit
        {
            get { return this.measure.unit; }
            set { this.measure.unit = value; }
        }

        /// <summary>
        /// One instance represents one pairing of a device and a measure. The constructor takes
        /// only the identity from the device and uses the measure it is given, reading nothing from
        /// the device's ListMeasure.
        /// </summary>
        public BtDeviceMeausure(BluetoothDeviceMeasure device, BtMeasure lMeasure)
        {
            this.IdentDevice = device.IdentDevice;
            this.Measure = lMeasure;
        }
    }
}
