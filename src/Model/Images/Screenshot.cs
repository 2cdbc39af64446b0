using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Extension methods that rasterize a WPF element at a given zoom and hand the result to a PNG
    /// file, the clipboard or a caller as a bitmap.
    /// </summary>
    static class Screenshot
    {
        /// <summary>
        /// Prend un SnapShop d'une image et le sauvegarde en format PNG
        /// </summary>
        /// <param name="source">Source de l'image</param>
        /// <param name="destination">endroit sauvegarde sur le disque dur</param>
        public static void SnapShotPNG(this UIElement source, System.Uri destination, double zoomX, double zoomY)
        {
            try
            {
                DataObject dataObject;
                RenderTargetBitmap renderTarget;
                // The dataObject out value is not used here; only renderTarget is encoded.
                RenderTargetBitmap(source, zoomX, zoomY, out dataObject, out renderTarget);

                // als PNG opslaan
                PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                pngBitmapEncoder.Frames.Add(BitmapFrame.Create
                                                   (renderTarget));
                // FileMode.Create overwrites an existing file; the using block closes the stream
                // even if Save throws.
                using (FileStream fileStream = new FileStream(destination.LocalPath,
                                                              FileMode.Create,
                                                              FileAccess.Write))
                {
                    pngBitmapEncoder.Save(fileStream);
                }
            }
            catch (Exception)
            {
                // Any failure, from a bad path to rendering, is swallowed and only reported by a
                // message box, so callers cannot tell the file was not written.
                MessageBox.Show("Sauvegarde impossible à cet emplacement");
            }
        }
        

        /// <summary>
        /// Prend un SnapShot d'une image et le sauvegarde dans le presse papier
        /// </summary>
        /// <param name="source">Source de l'image</param>
        public static void SnapShotClipBoard(this UIElement source, double zoomX, double zoomY)
        {
            try
            {
                DataObject dataObject;
                RenderTargetBitmap renderTarget;
                RenderTargetBitmap(source, zoomX, zoomY, out dataObject, out renderTarget);

                // The third argument allows the bitmap to be converted to other clipboard formats.
                dataObject.SetData(DataFormats.Bitmap,
                                             renderTarget, true);
                // Passing true keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception)
            {
                // Failures (for instance the clipboard being held by another process) are shown,
                // not rethrown.
                MessageBox.Show("Echec de sauvegarde dans le presse papier");
            }
        }

        /// <summary>
        /// Calcule du RenderTarget bitmap pour faire les fonctions du dessus
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dataObject"></param>
        /// <param name="renderTarget"></param>
        private static void RenderTargetBitmap(UIElement source, double zoomX, double zoomY, out DataObject dataObject, out RenderTargetBitmap renderTarget)
        {
            // Only the clipboard path fills this object; the other callers ignore it.
            dataObject = new DataObject();
            double actualHeight, actualWidth, renderHeight, renderWidth;
            
            Size size = source.RenderSize;
            // Calcul de los RenderTarget bitmap
            // Wat is de framewerk actual height en width
            // of the visual die wordt opgevraagd?
            actualHeight = size.Height;
            // Width and height come from the same RenderSize, so both are zero until the element
            // has been laid out.
            actualWidth = source.RenderSize.Width;

            // als het visual nog niet in een window is opgenomen
            // hebben we geen ActualHeight en ActualWidth. In dat
            // geval wordt er 1 aangehouden

            if (actualHeight == 0) {actualHeight = 1;}
            // A zero size would give a zero-pixel bitmap; 1 keeps the constructor valid for an
            // element not yet measured.
            if (actualWidth == 0) {actualWidth = 1;}

            // Render Bitmap opzetten met ActualHeight en ActualWidth
            // Eerst wat berekeningen, uitgaande van de Dpi van het beeld
            renderHeight = actualHeight * zoomY;
            // Pixel size is the layout size times the zoom, e.g. 400 x 300 at zoom 2 gives an 800
            // x 600 bitmap.
            renderWidth = actualWidth * zoomX;
            // The int cast truncates, so a fractional size such as 100.7 becomes 100 pixels and
            // the right or bottom edge may be cut.
            renderTarget = new RenderTargetBitmap((int)renderWidth,
                                                    (int)renderHeight,
                                                    96, 96, PixelFormats.Pbgra32);

            // Maak een Drawing van het visual
            VisualBrush visualBrush = new VisualBrush(source);
            // Drawing through a VisualBrush rather than rendering the element directly ignores the
            // element's own offset within its parent, so the capture starts at its top-left
            // corner.
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // The scale must be pushed before the rectangle so the rectangle drawn at layout
                // size fills the zoomed bitmap.
                drawingContext.PushTransform(new ScaleTransform(zoomX, zoomY));
                drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
            }

            // Rendering is done at 96 DPI, so the zoom alone sets the output resolution.
            renderTarget.Render(drawingVisual);
        }

        /// <summary>
        /// Unlike the other two captures, errors here are rethrown with the inner exception text
        /// appended to the message.
        /// </summary>
        public static BitmapSource SnapShotToBitmap(this UIElement source, double zoomX, double zoomY) {
            try
            {
                DataObject dataObject;
                RenderTargetBitmap renderTarget;
                RenderTargetBitmap(source, zoomX, zoomY, out dataObject, out renderTarget);

                return renderTarget;
            }
            catch (Exception ex)
            {
                throw new Exception("Erreur lors de la génération des images pour le mode Rapport. \n " + ex);
            }
        }

        /// <summary>
        /// Re-encodes the bitmap to BMP in memory so BitmapImage can decode it at a reduced width;
        /// height scales to keep the aspect ratio.
        /// </summary>
        public static BitmapImage BitmapImageFromBitmapSourceResized(BitmapSource bitmapSource, int newWidth)
        {
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            MemoryStream memoryStream = new MemoryStream();
            BitmapImage bitmapImage = new BitmapImage();

            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
            encoder.Save(memoryStream);

            bitmapImage.BeginInit();
            // A copy of the bytes is given to the BitmapImage so closing the first stream later
            // does not affect it.
            bitmapImage.StreamSource = new MemoryStream(memoryStream.ToArray());
            // Setting only the width preserves proportions; zero keeps the original size.
            bitmapImage.DecodePixelWidth = newWidth;
            bitmapImage.EndInit();

            memoryStream.Close();

            return bitmapImage;
        }
    }
}
