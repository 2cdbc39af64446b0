/*
 * Fills a loaded Word document with one inspection's data. It finds placeholder markers written as
 * <<<Name>>> and either replaces them with text or inserts pictures and tables right after the
 * paragraph that holds them, then removes that paragraph. The constructor loads the document into
 * InspectionTemporaire and keeps the inspection view model and the chart bitmaps; Remplir then
 * runs each fill step once. Images are scaled so their longest side is 200, and the infrared
 * picture's scaled width is kept in a field so the temperature legend under it can be sized from
 * it. Each paragraph index is looked up again just before use, because every insertion or removal
 * shifts the paragraphs after it.
 */
namespace WeldaTix.ViewModel
{
    using Novacode;
    using WeldaTix.Model.Formes;
    using WeldaTix.Model.Rapport;
    using WeldaTix.ViewModel.Converter;
    using WeldaTix.ViewModel.Releve;
    using WeldaTix.ViewModel.Rapport;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Image = Novacode.Image;

    internal class PageInspectionThread
    {
        /// <summary>
        /// The inspection being reported; every fill step reads from it. ImageIRViewModel and
        /// MainViewModel are dereferenced without a null check, while the numeric and fused view
        /// models are checked for null before use.
        /// </summary>
        public InspectionViewModel inspection;

        /// <summary>
        /// table_titre is bold and table_contenu is not; both have zero spacing, are set once in
        /// the constructor and are shared by every table cell written here.
        /// </summary>
        private Formatting table_titre;
        private Formatting table_contenu;

        /// <summary>
        /// Chart bitmaps in placement order; either all of them go under one marker or only the
        /// first three go under three separate markers.
        /// </summary>
        private List<System.Windows.Media.Imaging.BitmapSource> listeGraphiques;
        /// <summary>
        /// The document loaded from disk and edited in place; each picture is first added to its
        /// image store before a Picture of it can be placed in a paragraph.
        /// </summary>
        public Novacode.DocX InspectionTemporaire;

        /// <summary>
        /// Target length of an image's longest side; the other side is scaled by the same ratio.
        /// </summary>
        private int taillePixelImages = 200;
        /// <summary>
        /// Scaled width and height of the infrared picture as last computed by ObtenirPictureImage;
        /// they stay at 200 until that runs. The legend bar in the image table takes its width from
        /// the width field, so the infrared picture must be built first.
        /// </summary>
        private int widthPixelImageIrPixmap = 200;
        private int heigthPixelImageIRPixmap = 200;

        /// <summary>
        /// Same pair for the fused picture, set when ObtenirPictureImage builds it.
        /// </summary>
        private int widthPixelImageFusPixmap = 200;
        private int heigthPixelImageFusPixmap = 200;

        /// <summary>
        /// Longest side for each chart picture, applied the same way as taillePixelImages.
        /// </summary>
        private int taillePixelGraphiques = 200;

        public PageInspectionThread(InspectionViewModel inspection, string cheminInspection, List<System.Windows.Media.Imaging.BitmapSource> listeGraphiques)
        {
            //Les variables
            this.inspection = inspection;
            this.listeGraphiques = listeGraphiques;

            table_titre = new Formatting();
            table_titre.Bold = true;
            table_titre.Spacing = 0;

            table_contenu = new Formatting();
            table_contenu.Bold = false;
            table_contenu.Spacing = 0;

            // The file at cheminInspection is read here; if loading throws, the exception leaves
            // the constructor and no object is created.
            InspectionTemporaire = DocX.Load(cheminInspection);
        }

        /// <summary>
        /// Runs the fill steps in a fixed order on the loaded document: campaign text, images,
        /// charts, image settings, shape table, Bluetooth table. Steps that work on marker
        /// paragraphs remove the marker afterwards, so a second call finds no marker for them and
        /// inserts nothing more.
        /// </summary>
        public void Remplir()
        {
            RemplirInformations();
            RemplirImages();
            RemplirGraphiques();
            RemplirInfoImage();
            RemplirInfoFormes();
            RemplirInfoBluetooth();
        }

        /// <summary>
        /// Fonction qui remplit le document word en ajoutant les images des graphiques générés.
        /// </summary>
        private void RemplirGraphiques()
        {
            // ResearchParagraph gives the index of the paragraph holding the marker; a negative
            // result is treated as not found. A single <<<Graphics>>> marker takes priority, and
            // the three per-chart markers are only searched when it is absent.
            int numParagraphGraphiques = InspectionTemporaire.ResearchParagraph("<<<Graphics>>>");
            if (numParagraphGraphiques >= 0)
            {
                Paragraph graphiqueTexte = InspectionTemporaire.Paragraphs[numParagraphGraphiques];
                for (int i = 0; i < listeGraphiques.Count; i++)
                {
                    // A new empty paragraph is made for each chart directly after the marker
                    // paragraph, which stays in place as the anchor until the loop ends.
                    Paragraph graphiqueParagraph = graphiqueTexte.InsertParagraphAfterSelf("");

                    if (listeGraphiques.Count > 0)
                    {
                        // The bitmap is cloned and turned into a stream, then added to the
                        // document; the returned Image must exist before a Picture of it can be
                        // appended.
                        Image imageGraphiques = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(listeGraphiques[i].Clone()));

                        // Scaling keeps the longest side at taillePixelGraphiques using integer
                        // division. For example, a chart 600 wide by 300 high gives max 600,
                        // height 200*300/600 = 100 and width 200*600/600 = 200. A chart with zero
                        // width and height makes the divisor zero and throws
                        // DivideByZeroException.
                        int maxWidthHeigth = (int)Math.Max(listeGraphiques[i].Height, listeGraphiques[i].Width);
                        Picture pictureGraphiques = imageGraphiques.CreatePicture(
                                                     (taillePixelGraphiques * (int)listeGraphiques[i].Height) / maxWidthHeigth,
                                                     (taillePixelGraphiques * (int)listeGraphiques[i].Width) / maxWidthHeigth);
                        graphiqueParagraph.AppendPicture(pictureGraphiques);
                    }
                }
                // The marker is removed only after all charts are placed, so it stays valid as the
                // insertion point; false is the change-tracking flag.
                graphiqueTexte.Remove(false);
            }
            else
            {
                // Each per-chart marker is searched after the previous one is removed, so its
                // index reflects the shift. A marker for a chart that does not exist still loses
                // its text and leaves an empty paragraph behind.
                int numParagraphGraphiques0 = InspectionTemporaire.ResearchParagraph("<<<Graphic1>>>");
                if (numParagraphGraphiques0 >= 0)
                {
                    Paragraph graphiqueTexte = InspectionTemporaire.Paragraphs[numParagraphGraphiques0];
                    Paragraph graphiqueParagraph = graphiqueTexte.InsertParagraphAfterSelf("");

                    RemplirGraphiqueIndividuelles(0, graphiqueParagraph);

                    graphiqueTexte.Remove(false);
                }

                int numParagraphGraphiques1 = InspectionTemporaire.ResearchParagraph("<<<Graphic2>>>");
                if (numParagraphGraphiques1 >= 0)
                {
                    Paragraph graphiqueTexte = InspectionTemporaire.Paragraphs[numParagraphGraphiques1];
                    Paragraph graphiqueParagraph = graphiqueTexte.InsertParagraphAfterSelf("");

                    RemplirGraphiqueIndividuelles(1, graphiqueParagraph);

                    graphiqueTexte.Remove(false);
                }

                int numParagraphGraphiques2 = InspectionTemporaire.ResearchParagraph("<<<Graphic3>>>");
                if (numParagraphGraphiques2 >= 0)
                {
                    Paragraph graphiqueTexte = InspectionTemporaire.Paragraphs[numParagraphGraphiques2];
                    Paragraph graphiqueParagraph = graphiqueTexte.InsertParagraphAfterSelf("");

                    RemplirGraphiqueIndividuelles(2, graphiqueParagraph);

                    graphiqueTexte.Remove(false);
                }
            }
        }


        /// <summary>
        /// Places chart number indice into the given paragraph with the same longest-side scaling
        /// as the loop above. When the list holds indice or fewer charts, nothing is added; with
        /// two charts, &lt;&lt;&lt;Graphic3&gt;&gt;&gt; gets no picture.
        /// </summary>
        private void RemplirGraphiqueIndividuelles(int indice, Paragraph graphiqueParagraph)
        {
            if (listeGraphiques.Count > indice)
            {
                Image imageGraphiques = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(listeGraphiques[indice].Clone()));
                int maxWidthHeigth = (int)Math.Max(listeGraphiques[indice].Height, listeGraphiques[indice].Width);
                Picture pictureGraphiques = imageGraphiques.CreatePicture(taillePixelGraphiques * (int)listeGraphiques[indice].Height / maxWidthHeigth,
                                                                           taillePixelGraphiques * (int)listeGraphiques[indice].Width / maxWidthHeigth);

                graphiqueParagraph.AppendPicture(pictureGraphiques);
            }
        }

        /// <summary>
        /// Fonction qui permet de remplir toutes les informations d'une image, réunies sous ce meme nom
        /// </summary>
        private void RemplirInformations()
        {
            // Markers and their values are kept in two parallel lists, so each Add to motsCles
            // must be paired with the matching Add to valeursCles at the same index.
            List<string> motsCles = new List<string>();
            List<string> valeursCles = new List<string>();

            //Remplissage des informations de Campagne
            motsCles.Add("<<<Operator>>>");
            valeursCles.Add(inspection.ImageIRViewModel.InformationsDeCampagne.Operateur);

            motsCles.Add("<<<Place>>>");
            valeursCles.Add(inspection.ImageIRViewModel.InformationsDeCampagne.Lieux);

            motsCles.Add("<<<Date>>>");
            // Date is written with its plain ToString and no culture argument, unlike the
            // converted values in RemplirInfoImage, which get the invariant culture.
            valeursCles.Add(inspection.ImageIRViewModel.InformationsDeCampagne.Date.ToString());

            motsCles.Add("<<<Observations>>>");
            valeursCles.Add(inspection.ImageIRViewModel.InformationsDeCampagne.Observations);

            motsCles.Add("<<<Recommendations>>>");
            valeursCles.Add(inspection.Recommandations);

            motsCles.Add("<<<InspectionPriority>>>");
            // The priority's description string is used as a key into RmRapport, so the text shown
            // is whatever that lookup returns for it.
            valeursCles.Add(inspection.MainViewModel.RmRapport.GetString(inspection.Priorite.GetDescription()));

            motsCles.Add("<<<InspectionName>>>");
            valeursCles.Add(inspection.NomCampagne);

            motsCles.Add("<<<Equipement>>>");
            valeursCles.Add(inspection.ImageIRViewModel.InformationsDeCampagne.Equipement);

            // All eight markers and their values are handed over in one call.
            InspectionTemporaire.ReplaceText(motsCles, valeursCles);
        }

        /// <summary>
        /// Selects which of the three view-model bitmaps ObtenirPictureImage turns into a picture.
        /// </summary>
        private enum TypeImage
        {
            ImageIR,
            ImageNumerique,
            ImageFusionnee
        }

        /// <summary>
        /// Builds a document Picture from one of the three bitmaps, scaled so its longest side is
        /// taillePixelImages. For the infrared and fused cases it also stores the scaled width and
        /// height in fields; the numeric case stores nothing. Callers check the numeric and fused
        /// view models for null before asking for them.
        /// </summary>
        private Picture ObtenirPictureImage(TypeImage typeImage)
        {
            //On crée un clone pour appliquer la transformation sur l'image temporaire
            switch (typeImage)
            {
                case TypeImage.ImageIR:
                    System.Windows.Media.Imaging.BitmapSource bitmapTempir = inspection.ImageIRViewModel.ScreenshotImageFormes.Clone();

                    Image imageTempIR = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(bitmapTempir));
                    //On recupere le maximum entre la hauteur et la largeur
                    int maxWidthHeight = (int)Math.Max(inspection.ImageIRViewModel.ScreenshotImageFormes.Height, inspection.ImageIRViewModel.ScreenshotImageFormes.Width);

                    widthPixelImageIrPixmap = taillePixelImages * (int)inspection.ImageIRViewModel.ScreenshotImageFormes.Width / maxWidthHeight;
                    heigthPixelImageIRPixmap = taillePixelImages * (int)inspection.ImageIRViewModel.ScreenshotImageFormes.Height / maxWidthHeight;
                    // The height goes first and the width second, matching the other CreatePicture
                    // calls here.
                    return imageTempIR.CreatePicture(heigthPixelImageIRPixmap, widthPixelImageIrPixmap);

                case TypeImage.ImageNumerique:
                    System.Windows.Media.Imaging.BitmapSource bitmapImageNum = inspection.ImageNumeriqueViewModel.ApercuImage.Clone();
                    Image imageTempImageNum = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(bitmapImageNum));
                    int maxWidthHeightImageNum = (int)Math.Max(inspection.ImageNumeriqueViewModel.ApercuImage.Height, inspection.ImageNumeriqueViewModel.ApercuImage.Width);

                    return imageTempImageNum.CreatePicture(taillePixelImages * (int)inspection.ImageNumeriqueViewModel.ApercuImage.Height / maxWidthHeightImageNum,
                                                           taillePixelImages * (int)inspection.ImageNumeriqueViewModel.ApercuImage.Width / maxWidthHeightImageNum);

                case TypeImage.ImageFusionnee:
                    System.Windows.Media.Imaging.BitmapSource bitmapFusion = inspection.ImageFusionneeViewModel.ScreenshotImageFusionnee.Clone();
                    Image imageTempFusion = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(bitmapFusion));
                    // The largest side comes from Width and Height, like the two products below.
                    int maxWidthHeightImageFusion = (int)Math.Max(inspection.ImageFusionneeViewModel.ScreenshotImageFusionnee.Height, inspection.ImageFusionneeViewModel.ScreenshotImageFusionnee.Width);

                    widthPixelImageFusPixmap = taillePixelImages * (int)inspection.ImageFusionneeViewModel.ScreenshotImageFusionnee.Width / maxWidthHeightImageFusion;
                    heigthPixelImageFusPixmap = taillePixelImages * (int)inspection.ImageFusionneeViewModel.ScreenshotImageFusionnee.Height / maxWidthHeightImageFusion;
                    return imageTempFusion.CreatePicture(heigthPixelImageFusPixmap, widthPixelImageFusPixmap);

                // Not reached for the three enum members; null is returned only for values outside
                // them.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fonction permettant de remplir les images du document Word
        /// </summary>
        private void RemplirImages()
        {
            // <<<ImageIR>>> gives one paragraph per image, and <<<Images>>> gives one table with a
            // column per image. Both are handled if both markers exist. The ImageNum and
            // ImageFusion markers are filled only through the ImageIR path.
            int numParagraphImageIR = InspectionTemporaire.ResearchParagraph("<<<ImageIR>>>");
            if (numParagraphImageIR >= 0)
            {
                RemplirImagesIndividuelles(numParagraphImageIR);
            }

            int numParagraphImages = InspectionTemporaire.ResearchParagraph("<<<Images>>>");
            if (numParagraphImages >= 0)
            {
                RemplirImagesTableau(numParagraphImages);
            }
        }

        /// <summary>
        /// Builds a table after the marker paragraph. Row 0 holds titles and row 1 holds pictures,
        /// starting with the infrared image and its legend; one column is added for the numeric
        /// image and one for the fused image when each view model is present. colonne is the index
        /// of the next column to fill, so with all three images the columns are 0, 1 and 2.
        /// </summary>
        private void RemplirImagesTableau(int numParagraphImages)
        {
            TemperatureConverter tempconv = new TemperatureConverter();

            Paragraph imageIRTexte = InspectionTemporaire.Paragraphs[numParagraphImages];
            // The table starts with two rows and one column; InsertColumn adds the others as
            // images are present.
            Table tableau = imageIRTexte.InsertTableAfterSelf(2, 1);

            tableau.Design = TableDesign.None;
            tableau.AutoFit = AutoFit.Contents;
            tableau.Alignment = Alignment.center;

            int colonne = 0;
            // Must run before the legend is sized, because it sets widthPixelImageIrPixmap, which
            // the bar width below depends on.
            Picture pictureImageIR = ObtenirPictureImage(TypeImage.ImageIR);

            tableau.Rows[0].Cells[colonne].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("ImageIR"), false, table_titre);
            tableau.Rows[0].Cells[colonne].Paragraphs[0].Alignment = Alignment.center;

            tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(pictureImageIR);

            // The palette bitmap is copied and rotated a quarter turn, then placed as a short,
            // wide bar between the minimum and maximum temperature labels.
            System.Windows.Media.Imaging.BitmapSource clonePalette = inspection.ImageIRViewModel.BitmapPalette.Clone();
            System.Windows.Media.Imaging.TransformedBitmap myRotatedBitmapSource = new System.Windows.Media.Imaging.TransformedBitmap();
            myRotatedBitmapSource.BeginInit();
            myRotatedBitmapSource.Source = clonePalette;
            myRotatedBitmapSource.Transform = new System.Windows.Media.RotateTransform(90);
            myRotatedBitmapSource.EndInit();

            Image imagePaletteIR = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(myRotatedBitmapSource));

            Formatting text_Legende = new Formatting();
            text_Legende.Size = 8;
            text_Legende.Bold = true;
            text_Legende.Spacing = 0;
            text_Legende.FontFamily = new System.Drawing.FontFamily("Times New Roman");

            // The minimum label gets two trailing spaces and the maximum two leading spaces,
            // leaving a gap around the bar. Both temperatures come from the infrared image and
            // serve every legend in this table.
            var tempmintxt = tempconv.Convert(inspection.ImageIRViewModel.ImageIR.TempMin, null, 2, CultureInfo.InvariantCulture) + "  ";
            var tempmaxtxt = "  " + tempconv.Convert(inspection.ImageIRViewModel.ImageIR.TempMax, null, 2, CultureInfo.InvariantCulture);
            // sizetext is the combined rendered width of both labels in Times New Roman at size 8,
            // measured with WPF text layout. It is subtracted from the bar width so the labels and
            // bar together fit under the picture.
            var sizetext = new System.Windows.Media.FormattedText(tempmintxt, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(text_Legende.FontFamily.Name), (double)text_Legende.Size, System.Windows.Media.Brushes.Black).Width
                            + new System.Windows.Media.FormattedText(tempmaxtxt, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(text_Legende.FontFamily.Name), (double)text_Legende.Size, System.Windows.Media.Brushes.Black).Width;

            Picture myPicture;
            // Without a fused image, the legend starts on a new line and the bar width is the
            // picture width minus 55 minus the labels. With a fused image there is no line break
            // and 40 is subtracted instead. For example, a width of 200 and labels measuring 60
            // give a bar 85 wide without fusion and 100 with it, both 10 high (size 8 plus 2).
            if (inspection.ImageFusionneeViewModel == null)
            {
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendLine();
                myPicture = imagePaletteIR.CreatePicture((int)text_Legende.Size + 2, (int)(this.widthPixelImageIrPixmap - 55 - sizetext));
                // The labels and bar are added in the order of these three calls: minimum, bar,
                // maximum.
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmintxt, false, text_Legende);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(myPicture);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmaxtxt, false, text_Legende);
            }
            else
            {
                myPicture = imagePaletteIR.CreatePicture((int)text_Legende.Size + 2, (int)(this.widthPixelImageIrPixmap - 40 - sizetext));
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmintxt, false, text_Legende);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(myPicture);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmaxtxt, false, text_Legende);
            }

            // Moves past the infrared column, whatever follows.
            colonne++;

            if (inspection.ImageNumeriqueViewModel != null)
            {
                Picture pictureImageNum = ObtenirPictureImage(TypeImage.ImageNumerique);
                // InsertColumn adds a column at the end of each row, so the new cells sit at index
                // colonne in both rows.
                tableau.InsertColumn();
                tableau.Rows[0].Cells[colonne].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("ImageNumérique"), false, table_titre);
                tableau.Rows[0].Cells[colonne].Paragraphs[0].Alignment = Alignment.center;
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(pictureImageNum);

                colonne++;
            }

            if (inspection.ImageFusionneeViewModel != null)
            {
                Picture pictureImageFus = ObtenirPictureImage(TypeImage.ImageFusionnee);
                tableau.InsertColumn();
                tableau.Rows[0].Cells[colonne].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("ImageFusionnee"), false, table_titre);
                tableau.Rows[0].Cells[colonne].Paragraphs[0].Alignment = Alignment.center;
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(pictureImageFus);

                // The fused column reuses the same bar picture and the infrared temperature
                // labels; the bar's width was derived from the infrared picture width.
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmintxt, false, text_Legende);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().AppendPicture(myPicture);
                tableau.Rows[1].Cells[colonne].Paragraphs.First().InsertText(tempmaxtxt, false, text_Legende);
            }

            // Removed last, because the table was inserted relative to this paragraph.
            imageIRTexte.Remove(false);
        }

        /// <summary>
        /// Places each image in its own paragraph after its own marker: the infrared picture with
        /// its legend, then the numeric and fused pictures if their markers exist. A marker whose
        /// view model is null is still removed, so its place in the document ends up empty.
        /// </summary>
        private void RemplirImagesIndividuelles(int numParagraphImageIR)
        {
            TemperatureConverter tempconv = new TemperatureConverter();
            Paragraph imageIRTexte = InspectionTemporaire.Paragraphs[numParagraphImageIR];
            Paragraph imageIRParagraph = imageIRTexte.InsertParagraphAfterSelf("");
            // The new paragraph copies the marker's alignment, so the document's own layout
            // decides where the picture sits.
            imageIRParagraph.Alignment = imageIRTexte.Alignment;

            Picture pictureImageIR = ObtenirPictureImage(TypeImage.ImageIR);

            imageIRParagraph.AppendPicture(pictureImageIR);

            System.Windows.Media.Imaging.BitmapSource clonePalette = inspection.ImageIRViewModel.BitmapPalette.Clone();
            System.Windows.Media.Imaging.TransformedBitmap myRotatedBitmapSource = new System.Windows.Media.Imaging.TransformedBitmap();
            myRotatedBitmapSource.BeginInit();
            myRotatedBitmapSource.Source = clonePalette;
            myRotatedBitmapSource.Transform = new System.Windows.Media.RotateTransform(90);
            myRotatedBitmapSource.EndInit();

            Image imagePaletteIR = InspectionTemporaire.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(myRotatedBitmapSource));

            Formatting text_Legende = new Formatting();
            text_Legende.Size = 8;
            text_Legende.Bold = true;
            text_Legende.Spacing = 0;
            text_Legende.FontFamily = new System.Drawing.FontFamily("Times New Roman");

            var tempmintxt = tempconv.Convert(inspection.ImageIRViewModel.ImageIR.TempMin, null, 2, CultureInfo.InvariantCulture) + "  ";
            var tempmaxtxt = "  " + tempconv.Convert(inspection.ImageIRViewModel.ImageIR.TempMax, null, 2, CultureInfo.InvariantCulture);
            var sizetext = new System.Windows.Media.FormattedText(tempmintxt, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(text_Legende.FontFamily.Name), (double)text_Legende.Size, System.Windows.Media.Brushes.Black).Width
                            + new System.Windows.Media.FormattedText(tempmaxtxt, CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface(text_Legende.FontFamily.Name), (double)text_Legende.Size, System.Windows.Media.Brushes.Black).Width;
            // Here the bar width is a fixed 160 minus the labels' width instead of being derived
            // from the picture. For example, labels measuring 60 give a bar 100 wide and 10 high.
            Picture myPicture = imagePaletteIR.CreatePicture((int)text_Legende.Size + 2, (int)(160 - sizetext));

            // The legend goes on its own line under the picture.
            imageIRParagraph.AppendLine();

            imageIRParagraph.InsertText(tempmintxt, false, text_Legende);
            imageIRParagraph.AppendPicture(myPicture);
            imageIRParagraph.InsertText(tempmaxtxt, false, text_Legende);

            // The infrared marker is removed before the next markers are looked up, so their
            // indexes are read after the shift.
            imageIRTexte.Remove(false);


            int numParagraphImageNum = InspectionTemporaire.ResearchParagraph("<<<ImageNum>>>");
            if (numParagraphImageNum >= 0)
            {
                Paragraph imageNumTexte = InspectionTemporaire.Paragraphs[numParagraphImageNum];
                if (inspection.ImageNumeriqueViewModel != null)
                {
                    Paragraph imageNumParagraph = imageNumTexte.InsertParagraphAfterSelf("");
                    imageNumParagraph.Alignment = imageNumTexte.Alignment;
                    Picture pictureImageNum = ObtenirPictureImage(TypeImage.ImageNumerique);

                    imageNumParagraph.AppendPicture(pictureImageNum);
                }
                imageNumTexte.Remove(false);
            }


            int numParagraphImageFusion = InspectionTemporaire.ResearchParagraph("<<<ImageFusion>>>");
            if (numParagraphImageFusion >= 0)
            {
                Paragraph imageFusionTexte = InspectionTemporaire.Paragraphs[numParagraphImageFusion];

                if (inspection.ImageFusionneeViewModel != null)
                {
                    Paragraph imageFusionParagraph = imageFusionTexte.InsertParagraphAfterSelf("");
                    imageFusionParagraph.Alignment = imageFusionTexte.Alignment;
                    Picture pictureImageFusion = ObtenirPictureImage(TypeImage.ImageFusionnee);

                    imageFusionParagraph.AppendPicture(pictureImageFusion);

                    imageFusionParagraph.AppendLine();

                    // The fused picture gets the same legend as the infrared one, with the same
                    // labels and bar picture.
                    imageFusionParagraph.InsertText(tempmintxt, false, text_Legende);
                    imageFusionParagraph.AppendPicture(myPicture);
                    imageFusionParagraph.InsertText(tempmaxtxt, false, text_Legende);
                }
                imageFusionTexte.Remove(false);
            }
        }

        /// <summary>
        /// Fonction pour remplacer les informations de l'image IR dans le docx
        /// </summary>
        private void RemplirInfoImage()
        {
            // Same parallel-list pattern as RemplirInformations, here for the infrared image's
            // file name and measurement settings.
            List<string> motsCles = new List<string>();
            List<string> valeursCles = new List<string>();

            motsCles.Add("<<<FileName>>>");
            valeursCles.Add(inspection.ImageIRViewModel.NomImage);

            motsCles.Add("<<<Emissivity>>>");
            // Emissivity is written with its plain ToString, without the converter and invariant
            // culture used for the three values below.
            valeursCles.Add(inspection.ImageIRViewModel.GrandeursPhysiquesActuelles.Emissivite.ToString());

            HumiditeConverter humconv = new HumiditeConverter();
            motsCles.Add("<<<Humidity>>>");
            // Each converter gets 2 as its parameter and the invariant culture, and its result is
            // turned into text with ToString.
            valeursCles.Add(humconv.Convert(inspection.ImageIRViewModel.GrandeursPhysiquesActuelles.Humidite, null, 2, CultureInfo.InvariantCulture).ToString());

            TemperatureConverter tempconv = new TemperatureConverter();
            motsCles.Add("<<<TempAmb>>>");
            valeursCles.Add(tempconv.Convert(inspection.ImageIRViewModel.GrandeursPhysiquesActuelles.TempAmbiante, null, 2, CultureInfo.InvariantCulture).ToString());

            DistanceConverter distConv = new DistanceConverter();
            motsCles.Add("<<<Distance>>>");
            valeursCles.Add(distConv.Convert(inspection.ImageIRViewModel.GrandeursPhysiquesActuelles.DistanceEffective, null, 2, CultureInfo.InvariantCulture).ToString());

            InspectionTemporaire.ReplaceText(motsCles, valeursCles);
        }

        /// <summary>
        /// Adds a table of the infrared image's shapes after the &lt;&lt;&lt;Shapes&gt;&gt;&gt;
        /// marker. It has a header row, then one row per shape: name, minimum temperature with
        /// emissivity, maximum with ambient temperature, and mean. With no shapes no table is made,
        /// but the marker is still removed.
        /// </summary>
        private void RemplirInfoFormes()
        {
            int numParagraphFormes = InspectionTemporaire.ResearchParagraph("<<<Shapes>>>");
            //Si on trouve le mot clé
            if (numParagraphFormes >= 0)
            {
                Paragraph meausreTxt = InspectionTemporaire.Paragraphs[numParagraphFormes];

                if (inspection.ImageIRViewModel.ImageIR.Formes.Count > 0)
                {
                    //Insertion d'un tableau
                    Table tableau = meausreTxt.InsertTableAfterSelf(inspection.ImageIRViewModel.ImageIR.Formes.Count + 1, 4);

                    tableau.Design = TableDesign.None;
                    tableau.AutoFit = AutoFit.Contents;
                    tableau.Alignment = Alignment.left;

                    // One single-line black border, reused for the top of the table and the bottom
                    // of every shape cell.
                    Border border = new Border(BorderStyle.Tcbs_single, BorderSize.two, 0, Color.Black);

                    TemperatureConverter tempconv = new TemperatureConverter();

                    var txtMesureTemp = inspection.MainViewModel.RmRapport.GetString("MesureTempérature");
                    tableau.Rows[0].Cells[0].Paragraphs[0].InsertText(txtMesureTemp, false, table_titre);
                    tableau.Rows[0].Cells[0].Paragraphs[0].Alignment = Alignment.left;

                    tableau.Rows[0].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                    tableau.Rows[0].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                    tableau.Rows[0].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                    tableau.Rows[0].Cells[3].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);

                    tableau.SetBorder(TableBorderType.Top, border);

                    int ligne = 1;
                    // ligne is the table row for the current shape, starting at 1 below the
                    // header; the foreach order decides row order.
                    foreach (FormeModel forme in inspection.ImageIRViewModel.ImageIR.Formes)
                    {
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].InsertText(forme.Nom, false, table_titre);
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[0].SetBorder(TableCellBorderType.Bottom, border);

                        tableau.Rows[ligne].Cells[1].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("Min") + tempconv.Convert(forme.TempMin, null, 2, CultureInfo.InvariantCulture).ToString(), false, table_contenu);
                        // AppendLine puts the emissivity on a new line inside the same cell, under
                        // the minimum.
                        tableau.Rows[ligne].Cells[1].Paragraphs[0].AppendLine(inspection.MainViewModel.RmRapport.GetString("Emissivité") + forme.GrandeursPhysiquesActuelles.Emissivite);

                        tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[1].SetBorder(TableCellBorderType.Bottom, border);

                        tableau.Rows[ligne].Cells[2].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("Max") + tempconv.Convert(forme.TempMax, null, 2, CultureInfo.InvariantCulture).ToString(), false, table_contenu);
                        tableau.Rows[ligne].Cells[2].Paragraphs[0].AppendLine(inspection.MainViewModel.RmRapport.GetString("TempEnv") + tempconv.Convert(forme.GrandeursPhysiquesActuelles.TempAmbiante, null, 2, CultureInfo.InvariantCulture).ToString());

                        tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[2].SetBorder(TableCellBorderType.Bottom, border);

                        tableau.Rows[ligne].Cells[3].Paragraphs[0].InsertText(inspection.MainViewModel.RmRapport.GetString("Moy") + tempconv.Convert(forme.TempMoy, null, 2, CultureInfo.InvariantCulture).ToString()
                            , false, table_contenu);

                        tableau.Rows[ligne].Cells[3].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[3].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[3].SetBorder(TableCellBorderType.Bottom, border);

                        ligne++;
                    }
                }
                //Suppression du mot clé
                meausreTxt.Remove(false);
            }
        }

        /// <summary>
        /// Adds a Bluetooth table after the &lt;&lt;&lt;Bluetooth&gt;&gt;&gt; marker when
        /// TabBluetooth.Visibility is true. It has a header row, then for each device a row with
        /// its name and address, followed by one row per measure with its name, converted value and
        /// use. When the tab is not visible no table is made, and the marker is removed either way.
        /// </summary>
        private void RemplirInfoBluetooth()
        {
            int numParagraphBluetooth = InspectionTemporaire.ResearchParagraph("<<<Bluetooth>>>");
            //Si on trouve le mot clé
            if (numParagraphBluetooth >= 0)
            {
                Paragraph meausreTxt = InspectionTemporaire.Paragraphs[numParagraphBluetooth];

                if (inspection.ImageIRViewModel.TabBluetooth.Visibility)
                {
                    //Insertion d'un tableau
                    Table tableau = meausreTxt.InsertTableAfterSelf(inspection.ImageIRViewModel.TabBluetooth.NBDevice + 1 + inspection.ImageIRViewModel.TabBluetooth.ListBluetoothMeasure.Count, 3);

                    tableau.Design = TableDesign.None;
                    tableau.AutoFit = AutoFit.Contents;
                    tableau.Alignment = Alignment.left;

                    Border border = new Border(BorderStyle.Tcbs_single, BorderSize.two, 0, Color.Black);

                    var txtMesureBlth = inspection.MainViewModel.RmRapport.GetString("MesureBluetooth");
                    tableau.Rows[0].Cells[0].Paragraphs[0].InsertText(txtMesureBlth, false, table_titre);
                    tableau.Rows[0].Cells[0].Paragraphs[0].Alignment = Alignment.left;

                    tableau.Rows[0].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                    tableau.Rows[0].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                    tableau.Rows[0].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);

                    tableau.SetBorder(TableBorderType.Top, border);

                    int ligne = 1;

                    for (int i = 0; i < inspection.ImageIRViewModel.TabBluetooth.NBDevice; i++)
                    {
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].InsertText(inspection.ImageIRViewModel.TabBluetooth.GetNameDevice(i), false, table_titre);
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[0].SetBorder(TableCellBorderType.Bottom, border);

                        tableau.Rows[ligne].Cells[1].Paragraphs[0].InsertText(inspection.ImageIRViewModel.TabBluetooth.GetAddressDevice(i), false, table_titre);
                        tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[1].SetBorder(TableCellBorderType.Bottom, border);

                        // The empty third cell on a device row still gets the bottom border, so
                        // the rule spans the whole row.
                        tableau.Rows[ligne].Cells[2].Paragraphs[0].InsertText("", false, table_titre);
                        tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                        tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                        tableau.Rows[ligne].Cells[2].SetBorder(TableCellBorderType.Bottom, border);
                        ligne++;
                        // ligne has already moved past the device row, so its measures fill the
                        // rows directly below it.
                        List<Releve.BluetoothViewModel.BtDeviceViewMeausure> tempListMeasure = inspection.ImageIRViewModel.TabBluetooth.GetListMeasureDevice(i);

                        MeasureConverter measconv = new MeasureConverter();
                        MesureUseStringConverter measUseConv = new MesureUseStringConverter();

                        foreach (Releve.BluetoothViewModel.BtDeviceViewMeausure viewMeasure in tempListMeasure)
                        {
                            // Measure names are inserted with no formatting, unlike the bold
                            // device rows above.
                            tableau.Rows[ligne].Cells[0].Paragraphs[0].InsertText(viewMeasure.Measure.name, false, null);
                            tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                            tableau.Rows[ligne].Cells[0].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                            tableau.Rows[ligne].Cells[0].SetBorder(TableCellBorderType.Bottom, border);

                            // The value and use converters are created once per device and get
                            // parameter 2 and the invariant culture.
                            tableau.Rows[ligne].Cells[1].Paragraphs[0].InsertText(measconv.Convert(viewMeasure.Measure, null, 2, CultureInfo.InvariantCulture).ToString(), false, table_contenu);
                            tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                            tableau.Rows[ligne].Cells[1].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                            tableau.Rows[ligne].Cells[1].SetBorder(TableCellBorderType.Bottom, border);

                            tableau.Rows[ligne].Cells[2].Paragraphs[0].InsertText(measUseConv.Convert(viewMeasure.MeasureUse, null, 2, CultureInfo.InvariantCulture).ToString(), false, table_contenu);
                            tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.Line, 1);
                            tableau.Rows[ligne].Cells[2].Paragraphs[0].SetLineSpacing(LineSpacingType.After, 0);
                            tableau.Rows[ligne].Cells[2].SetBorder(TableCellBorderType.Bottom, border);

                            ligne++;
                        }
                    }
                }

                // Removed last, after the table has been inserted after it.
                meausreTxt.Remove(false);
            }
        }
    }
}
