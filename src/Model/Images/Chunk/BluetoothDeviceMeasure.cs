/*
 * Parses a binary Bluetooth device record from a byte buffer into a device identity, up to three
 * measures and two read periods. BluetoothDeviceMeasure holds fixed offset tables for the device
 * and identity fields. For the measures it builds three BtMeasureDataBase layouts whose start
 * positions depend on the device key, and each layout turns a field name into an offset inside the
 * measure area. The constructor fills all tables first, then reads scalars through
 * ImageIR.ValeurChamp, the float value through BitConverter and fixed-width text through
 * ValeurChampString.
 */
using WeldaTix.Model.Images.Chunk;
using System;
using System.Collections.Generic;
using System.Text;

namespace WeldaTix.Model.Images.Chunk
{
    /// <summary>
    /// Offset table for one measure block: each field's position inside the block plus the block's
    /// start inside the measure area.
    /// </summary>
    [Serializable]
    class BtMeasureDataBase
    {
        public int Size
        {
            get { return this.size; }
        }
        Dictionary<String,int> dictionnaireOffsetBtMeasure = new Dictionary<String,int>();
        private int size;
        private int offsetStart;
        /// <summary>
        /// Only the exact string "Align" selects the +2 table and a 27-byte block; any other value
        /// selects the +3 table and a 29-byte block. The caller uses Size to place the next block.
        /// </summary>
        public BtMeasureDataBase(string Align,int offset) 
        {
            
            if (Align == "Align")
            {
                this.InitDictionnaireOffsetBtMeasureAlign();
                this.size = 27;
            }
            else
            {
                this.InitDictionnaireOffsetBtMeasureNoAlign();
                this.size = 29;
            }
            this.offsetStart = offset;

        }
        //Initiation du dictionnaire offset avec les offset pour structure align 1
        void InitDictionnaireOffsetBtMeasureNoAlign()
        {
            //identificateur type de mesure
            this.dictionnaireOffsetBtMeasure.Add("ident", 0 + 3);
            //valeur de mesure
            this.dictionnaireOffsetBtMeasure.Add("value", 4 + 3);
            //Type de validation sur les mesures
            this.dictionnaireOffsetBtMeasure.Add("valid", 8 + 3);
            //Type de validation sur mesure
            this.dictionnaireOffsetBtMeasure.Add("use", 12 + 3);
            //Nom de la donnée 
            this.dictionnaireOffsetBtMeasure.Add("name", 16 + 3);
            //Unité de mesure
            this.dictionnaireOffsetBtMeasure.Add("unit", 22 + 3);
        }
        // //Initiation du dictionnaire offset avec les offset pour structure align 4
        void InitDictionnaireOffsetBtMeasureAlign()
        {
            //identificateur type de mesure
            this.dictionnaireOffsetBtMeasure.Add("ident", 0 + 2);
            //valeur de mesure
            this.dictionnaireOffsetBtMeasure.Add("value", 4 + 2);
            //Type de validation sur les mesures
            this.dictionnaireOffsetBtMeasure.Add("valid", 8 + 2);
            //Type de validation sur mesure
            this.dictionnaireOffsetBtMeasure.Add("use", 12 + 2);
            //Nom de la donnée 
            this.dictionnaireOffsetBtMeasure.Add("name", 16 + 2);
            //Unité de mesure
            this.dictionnaireOffsetBtMeasure.Add("unit", 22 + 2);
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException. Example: an "Align" block starting at 29
        /// returns 4 + 2 + 29 = 35 for "value".
        /// </summary>
        public int GetOffset(string key)
        {
            return this.dictionnaireOffsetBtMeasure[key] + this.offsetStart;
        }
    }
    [Serializable]
    class BluetoothDeviceMeasure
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
        private List<BtMeasure> listMeasure;
        public List<BtMeasure> ListMeasure
        {
            get { return listMeasure; }
            set { listMeasure = value; }
        }
        Dictionary<String,int> dictionnaireOffsetBtDevice = new Dictionary<String,int>();
        Dictionary<String,int> dictionnaireOffsetBtIdentDevice = new Dictionary<String,int>();
        Dictionary<String,int> dictionnaireOffsetBtMeasureAlign = new Dictionary<String,int>();
        Dictionary<String,int> dictionnaireOffsetBtMeasureNoAlign = new Dictionary<String,int>();
        Dictionary<String,int> dictionnaireOffsetBtMeasure2 = new Dictionary<String,int>();

        Dictionary<String,BtMeasureDataBase> dictionnaryDevice = new Dictionary<String,BtMeasureDataBase>();

        /// <summary>
        /// Absolute positions are offsetStart plus the device table entry, with a further 4 for
        /// identity fields. For example, name sits at offsetStart + 26 for 30 bytes and
        /// connectState at offsetStart + 56 as a single byte; measures start at offsetStart + 57
        /// and the periods at + 144 and + 146. The three Init calls must run first because every
        /// read below looks up these tables.
        /// </summary>
        public BluetoothDeviceMeasure(byte[] data, int NbMeasure, int offsetStart,String Device){
            this.InitDictionnaireOffsetBtDevice();
            this.InitDictionnaireOffsetBtIdentDevice();
            this.InitDictionnaireOffsetBtMeasureDatabase(Device);
            this.ListMeasure = new List<BtMeasure>();
            this.DeviceUse = (e_BtDeviceUse)(Int32)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaireOffsetBtDevice["deviceUse"], 4, true);
            int offsetBtDevice = this.dictionnaireOffsetBtDevice["device"];
            this.Status = (Int32)ImageIR.ValeurChamp(data, offsetStart + offsetBtDevice + this.dictionnaireOffsetBtIdentDevice["status"], 4, true);
            this.Address = ValeurChampString(data, offsetStart + offsetBtDevice + this.dictionnaireOffsetBtIdentDevice["address"], 18);
            this.Name = ValeurChampString(data, offsetStart + offsetBtDevice + this.dictionnaireOffsetBtIdentDevice["name"], 30);
            this.ConnectState = (UInt16)ImageIR.ValeurChamp(data, offsetStart + offsetBtDevice + this.dictionnaireOffsetBtIdentDevice["connectState"], 1, true);
            int offsetMeasure = this.dictionnaireOffsetBtDevice["measure"];

            // Three measure slots are decoded under the keys Measure0 to Measure2; a slot whose
            // use is BT_MEAS_UNKNOWN is dropped, so ListMeasure holds zero to three entries in
            // slot order.
            for (int i = 0; i < 3; i++)
            {
                BtMeasure measure = new BtMeasure();
                this.InitMeasure(data, out measure, offsetStart + offsetMeasure, "Measure" + i);
                if (measure.use != e_BtMeasureUse.BT_MEAS_UNKNOWN)
                {
                    this.ListMeasure.Add(measure);
                }
            }
            this.MinReadPeriod = (UInt16)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaireOffsetBtDevice["minReadPeriod"], 2, true);
            this.ReadPeriod = (UInt16)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaireOffsetBtDevice["readPeriod"], 2, true);
        }
        private void InitDictionnaireOffsetBtDevice()
        {
            //Type de device
            this.dictionnaireOffsetBtDevice.Add("deviceUse", 0);
            // //Structure device
            this.dictionnaireOffsetBtDevice.Add("device", 4);
            this.dictionnaireOffsetBtDevice.Add("measure", 57);
            this.dictionnaireOffsetBtDevice.Add("minReadPeriod", 144);
            this.dictionnaireOffsetBtDevice.Add("readPeriod", 146);
        }
        private void InitDictionnaireOffsetBtIdentDevice()
        {
            //Teste pour voir si c'est valide
            this.dictionnaireOffsetBtIdentDevice.Add("status", 0);
            // //Adresse bluetooth
            this.dictionnaireOffsetBtIdentDevice.Add("address", 4);
            // //nom du device associé a cette mesure
            this.dictionnaireOffsetBtIdentDevice.Add("name", 22);
            //Etat de connection actuel
            this.dictionnaireOffsetBtIdentDevice.Add("connectState", 52);
        }

        /// <summary>
        /// Places the three blocks inside the measure area, deriving each start from the previous
        /// Size values. "Device1" gives starts 1, 29 (2 + 27) and 56 (2 + 27 + 27) with a NoAlign
        /// last block. "Device2" gives 1, 29 and 57 (3 + 27 + 27), all Align. Any other key, such
        /// as "Device0", gives 0 NoAlign, 29 Align and 56 NoAlign. Calling this twice on one
        /// instance throws, because Dictionary.Add rejects duplicate keys.
        /// </summary>
        void InitDictionnaireOffsetBtMeasureDatabase(string key)
        {
            switch (key)
            {
                case "Device1":
                    this.dictionnaryDevice.Add("Measure0", new BtMeasureDataBase("Align", 1));
                    this.dictionnaryDevice.Add("Measure1", new BtMeasureDataBase("Align", 2 + this.dictionnaryDevice["Measure0"].Size));
                    this.dictionnaryDevice.Add("Measure2", new BtMeasureDataBase("NoAlign", 2 + this.dictionnaryDevice["Measure0"].Size + this.dictionnaryDevice["Measure1"].Size));
                    break;
                case "Device2":
                    this.dictionnaryDevice.Add("Measure0", new BtMeasureDataBase("Align", 1));
                    this.dictionnaryDevice.Add("Measure1", new BtMeasureDataBase("Align", 2 + this.dictionnaryDevice["Measure0"].Size));
                    this.dictionnaryDevice.Add("Measure2", new BtMeasureDataBase("Align", 3 + this.dictionnaryDevice["Measure0"].Size + this.dictionnaryDevice["Measure1"].Size));
                    break;
                default:
                    this.dictionnaryDevice.Add("Measure0", new BtMeasureDataBase("NoAlign", 0));
                    this.dictionnaryDevice.Add("Measure1", new BtMeasureDataBase("Align", this.dictionnaryDevice["Measure0"].Size));
                    this.dictionnaryDevice.Add("Measure2", new BtMeasureDataBase("NoAlign", this.dictionnaryDevice["Measure0"].Size + this.dictionnaryDevice["Measure1"].Size));
                    break;
            }
        }

        /// <summary>
        /// Each offset is the measure area start plus the block's GetOffset; e.g. in the default
        /// layout Measure1's value sits at record start + 57 + 29 + 6 = + 92. BitConverter reads
        /// the float in the machine's byte order, and name takes at most 6 bytes and unit at most
        /// 5.
        /// </summary>
        private void InitMeasure(byte[] data, out BtMeasure Measure, int offsetStart, string key)
        {
            //identification du type de donnée
            Measure.ident = (e_MeasureType)(Int32)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaryDevice[key].GetOffset("ident"), 4, true);
            //valeur de la mesure
            Measure.value = BitConverter.ToSingle(data, offsetStart + this.dictionnaryDevice[key].GetOffset("value"));
            //nom abrégé de la donnée
            Measure.name = ValeurChampString(data, offsetStart + this.dictionnaryDevice[key].GetOffset("name"), 6);
            //validité de la mesure
            Measure.valid = (e_BtMeasureValid)(Int32)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaryDevice[key].GetOffset("valid"), 4, true);
            //type d'utilisation de la mesure
            Measure.use = (e_BtMeasureUse)(Int32)ImageIR.ValeurChamp(data, offsetStart + this.dictionnaryDevice[key].GetOffset("use"), 4, true);
            //Identifiant de l'unite de la mesure
            Measure.unit = ValeurChampString(data, offsetStart + this.dictionnaryDevice[key].GetOffset("unit"), 5);

        }

        /// <summary>
        /// Copies bytes until the first zero or until size bytes, and taille ends as the text
        /// length, so bytes 'A', 'B', 0 with size 6 give "AB" and a field with no zero yields all
        /// size bytes. The copy is decoded as UTF-8 through the pinned sbyte pointer, which needs
        /// unsafe code enabled at compile time; reading past the end of data throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string ValeurChampString(byte[] data, int offset, int size)
        {
            int taille;
            sbyte[] champs = new sbyte[size];
            for (taille = 0; taille < size; taille++)
            {
                champs[taille] = (sbyte)data[offset + taille];
                if (data[offset + taille] == 0)
                {
                    break;
                }
            }
            System.Text.Encoding enc = System.Text.Encoding.UTF8;
            unsafe
            {
                fixed (sbyte* value = champs)
                {
                    return new string(value, 0, taille, enc);

                }
            }
        }
    }
}
