/*
 * Decodes one fixed-layout binary settings block from an infrared image file into typed fields.
 * The constructor first fills dictionnaireOffset with byte positions relative to the block start.
 * It then checks the block checksum and throws on a mismatch, and only after that reads each field
 * at offset plus its position. Temperature-like values are converted with the gain and offset of
 * the already parsed ChunkImgc; other raw numbers are scaled by fixed divisors, and some zero
 * values are replaced by defaults. Bluetooth data is parsed only when the activation flag equals
 * 1.
 */
using System;
using System.Collections.Generic;

namespace WeldaTix.Model.Images.Chunk
{
    [Serializable]
    class ChunkData
    {
        /// <summary>
        /// Inverted byte sum as stored in the first 4 bytes of the block, compared in
        /// VerificationChecksumData.
        /// </summary>
        private uint checksum;
        private DateTime acqDateTime;
        private float acqMountContactTemp;
        private ushort cursIsoColor;
        private float cursIsoRef;
        private float cursIsoWidth;

        private int cursType;
        private int cursSize;
        private int cursX;
        private int cursY;
        private int cursXMax;
        private int cursYMax;
        private float envDistance;
        /// <summary>
        /// Read from a single byte and cast to char, so it holds a raw code from 0 to 255 rather
        /// than a text character; the same holds for dispPaletteLock.
        /// </summary>
        private char envEmissivityType;
        private float envEmissivity;
        private float envEmissivityUser1;
        private float envEmissivityUser2;
        private float envEmissivityUser3;
        private float envHumidity;
        private float envReflectedAmbientTemp;
        private char dispPaletteLock;
        private float dispPaletteMax;
        private float dispPaletteMin;
        /// <summary>
        /// Read as a 4-byte integer and cast to e_Palette. The cast does not check the value, so a
        /// code with no e_Palette member is kept as is.
        /// </summary>
        private e_Palette dispPaletteType;
        private float adjRatioVisibleIr;
        private float calEmissivity;
        private float calTransmittance;
        private int camVisibleSaveBorder;
        private ushort btActivated;
        /// <summary>
        /// Null unless btActivated was 1 when the block was read, so readers must check for null.
        /// </summary>
        private ChunkBluetooth bluetooth;

        public uint Checksum { get => checksum; }
        public DateTime AcqDateTime { get => acqDateTime;}
        public float AcqMountContactTemp { get => acqMountContactTemp; set => acqMountContactTemp = value; }
        public ushort CursIsoColor { get => cursIsoColor;}
        public float CursIsoRef { get => cursIsoRef;}
        public float CursIsoWidth { get => cursIsoWidth;}
        public int CursType { get => cursType;}
        public int CursSize { get => cursSize; set => cursSize = value; }
        public int CursX { get => cursX;}
        public int CursY { get => cursY; }
        public int CursXMax { get => cursXMax; set => cursXMax = value; }
        public int CursYMax { get => cursYMax; set => cursYMax = value; }
        public float EnvDistance { get => envDistance;}
        public char EnvEmissivityType { get => envEmissivityType; set => envEmissivityType = value; }
        public float EnvEmissivity { get => envEmissivity; }
        public float EnvEmissivityUser1 { get => envEmissivityUser1; }
        public float EnvEmissivityUser2 { get => envEmissivityUser2; }
        public float EnvEmissivityUser3 { get => envEmissivityUser3; }
        public float EnvHumidity { get => envHumidity; }
        public float EnvReflectedAmbientTemp { get => envReflectedAmbientTemp;}
        public char DispPaletteLock { get => dispPaletteLock; set => dispPaletteLock = value; }
        public float DispPaletteMax { get => dispPaletteMax; set => dispPaletteMax = value; }
        public float DispPaletteMin { get => dispPaletteMin; set => dispPaletteMin = value; }
        public e_Palette DispPaletteType { get => dispPaletteType; set => dispPaletteType = value; }
        public float AdjRatioVisibleIr { get => adjRatioVisibleIr; set => adjRatioVisibleIr = value; }
        public float CalEmissivity { get => calEmissivity; set => calEmissivity = value; }
        public float CalTransmittance { get => calTransmittance; set => calTransmittance = value; }
        public int CamVisibleSaveBorder { get => camVisibleSaveBorder; set => camVisibleSaveBorder = value; }
        public ushort BtActivated { get => btActivated; }
        public ChunkBluetooth Bluetooth { get => bluetooth; }

        /// <summary>
        /// Maps field names to byte positions from the start of the block; filled once per instance
        /// by InitDictionnaire before any read.
        /// </summary>
        private Dictionary<string, int> dictionnaireOffset = new Dictionary<string, int>();

        public ChunkData(byte[] tab, int offset, ChunkImgc chunkImgc, int longueurChunk)
        {
            // Must run first: every read below looks up its position here, and a missing key would
            // throw KeyNotFoundException.
            InitDictionnaire();

            // The checksum occupies the first 4 bytes and covers what follows them, so it is read
            // and verified before any other field.
            checksum = (uint)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["checksum"], 4, true);
            if (!VerificationChecksumData(tab, offset + 4, longueurChunk, checksum))
            {
                // A mismatch aborts construction, so no partly filled ChunkData is returned.
                throw new Exception();
            }

            // Sets acqDateTime directly rather than returning a value.
            ValeurChampDate(tab, offset + dictionnaireOffset["acqDateTime"], 4, true);
            // Raw sensor units become temperatures as (raw - OffsetB) / GainA from the image
            // chunk; for example, raw 3000 with OffsetB 500 and GainA 10 gives 250. chunkImgc must
            // therefore already be parsed and not null.
            acqMountContactTemp = ((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["acqMountContactTemp"], 2, true) - chunkImgc.OffsetB) / chunkImgc.GainA;

            cursType = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursType"], 2, true);
            cursIsoColor = (ushort)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursIsoColor"], 2, true);
            cursIsoRef = ((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursIsoRef"], 2, true) - chunkImgc.OffsetB) / chunkImgc.GainA;
            // Fixed divisors scale the raw integers: cursIsoWidth by 200, envDistance by 10 and
            // the emissivities by 100, so raw 95 gives 0.95.
            cursIsoWidth = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursIsoWidth"], 2, true) / 200;
            cursSize = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursSize"], 2, true);
            cursX = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursX"], 2, true);
            cursXMax = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursXMax"], 2, true);
            cursY = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursY"], 2, true);
            cursYMax = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["cursYMax"], 2, true);

            envReflectedAmbientTemp = ((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envReflectedAmbientTemp"], 2, true) - chunkImgc.OffsetB) / chunkImgc.GainA;
            envDistance = ((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envDistance"], 2, true)) / 10;
            envEmissivity = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envEmissivity"], 2, true) / 100;
            envEmissivityUser1 = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envEmissivityUser1"], 2, true) / 100;
            envEmissivityUser2 = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envEmissivityUser2"], 2, true) / 100;
            envEmissivityUser3 = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envEmissivityUser3"], 2, true) / 100;

            // These three fields are single bytes, hence the length 1.
            envEmissivityType = (char)(ushort)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envEmissivityType"], 1, true);
            envHumidity = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["envHumidity"], 1, true);
            dispPaletteLock = (char)(ushort)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["dispPaletteLock"], 1, true);

            // Palette bounds go through the same gain and offset conversion as the other
            // temperatures.
            dispPaletteMax = (((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["dispPaletteMax"], 2, true) - chunkImgc.OffsetB) / chunkImgc.GainA);
            dispPaletteMin = (((float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["dispPaletteMin"], 2, true) - chunkImgc.OffsetB) / chunkImgc.GainA);
            dispPaletteType = (e_Palette)(int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["dispPaletteType"], 4, true);

            // Scaled by 100, with a raw zero replaced by 2.9. calEmissivity and calTransmittance
            // below follow the same pattern, with 0.96 and 1 as their replacements.
            adjRatioVisibleIr = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["adjRatioVisibleIr"], 2, true);
            adjRatioVisibleIr /= 100;
            if (adjRatioVisibleIr == 0)
            {
                adjRatioVisibleIr = 2.9f;
            }

            calEmissivity = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["calEmissivity"], 2, true);
            calEmissivity /= 100;
            if (calEmissivity == 0)
            {
                calEmissivity = 0.96f;
            }
            calTransmittance = (float)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["calTransmittance"], 2, true);
            // Divided by 32768, so raw 32768 gives 1.0 and raw 16384 gives 0.5.
            calTransmittance /= 32768;
            if (calTransmittance == 0)
            {
                calTransmittance = 1;
            }
            btActivated = (ushort)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["btActivated"], 2, true);
            if (btActivated == 1)
            {
                // Parsed from the btDeviceMeasure position only when the flag is exactly 1; any
                // other value leaves Bluetooth null.
                bluetooth = new ChunkBluetooth(tab, offset + dictionnaireOffset["btDeviceMeasure[NB_MAX_DEVICE_BT]"], 3, 3);
            }
            else
            {
                bluetooth = null;
            }
            // Read last although position 1206 lies earlier in the layout. The order of reads does
            // not matter, because each read uses its own position from the table.
            camVisibleSaveBorder = (int)ImageIR.ValeurChamp(tab, offset + dictionnaireOffset["camVisibleSaveBorder"], 2, true);
        }

        /// <summary>
        /// Positions are byte offsets from the checksum at the start of the block, and the gap to
        /// the next entry gives a field's width: acqDateTime at 16 and acqMin at 20 match the 4
        /// bytes read for the date. Dictionary.Add throws on a repeated key, so this can run only
        /// once per instance.
        /// </summary>
        private void InitDictionnaire()
        {
            dictionnaireOffset.Add("checksum", 0);
            dictionnaireOffset.Add("acqAverageMode", 4);
            dictionnaireOffset.Add("acqAverageDeep", 8);
            dictionnaireOffset.Add("acqAverageNetd", 12);
            dictionnaireOffset.Add("acqDateTime", 16);
            dictionnaireOffset.Add("acqMin", 20);
            dictionnaireOffset.Add("acqMax", 22);
            dictionnaireOffset.Add("acqIndMin", 24);
            dictionnaireOffset.Add("acqIndMax", 28);
            dictionnaireOffset.Add("acqGain", 32);
            dictionnaireOffset.Add("acqGsk", 34);
            dictionnaireOffset.Add("acqTint", 36);
            dictionnaireOffset.Add("acqGfid", 38);
            dictionnaireOffset.Add("acqMode", 40);
            dictionnaireOffset.Add("acqAcquisitionOn", 41);
            dictionnaireOffset.Add("acqShutterOn", 42);
            dictionnaireOffset.Add("acqShutterAuto", 43);
            dictionnaireOffset.Add("acqShutterDateTime", 44);
            dictionnaireOffset.Add("acqShutterSensTemp", 48);
            dictionnaireOffset.Add("acqShutterMCTemp", 50);
            dictionnaireOffset.Add("acqShutterMATemp", 52);
            dictionnaireOffset.Add("acqSensorIRTemp", 54);
            dictionnaireOffset.Add("acqMountContactTemp", 56);
            dictionnaireOffset.Add("acqMountAmbientTemp", 58);
            dictionnaireOffset.Add("acqInfluenceRefAmbTemp", 60);
            dictionnaireOffset.Add("acqInfluenceHumidity", 62);
            dictionnaireOffset.Add("acqInfluenceDistance", 64);
            dictionnaireOffset.Add("acqDeadPixelIgnored", 66);
            dictionnaireOffset.Add("adjXLaser", 68);
            dictionnaireOffset.Add("adjYLaser", 70);
            dictionnaireOffset.Add("adjXIrVisible", 72);
            dictionnaireOffset.Add("adjYIrVisible", 74);
            dictionnaireOffset.Add("adjRatioVisibleIr", 76);
            dictionnaireOffset.Add("cfgAutoPowerOff", 80);
            dictionnaireOffset.Add("cfgBackLight", 84);
            dictionnaireOffset.Add("cfgUnitTemp", 88);
            dictionnaireOffset.Add("cfgUnitDist", 92);
            dictionnaireOffset.Add("cfgTrigger", 96);
            dictionnaireOffset.Add("cfgSetTime", 100);
            dictionnaireOffset.Add("cfgLanguage", 104);
            dictionnaireOffset.Add("cursIsoColor", 106);
            dictionnaireOffset.Add("cursType", 108);
            dictionnaireOffset.Add("cursIsoRef", 112);
            dictionnaireOffset.Add("cursIsoWidth", 114);
            dictionnaireOffset.Add("cursSize", 116);
            dictionnaireOffset.Add("cursValue", 118);
            dictionnaireOffset.Add("cursValueMin", 120);
            dictionnaireOffset.Add("cursValueMax", 122);
            dictionnaireOffset.Add("cursX", 124);
            dictionnaireOffset.Add("cursXMax", 126);
            dictionnaireOffset.Add("cursY", 128);
            dictionnaireOffset.Add("cursYMax", 130);
            dictionnaireOffset.Add("envReflectedAmbientTemp", 132);
            dictionnaireOffset.Add("envDistance", 134);
            dictionnaireOffset.Add("envEmissivity", 136);
            dictionnaireOffset.Add("envEmissivityUser1", 138);
            dictionnaireOffset.Add("envEmissivityUser2", 140);
            dictionnaireOffset.Add("envEmissivityUser3", 142);
            dictionnaireOffset.Add("envEmissivityType", 144);
            dictionnaireOffset.Add("envHumidity", 145);
            dictionnaireOffset.Add("envInfluenceActivated", 146);
            dictionnaireOffset.Add("memPresenceSD", 148);
            dictionnaireOffset.Add("memImgRecalled", 151);
            // Bracketed names are kept verbatim as keys. Each of these four entries spans 256
            // bytes: 152 to 408, 408 to 664, 664 to 920 and 920 to 1176.
            dictionnaireOffset.Add("memCfgFilename[NB_MAX_CHAR_FILENAME]", 152);
            dictionnaireOffset.Add("memDirName[NB_MAX_CHAR_FILENAME]", 408);
            dictionnaireOffset.Add("memImgFilename[NB_MAX_CHAR_FILENAME]", 664);
            dictionnaireOffset.Add("memWorkDirectory[NB_MAX_CHAR_FILENAME]", 920);
            dictionnaireOffset.Add("dispPaletteType", 1176);
            dictionnaireOffset.Add("dispImageType", 1180);
            dictionnaireOffset.Add("dispPaletteMax", 1184);
            dictionnaireOffset.Add("dispPaletteMin", 1186);
            dictionnaireOffset.Add("dispPaletteLock", 1188);
            dictionnaireOffset.Add("systYear", 1189);
            dictionnaireOffset.Add("systMonth", 1190);
            dictionnaireOffset.Add("systDay", 1191);
            dictionnaireOffset.Add("systHour", 1192);
            dictionnaireOffset.Add("systMinute", 1193);
            dictionnaireOffset.Add("systSecond", 1194);
            dictionnaireOffset.Add("camVisibleOn", 1195);
            dictionnaireOffset.Add("camVisibleImgX", 1196);
            dictionnaireOffset.Add("camVisibleImgY", 1198);
            dictionnaireOffset.Add("camVisibleImgW", 1200);
            dictionnaireOffset.Add("camVisibleImgH", 1202);
            dictionnaireOffset.Add("camVisibleImgDecim", 1204);
            dictionnaireOffset.Add("camVisibleSaveBorder", 1206);
            dictionnaireOffset.Add("calEmissivity", 1208);
            dictionnaireOffset.Add("calTransmittance", 1210);
            dictionnaireOffset.Add("calXAlignGain", 1212);
            dictionnaireOffset.Add("calXAlignOffset", 1214);
            dictionnaireOffset.Add("calYAlignGain", 1216);
            dictionnaireOffset.Add("calYAlignOffset", 1218);
            dictionnaireOffset.Add("batLevel", 1220);
            dictionnaireOffset.Add("scpiErreur", 1222);
            dictionnaireOffset.Add("hcExecute", 1224);
            dictionnaireOffset.Add("laserOn", 1226);
            dictionnaireOffset.Add("btActivated", 1228);
            dictionnaireOffset.Add("btHeadset", 1232);
            // This key must match the string used in the constructor exactly, brackets included.
            // Its region spans 444 bytes, up to batType at 1732.
            dictionnaireOffset.Add("btDeviceMeasure[NB_MAX_DEVICE_BT]", 1288);
            dictionnaireOffset.Add("batType", 1732);
            dictionnaireOffset.Add("batCurrentCapacity", 1736);
            dictionnaireOffset.Add("batLastDateTime", 1740);
            dictionnaireOffset.Add("batCapacity", 1744);
            dictionnaireOffset.Add("batCoulombEnable", 1746);
            dictionnaireOffset.Add("powOffDueToCutBat", 1747);
        }

        /// <summary>
        /// Builds acqDateTime from a count of seconds since the Unix epoch. Bytes are summed least
        /// significant first, multiplied by 10^7 because a DateTime tick is 100 ns, then added to
        /// the epoch's ticks; the result has Kind Unspecified. For example, bytes 128, 81, 1, 0
        /// give 86400 seconds, one day after the epoch. When encodage is false no bytes are read
        /// and the result is the epoch itself.
        /// </summary>
        private void ValeurChampDate(byte[] tab, int offset, int taille, bool encodage)
        {
            long dateBin = 0;
            if (encodage)
            {
                for (int i = 0; i < taille; i++)
                {
                    dateBin += tab[offset + i] * (long)Math.Pow(256, i);
                }
            }
            dateBin *= (long)Math.Pow(10, 7);
            DateTime dateDeDepart = new DateTime(1970, 1, 1);
            dateBin += dateDeDepart.Ticks;
            acqDateTime = new DateTime(dateBin);
        }

        /// <summary>
        /// Adds the bytes from offset up to offset + longueurChunk - 4 into a uint, which wraps on
        /// overflow in the default unchecked context, then inverts all bits. With offset + 4 from
        /// the constructor, this covers the longueurChunk - 4 bytes after the checksum. For
        /// example, bytes 1, 2, 3 sum to 6 and must match 0xFFFFFFF9.
        /// </summary>
        public bool VerificationChecksumData(byte[] tab, int offset, int longueurChunk, uint checksum)
        {
            uint somme = 0;
            for (int i = offset; i < offset + longueurChunk - 4; i++)
            {
                somme += tab[i];
            }
            somme = ~somme;
            return somme == checksum;
        }
    }
}
