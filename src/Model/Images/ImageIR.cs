/*
 * Loads an infrared thermogram saved as a BMP file that carries extra CRC-checked chunks after the
 * declared bitmap length, and turns its raw pixel values into a temperature grid. From that grid
 * it derives a displayed grid in which shape overlays replace pixels, the min, max and mean
 * statistics, the palette bounds and a colour preview bitmap. The constructor fixes the call
 * order: parse chunks, fill temperatures and cursor shapes, then render a black-palette snapshot
 * before restoring the user's palette. Later edits (correction offset, shape moves) call the
 * Calcul and Recalculer methods again, and serialization hooks convert the WPF bitmaps to and from
 * a serializable form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WeldaTix.Model.Formes;
using WeldaTix.Model.Images.Bluetooth;
using WeldaTix.Model.Images.Chunk;

namespace WeldaTix.Model.Images
{
    #pragma warning disable CS0612 // Avertir lors de l’utilisation d’un membre déconseillé
    /// <summary>
    /// Class ImageIR, gestion de l'affichage d'une image sanseuil format BMP-Ithertherm
    /// </summary>
    [Serializable]
    partial class ImageIR : ImageModel, IMaterielModel
    {
        #region Variables d'instance
        private ImageFusionnee imageFusionnee = null;
        private  static String extension = ".bmp";
        /// <summary>
        /// Raw temperatures computed from the camera data, one value per pixel and indexed [row,
        /// column]; RecalculerTempEtStat shifts them in place.
        /// </summary>
        private float[,] temperaturesActuelles;
        /// <summary>
        /// Same size as temperaturesActuelles, but pixels covered by shapes hold the shape's
        /// temperature instead; statistics and the preview bitmap are computed from this grid.
        /// </summary>
        private float[,] temperaturesAffiches;
        private GrandeursPhysiques grandeursPhysiquesActuelles;
        private InformationsCampagne informationsDeCampagne;
        private float tempMin;
        private float tempMax;
        private Point tempMinPoint;
        private Point tempMaxPoint;
        private float tempMoy;
        /// <summary>
        /// Display range chosen by the user or the file; the palette only uses it after clamping to
        /// the measured tempMin..tempMax (see BorneInfPalette and BorneSupPalette).
        /// </summary>
        private float ajustementMax;
        private float ajustementMin;
        /// <summary>
        /// Null means no isotherm band; when both ends are set, the palette colours temperatures
        /// inside the band with isothermeColor at isothermeOpacity.
        /// </summary>
        private float? isothermeMax;
        private float? isothermeMin;
        private byte? isothermeOpacity;
        private Couleur isothermeColor = new Couleur { A = 0, R = 0, G = 0, B = 0 };
        private ChunkData chunkData;
        private ChunkImgc chunkImgc;
        private ChunkInfo chunkInfo;
        private Palette palettes;
        private e_Palette numeroPalette;
        private bool autorisePointeur;
        private bool minVisible;
        private bool maxVisible;
        private float tempCorrection;

        private List<FormeModel> formes = new List<FormeModel>();
        private List<BtDeviceMeausure> listMeasure;
        [NonSerialized]
        private BitmapSource screenshotImageFormes;

        [NonSerialized]
        private BitmapSource screenshotImageInitialeNoirEtBlanc;

        /// <summary>
        /// Serializable copy of screenshotImageInitialeNoirEtBlanc, filled only just before
        /// serialization.
        /// </summary>
        private System.Drawing.Bitmap SERIALIZ_screenshotImageInitialeNoirEtBlanc;
        private GrandeursPhysiques grandeursPhysiquesInitiales;
        /// <summary>
        /// Temperatures that correspond to the extreme raw values through the chunkImgc gain and
        /// offset; computed in RemplirFichierIR.
        /// </summary>
        private float tempMinCamera;
        private float tempMaxCamera;
        private int nbEllipse;
        private int nbRectangle;
        private int nbPolygone;
        private int nbPolyline;
        private int nbPoint;
        private ImageModel imageNum;

        #endregion

        #region Constructeur
        /// <summary>
        /// Constructeur de l'image Image ir
        /// </summary>
        /// <param name="uri">uri du fichier bmp ithertherm</param>
        public ImageIR(Uri uri, Palette palettes) : base(uri)
        {
            // The palette must be assigned before the parsing and filling steps, because
            // RemplirFichierIR ends with RecalculerBitmap, which reads it.
            this.palettes = palettes;
            // Parsing fills chunkImgc, chunkData and chunkInfo; RemplirFichierIR dereferences all
            // three, so a file without any one of them cannot get past the next line.
            ParserFichierBMP(uri);
            RemplirFichierIR();
            // NumeroPalette now holds the palette read from the file and base.ApercuImage holds
            // its colour rendering; both are saved so they can be restored once the black snapshot
            // is made.
            e_Palette paletteUtilisateur = NumeroPalette;
            BitmapSource apercuCouleur = base.ApercuImage;
            // Dark images get the fusion variant. Example: min 10, max 60, mean 25 gives a
            // threshold of 0.4 × 50 + 10 = 30, and 25 < 30 selects PALETTE_BLACKFUSION.
            if (TempMoy < 0.4 * (TempMax - TempMin) + TempMin)
                NumeroPalette = e_Palette.PALETTE_BLACKFUSION;
            else
                NumeroPalette = e_Palette.PALETTE_BLACK;
            // RecalculerBitmap overwrites the preview, so the clone taken next is the
            // black-palette rendering, not the colour one.
            RecalculerBitmap();
            this.screenshotImageInitialeNoirEtBlanc = base.ApercuImage.Clone();
            NumeroPalette = paletteUtilisateur;
            // Puts back the colour preview saved before the black rendering, so the black snapshot
            // does not replace what the user sees.
            base.ApercuImage = apercuCouleur;
        }

        #endregion

        #region Propriétés
        /// <summary>
        /// Propriété imageFusionnee, Image fusionnée de l'image Ir
        /// </summary>
        public ImageFusionnee ImageFusionnee
        {
            get { return imageFusionnee; }
            set { imageFusionnee = value; }
        }
        /// <summary>
        /// Propriété temperaturesActuelles, Temperature actuelle de l'image Ir
        /// </summary>
        public float[,] TemperaturesActuelles
        {
            get { return temperaturesActuelles; }
        }
        /// <summary>
        /// Propriété temperaturesAffiches, Temperature actuelle de l'image Ir avec formes prises en compte
        /// </summary>
        public float[,] TemperaturesAffiches
        {
            get { return temperaturesAffiches; }
        }
        /// <summary>
        /// Propriété tempMin, Temperature minimal de l'image Ir
        /// </summary>
        public float TempMin
        {
            get { return tempMin; }
        }
        /// <summary>
        /// Propriété tempMax, Temperature Maximal de l'image Ir
        /// </summary>
        public float TempMax
        {
            get { return tempMax; }
        }
        /// <summary>
        /// Point le plus chaud
        /// </summary>
        public Point TempMaxPoint
        {
            get { return tempMaxPoint; }
        }
        /// <summary>
        /// Point le plus froid
        /// </summary>
        public Point TempMinPoint
        {
            get { return tempMinPoint; }
        }
        /// <summary>
        /// Propriété tempMoy, Temperature Moyenn de l'image Ir
        /// </summary>
        public float TempMoy
        {
            get { return tempMoy; }
        }
        /// <summary>
        /// Propriété ajustementMax, Ajustement de temperatur Maximal de l'image Ir
        /// </summary>
        public float AjustementMax
        {
            get { return ajustementMax; }
            set { ajustementMax = value; }
        }
        /// <summary>
        /// Propriété ajustementMin, Ajustement de temperatur Minimal de l'image Ir
        /// </summary>
        public float AjustementMin
        {
            get { return ajustementMin; }
            set { ajustementMin = value; }
        }
        /// <summary>
        /// Propriété isothermeMax, Valeur maximal d'isotherme dans la palette couleur
        /// </summary>
        public float? IsothermeMax
        {
            get { return isothermeMax; }
            set { isothermeMax = value; }
        }
        /// <summary>
        /// Propriété isothermeMin, Valeur Minimal d'isotherme dans la palette couleur
        /// </summary>
        public float? IsothermeMin
        {
            get { return isothermeMin; }
            set { isothermeMin = value; }
        }
        /// <summary>
        /// Propriété isothermeOpacity, Valeur d'opacité de la couleur d'isotherme dans la palette couleur
        /// </summary>
        public byte? IsothermeOpacity
        {
            get { return isothermeOpacity; }
            set { isothermeOpacity = value; }
        }
        /// <summary>
        /// Propriété isothermeColor, Couleur d'affichage des isothermes dans la palette couleur
        /// </summary>
        public Couleur IsothermeColor
        {
            get { return isothermeColor; }
            set { isothermeColor = value; }
        }
        /// <summary>
        /// Propriété chunkData de l'image Ir
        /// </summary>
        public ChunkData ChunkData
        {
            get { return chunkData; }
        }
        /// <summary>
        /// Propriété chunkImgc de l'image Ir
        /// </summary>
        public ChunkImgc ChunkImgc
        {
            get { return chunkImgc; }
        }
        /// <summary>
        /// Propriété chunkInfo de l'image Ir
        /// </summary>
        public ChunkInfo ChunkInfo
        {
            get { return chunkInfo; }
        }
        /// <summary>
        /// Propriété autoriséPointeur de l'image Ir
        /// </summary>
        public bool AutorisePointeur
        {
            get { return autorisePointeur; }
            set { autorisePointeur = value; }
        }
        /// <summary>
        /// Propriété minVisible de l'image Ir
        /// </summary>
        public bool MinVisible
        {
            get { return minVisible; }
            set { minVisible = value; }
        }
        /// <summary>
        /// Propriété maxVisible de l'image Ir
        /// </summary>
        public bool MaxVisible
        {
            get { return maxVisible; }
            set { maxVisible = value; }
        }
        /// <summary>
        /// Propriété borneSupPalette de l'image Ir
        /// </summary>
        public float BorneSupPalette
        {
            // Upper palette bound is the smaller of the adjustment and the measured maximum.
            // Example: ajustementMax 80 with tempMax 60 gives 60.
            get { return Math.Min(this.ajustementMax, this.tempMax); }
        }
        /// <summary>
        /// Propriété borneInfPalette de l'image Ir
        /// </summary>
        public float BorneInfPalette
        {
            // Lower palette bound is the larger of the adjustment and the measured minimum, so the
            // palette never goes outside the measured temperatures.
            get { return Math.Max(this.ajustementMin, this.tempMin); }
        }
        /// <summary>
        /// Propriété grandeursPhysiquesActuelles de l'image Ir
        /// </summary>
        public GrandeursPhysiques GrandeursPhysiquesActuelles
        {
            get { return grandeursPhysiquesActuelles; }
            set { grandeursPhysiquesActuelles = value; }
        }
        /// <summary>
        /// Propriété listMeasure de l'image Ir
        /// </summary>
        public List<BtDeviceMeausure> ListMeasure
        {
            get { return listMeasure; }
            set { listMeasure = value; }
        }
        /// <summary>
        /// Propriété informationsDeCampagne de l'image Ir
        /// </summary>
        public InformationsCampagne InformationsDeCampagne
        {
            get { return informationsDeCampagne; }
            set { informationsDeCampagne = value; }
        }
        /// <summary>
        /// Propriété numeroPalette de l'image Ir
        /// </summary>
        public e_Palette NumeroPalette
        {
            get { return numeroPalette; }
            set { numeroPalette = value; }
        }
        /// <summary>
        /// Propriété bitmapPalette de l'image Ir
        /// </summary>
        public BitmapSource BitmapPalette
        {
            // Renders the colour scale with the same bounds and isotherm settings that
            // RecalculerBitmap uses for the image, so legend and image agree.
            get { return palettes.GetPalette(this.numeroPalette, this.tempMin, this.tempMax, this.BorneInfPalette, this.BorneSupPalette, this.isothermeMin, this.isothermeMax, this.isothermeOpacity, this.isothermeColor); }
        }
        /// <summary>
        /// Propriété des Palettes de l'image Ir
        /// </summary>
        public Palette Palettes
        {
            get { return palettes; }
        }
        /// <summary>
        /// Propriété de correction en température de l'image Ir
        /// </summary>
        public float TempCorrection
        {
            get { return tempCorrection; }
            set { tempCorrection = value; }
        }
        public System.Collections.Generic.List<WeldaTix.Model.Formes.FormeModel> Formes
        {
            get { return formes; }
        }
        public System.Windows.Media.Imaging.BitmapSource ScreenshotImageFormes
        {
            get { return screenshotImageFormes; }
            set { screenshotImageFormes = value; }
        }
        public GrandeursPhysiques GrandeursPhysiquesInitiales
        {
            get { return grandeursPhysiquesInitiales; }
        }
        public float TempMinCamera
        {
            get { return tempMinCamera; }
            set { tempMinCamera = value; }
        }
        public float TempMaxCamera
        {
            get { return tempMaxCamera; }
            set { tempMaxCamera = value; }
        }

        public int NbEllipse
        {
            get { return nbEllipse; }
            set { nbEllipse = value; }
        }
        public int NbRectangle
        {
            get { return nbRectangle; }
            set { nbRectangle = value; }
        }
        public int NbPoint
        {
            get { return nbPoint; }
            set { nbPoint = value; }
        }
        public int NbPolygone
        {
            get { return nbPolygone; }
            set { nbPolygone = value; }
        }
        public int NbPolyline
        {
            get { return nbPolyline; }
            set { nbPolyline = value; }
        }
        public ImageModel ImageNum
        {
            get { return imageNum; }
            set { imageNum = value; }
        }

        public System.Windows.Media.Imaging.BitmapSource ScreenshotImageInitialeNoirEtBlanc
        {
            get { return screenshotImageInitialeNoirEtBlanc; }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Parseur de fichier BMP 
        /// </summary>
        /// <param name="uri">fichier a parser</param>
        private void ParserFichierBMP(System.Uri uri)
        {
            int tailleFlux = 0;
            // Reads the whole file; tailleFlux receives its length.
            byte[] flux = getByteTabFromUri(uri, null, ref tailleFlux);
            // scrute Endian BMP 
            Int64 longFichier = (Int64)ValeurChamp(flux, offset: 2, taille: 4, encodage: true);
            if (flux.Length > longFichier)
            {
                // Each chunk is laid out as a 4-byte length, a 4-byte name, the data, then a
                // 4-byte CRC over name plus data. Example: a chunk at 1000 with length 20 has its
                // name at 1004, data at 1008, CRC at 1028, and the next chunk starts at 1032.
                Int64 offset = longFichier;
                int offsetDataChunk = 0;
                int tailleChunkData = 0;
                bool chunkImgcTrouvé = false;
                int taille = 0;
                bool isFinOfFlux = false;
                // The lookup table is built once per file and reused for every chunk's check.
                uint[] crc_table = CreationTableCRC();
                while (!isFinOfFlux)
                {
                    taille = (int)ValeurChamp(flux, (int)offset, 4, true);
                    offset += 4;
                    System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    string nomChunk = encoding.GetString(flux, (int)offset, 4);
                    // The CRC is read before offset moves past the name, so offset + 4 + taille
                    // lands just after the data.
                    uint crcParse = (uint)ValeurChamp(flux, (int)offset + 4 + taille, 4, true);
                    // The check covers the 4 name bytes plus the data; a mismatch on any chunk,
                    // known or not, aborts the load.
                    if (!VerificationCRC(flux, (int)offset, taille + 4, crc_table, true, crcParse))
                        throw new Exception();
                    offset += 4;

                    switch (nomChunk)
                    {
                        // ChunkData needs ChunkImgc to be built, so whichever of imGC and daTA
                        // comes second creates chunkData; offsetDataChunk and tailleChunkData keep
                        // a daTA seen earlier.
                        case "imGC":
                            chunkImgc = new ChunkImgc(flux, (int)offset, true);
                            if (offsetDataChunk != 0)
                                chunkData = new ChunkData(flux, offsetDataChunk, chunkImgc, tailleChunkData);
                            chunkImgcTrouvé = true;
                            break;
                        case "daTA":
                            // Remembered so the imGC case can build chunkData later if daTA
                            // appears first.
                            offsetDataChunk = (int)offset;
                            tailleChunkData = taille;
                            if (chunkImgcTrouvé)
                                chunkData = new ChunkData(flux, (int)offset, chunkImgc, taille);
                            break;
                        case "inFO":
                            chunkInfo = new ChunkInfo(flux, (int)offset, taille, true);
                            break;
                    }
                    // Skips the data and the trailing CRC; chunks with other names are passed over
                    // this way after their CRC check.
                    offset += taille + 4;
                    // The walk stops only when offset lands exactly on the end of the buffer.
                    if (offset == flux.Length)
                        isFinOfFlux = true;
                }
            }
            else
            {
                MessageBox.Show("Le fichier n'est pas un BMP enrichi");
                // Sans chunk, l'image ne peut être construite : le constructeur s'arrête ici.
                throw new Exception();
            }
        }

        private void RemplirFichierIR()
        {
            // The palette stored in the file becomes the starting palette; the constructor saves
            // it before rendering its black snapshot.
            numeroPalette = chunkData.DispPaletteType;
            // Initial values come straight from the file; the current values start as a copy built
            // from the same chunk and can later be edited independently.
            grandeursPhysiquesInitiales = new GrandeursPhysiques(chunkData.CalEmissivity, chunkData.AcqMountContactTemp, chunkData.CalTransmittance);
            grandeursPhysiquesActuelles = new GrandeursPhysiques(ChunkData);
            informationsDeCampagne = new InformationsCampagne(chunkData.AcqDateTime, chunkInfo.IDENT_);
            // Raw value r maps to (r − OffsetB) / GainA, so raw 0 and raw 65535 give the camera's
            // range limits. Example: OffsetB 1000 and GainA 100 give −10 and 645.35.
            tempMinCamera = (float)(-chunkImgc.OffsetB / (double)chunkImgc.GainA);
            tempMaxCamera = (float)((65535 - chunkImgc.OffsetB) / (double)chunkImgc.GainA);
            temperaturesActuelles = new float[chunkImgc.Donnees.GetLength(0), chunkImgc.Donnees.GetLength(1)];
            // Fills temperaturesActuelles from the raw grid of the same dimensions.
            GrandeursPhysiques.CalculerTableauTemperature(grandeursPhysiquesInitiales, grandeursPhysiquesActuelles, chunkImgc.Donnees, temperaturesActuelles, tempMinCamera, tempMaxCamera);

            // Flattens every Bluetooth device's measures into one list of (device, measure) pairs;
            // when Bluetooth is not active the list stays null, not empty.
            if (chunkData.BtActivated == 1)
            {
                listMeasure = new List<BtDeviceMeausure>();

                foreach (WeldaTix.Model.Images.Chunk.BluetoothDeviceMeasure bTDevice in chunkData.Bluetooth.ListBTDevice)
                {
                    foreach (WeldaTix.Model.Images.Chunk.BtMeasure btQFM in bTDevice.ListMeasure)
                    {
                        BtDeviceMeausure btDeviceQFM = new BtDeviceMeausure(bTDevice, btQFM);
                        listMeasure.Add(btDeviceQFM);
                    }

                }
            }
            else
                listMeasure = null;
            // At this point no shapes exist yet, so the displayed grid is a plain copy of the
            // actual one.
            CalculTemperaturesAffiche();
            // Statistics must exist before AffichageAjustement, which compares the file's palette
            // limits against tempMin and tempMax; with both adjustments still 0 they are set to
            // the full measured range.
            CalculerStatImageIR();
            AffichageCurseur();
            AffichageAjustement();
            RecalculerBitmap();
        }

        /// <summary>
        /// Turns the cursor stored in the file into display state: min and max markers, a point, a
        /// square, a horizontal line with a vernier, or an isotherm band. Each new shape gets its
        /// own copy of the current physical quantities.
        /// </summary>
        private void AffichageCurseur()
        {
            switch (ChunkData.CursType)
            {
                case (int)e_cursorType.CurAuto:
                    minVisible = true;
                    maxVisible = true;
                    break;
                case (int)e_cursorType.CurPoint:
                    PointModel pc = new PointModel();
                    pc.Point = new Point(chunkData.CursX, chunkData.CursY);
                    pc.GrandeursPhysiquesActuelles = new GrandeursPhysiques(this.grandeursPhysiquesActuelles);
                    pc.ImageIR = this;
                    formes.Add(pc);
                    break;
                case (int)e_cursorType.CurSquare:
                    RectangleModel rc = new RectangleModel();
                    // The square is centred on the cursor. Example: CursX 100 and CursSize 10 give
                    // a left edge of 100 − 10 / 2 = 95.
                    rc.RectanglePointTopLeft = new Point(chunkData.CursX - chunkData.CursSize / 2, chunkData.CursY - chunkData.CursSize / 2);
                    rc.RectangleHeight = chunkData.CursSize;
                    rc.RectangleWidth = chunkData.CursSize;
                    rc.GrandeursPhysiquesActuelles = new GrandeursPhysiques(this.grandeursPhysiquesActuelles);
                    rc.ImageIR = this;
                    formes.Add(rc);
                    break;
                case (int)e_cursorType.CurLine:
                    PolylineModel pl = new PolylineModel();
                    // The line spans the full image width at the cursor row; the vernier is placed
                    // at the cursor's position along it, given as a percentage.
                    pl.PolylinePoints.Add(new Point(0, chunkData.CursY));
                    pl.PolylinePoints.Add(new Point(chunkImgc.Largeur, chunkData.CursY));
                    pl.GrandeursPhysiquesActuelles = new GrandeursPhysiques(this.grandeursPhysiquesActuelles);
                    pl.ImageIR = this;
                    pl.Verniers.Add(new VernierModel(Mesures.GetPourcentageVernierByPoint(new Point(0, chunkData.CursY), new Point(chunkImgc.Largeur, chunkData.CursY), new Point(chunkData.CursX, chunkData.CursY))));
                    formes.Add(pl);
                    pl.GrapheAssocieOuvert = true;
                    break;
                case (int)e_cursorType.CurIso:
                    // Band of half-width CursIsoWidth around CursIsoRef. Example: ref 50 and width
                    // 5 give 45 to 55, drawn in opaque green.
                    this.isothermeMax = ChunkData.CursIsoRef + ChunkData.CursIsoWidth;
                    this.isothermeMin = ChunkData.CursIsoRef - ChunkData.CursIsoWidth;
                    this.isothermeColor = new Couleur { A = System.Windows.Media.Colors.Green.A, R = System.Windows.Media.Colors.Green.R, G = System.Windows.Media.Colors.Green.G, B = System.Windows.Media.Colors.Green.B };
                    this.isothermeOpacity = 255;
                    break;
                case (int)e_cursorType.CurNone:
                default:
                    break;
            }
        }

        /// <summary>
        /// The file's palette limits replace the adjustments only when the palette is locked and
        /// min &lt; max stay inside the measured range; otherwise the full-range values from
        /// CalculerStatImageIR remain.
        /// </summary>
        private void AffichageAjustement()
        {
            // Si l'ajustement du QFM premiere version est valide 
            if (chunkData.DispPaletteLock == 1 && chunkData.DispPaletteMin >= tempMin && chunkData.DispPaletteMin < chunkData.DispPaletteMax && chunkData.DispPaletteMax <= tempMax)
            {
                ajustementMin = chunkData.DispPaletteMin;
                ajustementMax = chunkData.DispPaletteMax;

            }
        }

        /// <summary>
        /// Builds the 256-entry lookup table for the standard reflected CRC-32 used by PNG, one
        /// entry per byte value.
        /// </summary>
        private uint[] CreationTableCRC()
        {
            uint c;
            uint[] crc_table = new uint[256];

            /* PNG standard one */
            for (uint n = 0; n < 256; n++)
            {
                c = n;
                for (uint k = 0; k < 8; k++)
                {
                    if ((c & 1) != 0)
                        c = 0xedb88320 ^ (c >> 1);
                    else
                        c = c >> 1;
                }
                crc_table[n] = c;
            }
            return crc_table;
        }

        /// <summary>
        /// Runs the table-driven CRC-32 over taille bytes from offset, starting from all ones and
        /// inverting at the end, and returns whether it equals the value read from the file.
        /// </summary>
        public static bool VerificationCRC(byte[] tab, int offset, int taille, uint[] crc_table, bool encodage, uint valeurCrcParse)
        {
            uint c;
            uint n;
            c = 0xFFFFFFFF;
            for (n = 0; n < taille; n++)
            {
                c = crc_table[(c ^ tab[offset + n]) & 0xFF] ^ (c >> 8);
            }
            c = c ^ 0xFFFFFFFF;

            if (c == valeurCrcParse)
                return true;
            return false;
        }

        /// <summary>
        /// Fonction de convertion en "24 bits par pixel" depuis 16 bits (ARGB + unused)
        /// </summary>
        /// <param name="couleur">16 bits</param>
        /// <returns>Color couleur</returns>
        [Obsolete]
        private Color ConvertColor16to24bpp(ushort couleur)
        {
            byte paletteRed = (byte)((couleur >> 11) & 0x1F);          // Ged 5 bit inverted (B  G) to (G  B)
            byte paletteGreen = (byte)((couleur >> 5) & 0x3F);          // Get 6 bit   middle
            byte paletteBlue = (byte)(couleur & 0x1F);               // Get low 5 bit

            uint b = (uint)(paletteRed * 255 / 31);         // 2^5-1 = 31
            uint g = (uint)(paletteGreen * 255 / 63);         // 2^6-1 = 63
            uint r = (uint)(paletteBlue * 255 / 31);          // 2^5-1 = 31
            return Color.FromRgb(0, 255, 0);
        }

        /// <summary>
        /// fonction de debug pour recuperer l'état d'une image apres modification
        /// </summary>
        [Obsolete]
        private void Debug()
        {
            grandeursPhysiquesActuelles = new GrandeursPhysiques(chunkData.EnvEmissivity, chunkData.EnvHumidity, chunkData.CursIsoRef, chunkData.EnvDistance);
            informationsDeCampagne = new InformationsCampagne(chunkData.AcqDateTime, chunkInfo.IDENT_);
            temperaturesActuelles = chunkImgc.Donnees;
            CalculerStatImageIR();
            RecalculerBitmap();
        }

        /// <summary>
        /// Recomputes min, max (with their pixel positions) and mean over the displayed grid,
        /// keeping a user adjustment at the same relative place within the new range.
        /// </summary>
        public void CalculerStatImageIR()
        {
            float maxpos = 0.0f;
            float minpos = 0.0f;
            bool adjusted = false;
            // An adjustment counts as set only when both ends are non-zero and the old range is
            // not empty; it is stored as a fraction of that range. Example: old range 10..60 with
            // adjustments 20..50 gives 0.2 and 0.8.
            if (this.ajustementMax != 0.0f && this.ajustementMin != 0.0f && this.tempMax != this.tempMin)
            {
                maxpos = (this.ajustementMax - this.TempMin) / (this.tempMax - this.TempMin);
                minpos = (this.ajustementMin - this.TempMin) / (this.tempMax - this.TempMin);
                adjusted = true;
            }
            // Seeds from pixel [0,0], so the grid must not be empty; ties keep the first pixel in
            // row order.
            this.tempMax = temperaturesAffiches[0,0];
            this.tempMin = temperaturesAffiches[0, 0];
            tempMaxPoint.X = tempMaxPoint.Y = 0;
            tempMinPoint.X = tempMinPoint.Y = 0;
            this.tempMoy = 0;
            
            for (int i = 0; i < temperaturesAffiches.GetLength(0); i++)
            {
                for (int j = 0; j < temperaturesAffiches.GetLength(1); j++)
                {
                    if (this.tempMax < temperaturesAffiches[i,j])
                    {
                        this.tempMax = temperaturesAffiches[i, j];
                        // Point.X holds the column and Point.Y the row, the reverse of the array's
                        // [row, column] order.
                        tempMaxPoint.X = j;
                        tempMaxPoint.Y = i;
                    }
                    if (this.tempMin > temperaturesAffiches[i, j])
                    {
                        this.tempMin = temperaturesAffiches[i, j];
                        tempMinPoint.X = j;
                        tempMinPoint.Y = i;
                    }
                    this.tempMoy += temperaturesAffiches[i, j];
                }
            }
            tempMoy /= temperaturesAffiches.GetLength(0) * temperaturesAffiches.GetLength(1);

            if (adjusted)
            {
                // Reapplies the stored fractions to the new range. Example: 0.2 and 0.8 on a new
                // range 0..100 give 20 and 80.
                this.ajustementMin = minpos * (this.tempMax - this.TempMin) + this.tempMin;
                this.ajustementMax = maxpos * (this.tempMax - this.TempMin) + this.tempMin;
            }
            else
            {
                this.ajustementMin = this.tempMin;
                this.ajustementMax = this.tempMax;
            }
        }

        /// <summary>
        /// Shifts every actual temperature by the difference between the new and the previously
        /// applied correction, so calls do not add up. Example: old 0, new 2 adds 2; calling again
        /// with 2 adds 0.
        /// </summary>
        public void RecalculerTempEtStat(float newCorrection)
        {
            // The seeds are taken before the loop shifts [0,0], so the correction is applied to
            // them by hand.
            this.tempMax = temperaturesActuelles[0,0] - this.tempCorrection + newCorrection;
            this.tempMin = temperaturesActuelles[0, 0] - this.tempCorrection + newCorrection;
            this.tempMoy = 0;
            for (int i = 0; i < temperaturesActuelles.GetLength(0); i++)
            {
                for (int j = 0; j < temperaturesActuelles.GetLength(1); j++)
                {
                    temperaturesActuelles[i, j] += (-this.tempCorrection + newCorrection);
                    if (this.tempMax < temperaturesActuelles[i, j])
                    {
                        this.tempMax = temperaturesActuelles[i, j];
                        tempMaxPoint.X = j;
                        tempMaxPoint.Y = i;
                    }
                    if (this.tempMin > temperaturesActuelles[i, j])
                    {
                        this.tempMin = temperaturesActuelles[i, j];
                        tempMinPoint.X = j;
                        tempMinPoint.Y = i;
                    }
                    this.tempMoy += temperaturesActuelles[i, j];
                }
            }
            tempMoy /= temperaturesActuelles.GetLength(0) * temperaturesActuelles.GetLength(1);
            // Isotherm limits move by the same difference so the band stays on the same pixels.
            if (this.isothermeMax != null)
            {
                this.isothermeMax = this.isothermeMax + (-this.tempCorrection + newCorrection);
            }
            if (this.isothermeMin != null)
            {
                this.isothermeMin = this.isothermeMin + (-this.tempCorrection + newCorrection);
            }
            // Unlike CalculerStatImageIR, any adjustment is reset to the full new range.
            this.ajustementMin = this.tempMin;
            this.ajustementMax = this.tempMax;
            // Stored last, because the lines above need the old value to compute the difference.
            this.tempCorrection = newCorrection;
        }
        

        /// <summary>
        /// set a pixel in a image 
        /// </summary>
        /// <param name="bits"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="stride"></param>
        /// <param name="c"></param>
        public static void Setpixel(ref byte[] bits, int x, int y, int stride, Couleur c)
        {
            // Writes three bytes in R, G, B order to match the Rgb24 format used by
            // RecalculerBitmap. Example: x 2, y 1, stride 30 writes bytes 36 to 38.
            bits[x * 3 + y * stride] = c.R;
            bits[x * 3 + y * stride + 1] = c.G;
            bits[x * 3 + y * stride + 2] = c.B;
        }

        /// <summary>
        /// Vérifie un fichier image a son extention est .bmp et qu'il est aussi un format ITHERMOGRAMME 1.2.2
        /// </summary>
        /// <param name="uri">fichier a tester</param>
        /// <returns>si c'est vrai ou non</returns>
        public static bool IsImageIRFile(System.Uri uri)
        {
            // The extension test ignores case; a file that fails to open or read returns false
            // through the catch.
            if (System.IO.Path.GetExtension(uri.LocalPath).ToLower() == extension)
            {
                int tailleFichier = 0;
                try
                {


                    // The returned buffer is sized to the whole file but only the first 6 bytes
                    // are read. tailleFichier receives the full file length, which is compared with the
                    // declared BMP size.
                    byte[] flux = getByteTabFromUri(uri, numBytesToRead: 6, tailleFlux: ref tailleFichier);
                    // scrute Endian BMP 
                    Int64 longFichier = (Int64)ValeurChamp(flux, offset: 2, taille: 4, encodage: true);
                    if (tailleFichier > longFichier)
                        return true;
                    else
                        return false;
                }
                catch
                {
                    return false;
                }

            }
            return false;
        }

        public static bool ImageIRFileHasWaveFile(System.Uri uri)
        {
            // Replaces only the extension with .wav. Example: img.bmp becomes img.wav in the same
            // folder.
            string uriWav = uri.LocalPath.Substring(0, uri.LocalPath.Length - System.IO.Path.GetExtension(uri.LocalPath).Length) + ".wav";
            if (System.IO.File.Exists(uriWav))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Fonction pour convertir un flux mémoire en tableau de byte
        /// </summary>
        /// <param name="uri">depuis le fichier </param>
        public static byte[] getByteTabFromUri(System.Uri uri, int? numBytesToRead, ref int tailleFlux)
        {
            // The buffer is always sized to the whole file; with numBytesToRead set, only that
            // many bytes are read and the rest stay zero.
            byte[] tab;
            using (FileStream fs = new FileStream(uri.LocalPath, FileMode.Open, FileAccess.Read))
            {
                tailleFlux = (int)fs.Length;
                tab = new byte[tailleFlux];
                int numBytesRead = 0;
                // Null means read the whole file.
                if (!numBytesToRead.HasValue)
                    numBytesToRead = tailleFlux;

                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    int n = fs.Read(tab, numBytesRead, numBytesToRead.Value);

                    // Break when the end of the file is reached.
                    if (n == 0)
                        break;

                    numBytesRead += n;
                    numBytesToRead -= n;
                }
                fs.Close();
                fs.Dispose();
            }
            return tab;
        }

        /// <summary>
        /// Rebuilds the preview from the displayed grid, so shapes appear; each pixel's colour
        /// comes from the palette with both the scale and the clamp set to
        /// BorneInfPalette..BorneSupPalette.
        /// </summary>
        public void RecalculerBitmap()
        {

            PixelFormat pixelFormat = PixelFormats.Rgb24;
            int largeur = this.temperaturesActuelles.GetLength(1);
            // The first array dimension gives the rows and the second the columns.
            int hauteur = this.temperaturesActuelles.GetLength(0);
            int stride = largeur * 3 + (largeur % 4);

            byte[] pixels = new byte[stride * hauteur];
            for (int y = 0; y < hauteur; y++)
            {
                for (int x = 0; x < largeur; x++)
                {
                    float t = temperaturesAffiches[y, x];
                    Couleur couleurPoint = palettes.CouleurTemperaturePalette(this.BorneInfPalette, this.BorneSupPalette, this.BorneInfPalette, this.BorneSupPalette, t, this.numeroPalette, this.isothermeMin, this.isothermeMax, this.isothermeOpacity, this.isothermeColor);
                    Setpixel(ref pixels, x, y, stride, couleurPoint);

                }
            }
            // Writes the base preview field that base.ApercuImage exposes, which the constructor
            // reads and clones.
            apercuImage = BitmapSource.Create(largeur, hauteur, 96, 96, pixelFormat, null, pixels, stride);
        }

        /// <summary>
        /// Composes the displayed grid: every pixel starts with its actual temperature at layer −1,
        /// and a shape overrides a pixel only when its ZIndex is higher than the layer already
        /// there.
        /// </summary>
        public void CalculTemperaturesAffiche()
        {
            int largeur = this.temperaturesActuelles.GetLength(1);
            int hauteur = this.temperaturesActuelles.GetLength(0);
            this.temperaturesAffiches = new float[temperaturesActuelles.GetLength(0),temperaturesActuelles.GetLength(1)];
            Emplacement[,] emplacements = new Emplacement[hauteur,largeur];
            for (int iLigne = 0; iLigne < hauteur; iLigne++)
            {
                for (int iColonne = 0; iColonne < largeur; iColonne++)
                {
                    emplacements[iLigne, iColonne] = new Emplacement { Index = -1, Temperature = this.temperaturesActuelles[iLigne, iColonne] };
                }
            }
            foreach (FormeModel forme in this.Formes)
            {
                foreach (PointInt point in forme.ListePoint)
                {
                    PointInt p = new PointInt(point.X, point.Y);
                    // Points marked with a −1 coordinate are skipped. When two shapes have the
                    // same ZIndex, the one earlier in Formes keeps the pixel, because the
                    // comparison is strict.
                    if (p.X != -1 && p.Y != -1 && emplacements[p.Y, p.X].Index < forme.ZIndex)
                    {
                        emplacements[p.Y, p.X].Temperature = forme.TemperaturesActuelles[p.Y, p.X];
                        emplacements[p.Y, p.X].Index = forme.ZIndex;
                    }
                }
            }
            for (int iLigne = 0; iLigne < hauteur; iLigne++)
            {
                for (int iColonne = 0; iColonne < largeur; iColonne++)
                {
                    this.temperaturesAffiches[iLigne, iColonne] = emplacements[iLigne, iColonne].Temperature;
                }
            }
        }

        /// <summary>
        /// Copies one shape's temperatures onto its pixels in the displayed grid with no ZIndex
        /// check, so that shape wins wherever it lies; other pixels keep their current values.
        /// </summary>
        public void CalculTemperaturesAfficheFormeDragStarted(WeldaTix.Model.Formes.FormeModel forme)
        {
            int largeur = this.temperaturesActuelles.GetLength(1);
            int hauteur = this.temperaturesActuelles.GetLength(0);
            foreach (PointInt point in forme.ListePoint)
            {
                PointInt p = new PointInt(point.X, point.Y);
                if (p.Y != -1 && p.X != -1)
                {
                    this.temperaturesAffiches[p.Y, p.X] = forme.TemperaturesActuelles[p.Y, p.X];
                }
            }
        }

        [System.Runtime.Serialization.OnSerializing]
        protected new void PreSerialisation(System.Runtime.Serialization.StreamingContext context)
        {
            // The base class converts its own data first; the previous serializable copy is
            // disposed before a new one is made from the black snapshot.
            base.PreSerialisation(context);
            this.SERIALIZ_screenshotImageInitialeNoirEtBlanc?.Dispose();
            this.SERIALIZ_screenshotImageInitialeNoirEtBlanc = Serialization.BitmapFromSource(this.screenshotImageInitialeNoirEtBlanc);
        }

        [System.Runtime.Serialization.OnDeserialized]
        protected new void PostDeSerialisation(System.Runtime.Serialization.StreamingContext context)
        {
            base.PostDeSerialisation(context);
            // The palette object is rebuilt before RecalculerBitmap, which needs it to restore the
            // preview.
            this.palettes = new Palette();
			this.RecalculerBitmap();
            // Restores the black snapshot from its serializable copy; screenshotImageFormes is not
            // restored here and stays null.
            this.screenshotImageInitialeNoirEtBlanc = Serialization.BitmapToBitmapSource(this.SERIALIZ_screenshotImageInitialeNoirEtBlanc);
        }
        #endregion
    }
    /// <summary>
    /// Integer pixel coordinate with value equality, used for shape point lists; −1 in either field
    /// marks a point that is not drawn.
    /// </summary>
    [Serializable]
    public class PointInt
    {
        public int X;
        public int Y;

        public PointInt()
        {
            this.X = 0;
            this.Y = 0;
        }
        public PointInt(int X, int Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public override int GetHashCode()
        {
            // XOR of the two coordinates, so (1,2) and (2,1) share a hash code but still compare
            // unequal through Equals.
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // Any object that is not a PointInt, including null, compares unequal.
            PointInt p = obj as PointInt;
            return (p != null) && (p.X == this.X) && (p.Y == this.Y);
        }
    }
    /// <summary>
    /// Survey details for an image: date and camera are set only by the constructor, while place,
    /// operator, notes and equipment stay null until assigned.
    /// </summary>
    [Serializable]
    class InformationsCampagne
    {
        private string lieux;
        private DateTime date;
        private string operateur;
        private string observations;
        private string camera;
        private string equipement;

        public string Lieux
        {
            get
            {
                return lieux;
            }
            set
            {
                this.lieux = value;
            }
        }
        public DateTime Date
        {
            get
            {
                return date;
            }
        }
        public string Observations
        {
            get
            {
                return observations;
            }
            set
            {
                observations = value;
            }
        }
        public string Operateur
        {
            get
            {
                return operateur;
            }
            set
            {
                operateur = value;
            }
        }
        public string Camera
        {
            get
            {
                return camera;
            }
        }
        public string Equipement
        {
            get
            {
                return equipement;
            }
            set
            {
                equipement = value;
            }
        }

        public InformationsCampagne(DateTime chunkDate, string nomCamera)
        {
            this.date = chunkDate;
            this.camera = nomCamera;
        }

    }
    #pragma warning restore CS0612 // Avertir lors de l’utilisation d’un membre déconseillé

}
