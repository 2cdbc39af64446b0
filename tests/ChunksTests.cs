/*
 * Builds each chunk from the FichierIR payloads, imGC first because ChunkData takes the parsed
 * ChunkImgc. It then checks the decoded values, that an altered daTA is rejected, and which
 * Bluetooth devices survive the filter.
 */
using System;
using System.Linq;
using WeldaTix.Model.Images;
using WeldaTix.Model.Images.Chunk;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Lecture des chunks d'un fichier IR, comme ImageIR.ParserFichierBMP les appelle.
    /// </summary>
    public class ChunksTests
    {
        [Fact]
        public void LesChunksDonnentTemperaturesGrandeursEtCamera()
        {
            ChunkImgc imgc = new ChunkImgc(FichierIR.ImGC(), 0, true);
            byte[] data = FichierIR.DaTA();
            ChunkData chunkData = new ChunkData(data, 0, imgc, data.Length);
            byte[] info = FichierIR.InFO();
            ChunkInfo chunkInfo = new ChunkInfo(info, 0, info.Length, true);

            Assert.Equal(20f, imgc.Donnees[0, 0]);
            // Row 1, column 3 is pixel index 1*4+3 = 7, which ImGC wrote as Brut(20+7), so 27 °C.
            Assert.Equal(27f, imgc.Donnees[1, 3]);
            // Compared to three decimals because 20 °C is stored as the raw count Brut(20) = 7000
            // and converted back.
            Assert.Equal(20f, chunkData.EnvReflectedAmbientTemp, 3);
            Assert.Equal(50f, chunkData.EnvHumidity);
            Assert.Equal(e_Palette.PALETTE_RAINBOW, chunkData.DispPaletteType);
            Assert.Equal(new DateTime(2013, 1, 1), chunkData.AcqDateTime.Date);
            Assert.Equal("CAM0/1.00", chunkInfo.IDENT_);
            Assert.Equal("SENSSN_12345", chunkInfo.SENSID_);
        }

        [Fact]
        public void UnDaTAAlteréEstRefusé()
        {
            ChunkImgc imgc = new ChunkImgc(FichierIR.ImGC(), 0, true);
            byte[] data = FichierIR.DaTA();
            // Byte 145 changes after DaTA has stored the complement of the byte sum at offset 0,
            // so that sum no longer matches the payload and construction must throw.
            data[145] = 60;
            Assert.ThrowsAny<Exception>(() => new ChunkData(data, 0, imgc, data.Length));
        }

        [Fact]
        public void SeulsLesAppareilsUtilisésEtConnectésSontGardés()
        {
            ChunkImgc imgc = new ChunkImgc(FichierIR.ImGC(), 0, true);
            byte[] data = FichierIR.DaTA();
            ChunkData chunkData = new ChunkData(data, 0, imgc, data.Length);

            // Of the three records DaTA writes, the second has usage 0 and the third connection 0,
            // so only the first, F607, is expected to remain.
            BluetoothDeviceMeasure appareil = Assert.Single(chunkData.Bluetooth.ListBTDevice);
            Assert.Equal("F607", appareil.Name);
            BtMeasure mesure = appareil.ListMeasure.Single();
            Assert.Equal(e_MeasureType.MEASURE_CODE_TEMPERATURE, mesure.ident);
            Assert.Equal(21.5f, mesure.value);
            Assert.Equal(e_BtMeasureUse.BT_MEAS_INFLUENCE, mesure.use);
        }
    }
}
