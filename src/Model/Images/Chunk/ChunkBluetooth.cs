/*
 * Decodes three consecutive Bluetooth device records from a buffer and keeps the ones in use. The
 * records sit 148 bytes apart, which matches the readPeriod field at offset 146 plus its 2 bytes.
 * Each record gets its own measure layout key, and "Device0" falls to the default layout in
 * BluetoothDeviceMeasure.
 */
using WeldaTix.Model.Images.Chunk;
using System;
using System.Collections.Generic;

namespace WeldaTix.Model.Images.Chunk
{
    [Serializable]
    class ChunkBluetooth
    {
        private List<BluetoothDeviceMeasure> listBTDevice;
        public List<BluetoothDeviceMeasure> ListBTDevice
        {
            get { return listBTDevice; }
            set { listBTDevice = value; }
        }
        public ChunkBluetooth(byte[] data, int Offsetstart, int NbDevice, int NbMeasureByDevice)
        {
            this.ListBTDevice = new List<BluetoothDeviceMeasure>();
            BluetoothDeviceMeasure BtDeviceMeasure0 = new BluetoothDeviceMeasure(data, NbMeasureByDevice, Offsetstart,"Device0");
            // A record is kept only if it is not marked BT_DEV_DELETED and its connection byte
            // equals 1; all three records are parsed even when dropped.
            if (BtDeviceMeasure0.DeviceUse != e_BtDeviceUse.BT_DEV_DELETED && BtDeviceMeasure0.ConnectState == 1)
            {
                this.ListBTDevice.Add(BtDeviceMeasure0);
            }
            BluetoothDeviceMeasure BtDeviceMeasure1 = new BluetoothDeviceMeasure(data, NbMeasureByDevice, Offsetstart + 148,"Device1");
            if (BtDeviceMeasure1.DeviceUse != e_BtDeviceUse.BT_DEV_DELETED && BtDeviceMeasure1.ConnectState == 1)
            {
                this.ListBTDevice.Add(BtDeviceMeasure1);
            }
            BluetoothDeviceMeasure BtDeviceMeasure2 = new BluetoothDeviceMeasure(data, NbMeasureByDevice, Offsetstart + 296,"Device2");
            if (BtDeviceMeasure2.DeviceUse != e_BtDeviceUse.BT_DEV_DELETED && BtDeviceMeasure2.ConnectState == 1)
            {
                this.ListBTDevice.Add(BtDeviceMeasure2);
            }
        }
    }
}
