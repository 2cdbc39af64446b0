/*
 * Pairs an infrared image with a visible image and keeps the overlay settings: opacity, placement
 * and size of the infrared layer, display flags, and two cached WPF bitmaps. The constructor
 * derives the layer's size from the infrared preview scaled by a ratio taken from its chunk data.
 * The two WPF caches are not written by the formatter. Before saving, they are copied into
 * System.Drawing bitmaps, which are written, and after loading they are rebuilt from those copies
 * through the Serialization helpers.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WeldaTix.Model.Images
{
    [Serializable]
    class ImageFusionnee
    {
        ImageIR imageIR;
        ImageModel imageNum;

        /// <summary>
        /// The 0.8 default applies to new instances only; the constructor does not touch it.
        /// </summary>
        private float opacity = 0.8f;
        private Point positionImgIRTopLeft = new Point(0.0, 0.0);
        /// <summary>
        /// Set at construction from the preview's pixel size times AdjRatioVisibleIr; for example,
        /// a 320-pixel-wide preview with a ratio of 2.5 gives 800.
        /// </summary>
        private double largeurImageIR;
        private double hauteurImageIR;

        private bool contourNumActif = false;
        private bool imageNumActif = true;

        /// <summary>
        /// Skipped by the formatter; SERIALIZ_screenshotImageFusionnee carries its content across a
        /// save and load.
        /// </summary>
        [NonSerialized]
        private BitmapSource screenshotImageFusionnee;
        private System.Drawing.Bitmap SERIALIZ_screenshotImageFusionnee;
        /// <summary>
        /// Skipped by the formatter; SERIALIZ_contoursImageNumerique carries its content across a
        /// save and load.
        /// </summary>
        [NonSerialized]
        private BitmapSource contoursImageNumerique;
        private System.Drawing.Bitmap SERIALIZ_contoursImageNumerique;

        #region ACCESSEURS

        /// <summary>
        /// Données image IR
        /// </summary>
        public ImageIR ImageIR
        {
            get { return this.imageIR; }
        }
        /// <summary>
        /// Données image numérique
        /// </summary>
        public ImageModel ImageNum
        {
            get { return this.imageNum; }
        }
        /// <summary>
        /// Coefficient de transparence de l'image IR par rapport à l'image numérique (0.0 -> 1.0f)
        /// </summary>
        public float Opacity
        {
            get
            {
                return this.opacity;
            }
            set { this.opacity = value; }
        }
        /// <summary>
        /// Coordonnées du point en haut à gauche de l'image fusionnée dans le référentiel de l'image numérique
        /// </summary>
        public Point PositionImgIRTopLeft
        {
            get { return this.positionImgIRTopLeft; }
            set { this.positionImgIRTopLeft = value; }
        }

        public double LargeurImageIR
        {
            get { return this.largeurImageIR; }
            set { this.largeurImageIR = value; }
        }

        public double HauteurImageIR
        {
            get { return this.hauteurImageIR; }
            set { this.hauteurImageIR = value; }
        }

        public bool ContourNumActif
        {
            get { return this.contourNumActif; }
            set { this.contourNumActif = value; }
        }

        public bool ImageNumActif
        {
            get { return this.imageNumActif; }
            set { this.imageNumActif = value; }
        }

        /// <summary>
        /// Screeshot de l'image fusionnée (cache)
        /// </summary>
        public BitmapSource ScreenshotImageFusionnee
        {
            get { return this.screenshotImageFusionnee; }
            set { this.screenshotImageFusionnee = value; }
        }

        /// <summary>
        /// Screeshot des contours de l'image Numérique (cache)
        /// </summary>
        public BitmapSource ContoursImageNumerique
        {
            get { return this.contoursImageNumerique; }
            set { this.contoursImageNumerique = value; }
        }
        #endregion

        public ImageFusionnee(ImageIR imageIR, ImageModel imageNum)
        {
            this.imageIR = imageIR;
            this.imageNum = imageNum;
            // Reads through the ImageIR property, which returns the field assigned just above, so
            // that assignment must come first; the preview and the chunk data must both be
            // present.
            LargeurImageIR = ImageIR.ApercuImage.PixelWidth * ImageIR.ChunkData.AdjRatioVisibleIr;
            HauteurImageIR = ImageIR.ApercuImage.PixelHeight * ImageIR.ChunkData.AdjRatioVisibleIr;
        }

        #region SERIALISATION

        /// <summary>
        /// Runs before the formatter writes the fields, so the PNG copies reflect the current
        /// caches.
        /// </summary>
        [OnSerializing]
        protected void PreSerialisation(StreamingContext context)
        {
            // Les bitmaps d'un enregistrement précédent sont libérées, et une image remise à null
            // n'est plus écrite.
            SERIALIZ_screenshotImageFusionnee?.Dispose();
            SERIALIZ_contoursImageNumerique?.Dispose();
            SERIALIZ_screenshotImageFusionnee = null;
            SERIALIZ_contoursImageNumerique = null;
            // A null cache leaves its copy null, and it reads back as null.
            if (screenshotImageFusionnee != null)
            {
                SERIALIZ_screenshotImageFusionnee = Serialization.BitmapFromSource(screenshotImageFusionnee);
            }
            if (contoursImageNumerique != null)
            {
                SERIALIZ_contoursImageNumerique = Serialization.BitmapFromSource(contoursImageNumerique);
            }
        }

        /// <summary>
        /// Runs once all fields are restored; a null copy leaves its cache null.
        /// </summary>
        [OnDeserialized]
        protected void PostDeSerialisation(StreamingContext context)
        {
            if (SERIALIZ_screenshotImageFusionnee != null)
            {
                screenshotImageFusionnee = Serialization.BitmapToBitmapSource(SERIALIZ_screenshotImageFusionnee);
            }
            if (SERIALIZ_contoursImageNumerique != null)
            {
                contoursImageNumerique = Serialization.BitmapToBitmapSource(SERIALIZ_contoursImageNumerique);
            }
        }

        #endregion
    }
}
