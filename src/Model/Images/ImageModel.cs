/*
 * Holds a picture file's URI, its file name and a WPF preview bitmap, and offers static helpers
 * for loading files and for checking or listing the accepted extensions. The preview is not
 * serialized itself: the serialization hooks convert it to a System.Drawing.Bitmap before writing
 * and back after reading.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace WeldaTix.Model.Images
{
    [Serializable]
    class ImageModel
    {
        static string[] extensions = { ".png", ".jpg", ".png", ".bmp",".jpeg"};
        static string extensionImageNum = ".bmp";
        /// <summary>
        /// A WPF BitmapSource is excluded from binary serialization; SERIALIZ_apercuImage carries
        /// its content instead.
        /// </summary>
        [NonSerialized]
        protected BitmapSource apercuImage; //Contient le rendu de l'image sous forme de BitmapSource

        //Serialisation
        private System.Drawing.Bitmap SERIALIZ_apercuImage;

        private string nomImage; //Contient le nom de l'image
        private Uri uri;

        public BitmapSource ApercuImage { get => apercuImage; set => apercuImage = value; }
        public string NomImage { get => nomImage; set => nomImage = value; }
        public Uri Uri { get => uri; set => uri = value; }

        public bool IsImageIR { get => this is ImageIR; }
        public static string[] Extensions { get => extensions; }
        public static string ExtensionImageNum { get => extensionImageNum; }

        public ImageModel(Uri uri)
        {
            this.uri = uri;
            this.nomImage = Path.GetFileName(uri.LocalPath);
            // The runtime type is already known in the base constructor, so an ImageIR skips the
            // file load here and leaves apercuImage null.
            if (!(this is ImageIR))
            {
                apercuImage = LoadImage(uri.LocalPath);
            }
        }
        /// <summary>
        /// Methode pour afficher un apercu de l'image dans une interface graphique
        /// </summary>
        /// <param name="uri">Uri de l'image</param>
        /// <param name="preview">Affichage en preview</param>
        /// <returns>Retourne un apercu de l'image</returns>
        public static BitmapImage LoadImage(string uri, bool preview = false)
        {
            BitmapImage bitmapImage = null;

            // A null path returns null, while a missing file makes File.OpenRead throw.
            if (uri != null)
            {
                bitmapImage = new BitmapImage();
                using (FileStream stream = File.OpenRead(uri))
                {
                    bitmapImage.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the stream can be closed
                    // when the using block ends without losing the bitmap.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = stream;
                    bitmapImage.UriSource = new Uri(uri);
                    if (preview)
                    {
                        // Only the width is set, so the height is scaled to keep the aspect ratio.
                        bitmapImage.DecodePixelWidth = 480;
                    }
                    bitmapImage.EndInit();
                }
            }

            return bitmapImage;
        }

        /// <summary>
        /// Méthode pour savoir si un fichier a une extension d'image reconnue
        /// </summary>
        public static bool IsImageFile(Uri uri)
        {
            // Lower-casing lets .PNG or .Jpg match the list.
            string extension = Path.GetExtension(uri.LocalPath).ToLower();
            foreach(string chainesTest in extensions)
            {
                if(extension==chainesTest)
                {
                    return true;
                }
            }
            return false;
        }
        public static string extensionConcatenation()
        {
            // Produces a semicolon-separated pattern list with a trailing semicolon, such as
            // "*.png;*.bmp;" for two entries.
            string filtre = "";
            foreach (string extension in extensions)
            {
                filtre += "*" + extension + ";";
            }
            return filtre;
        }
        #region Serialisation
        [OnSerializing]
        protected void PreSerialisation(StreamingContext context)
        {
            // Disposes the bitmap left from an earlier serialization before replacing it.
            SERIALIZ_apercuImage?.Dispose();
            SERIALIZ_apercuImage = Serialization.BitmapFromSource(apercuImage);
        }

        [OnDeserialized]
        protected void PostDeSerialisation(StreamingContext context)
        {
            // Runs after all fields are restored, so SERIALIZ_apercuImage is available to rebuild
            // the preview.
            apercuImage = Serialization.BitmapToBitmapSource(SERIALIZ_apercuImage);
        }
        #endregion
    }
}
