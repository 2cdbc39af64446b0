/*
 * Runs a Sobel edge detector over a raw pixel buffer and produces either a byte intensity map or,
 * through ImageProcessing, a rendered BitmapSource. The BitmapSource entry points extract the
 * bytes, stride and bytes per pixel, then call the byte-level DetectionContoursBytesArray. That
 * method builds each pixel's gradient from xGradient and yGradient, which read the 3x3
 * neighbourhood through GetAverageValueOfPixel; it collapses each pixel's channels to one grey
 * level. Only the rendering step uses the threshold and contour colour.
 */
using System;
using WeldaTix.Model.Images;
using System.Windows; 
using System.Windows.Controls; 
using System.Windows.Media.Imaging;

namespace WeldaTix.Fusion
{
    class DetectionContours
    {

        #region DETECTION DES CONTOURS D'UNE IMAGES

        /// <summary>
        /// Procedure de detection de contour de l'image d'entree, application de l'algorithme de Sobel.
        /// </summary>
        /// <param name="bmp">Image source</param>
        /// <param name="seuil">Luminance minimale : 0 = aucun contour. 255 = tous les contours</param>
        /// <param name="couleurContour">Couleur des contours</param>
        /// <param name="coefficientIntensiteContours">Defaut : 1, monter pour une détection plus sensible, descendre pour moins de sensibilité</param>
        public static BitmapSource DetectionContoursBitmapSource(BitmapSource bmp, Byte seuil, WeldaTix.Model.Images.Couleur couleurContour, Double coefficientIntensiteContours)
        {
            byte[] bits = ImageProcessing.GetBytesFromBitmapSource(bmp);
            int stride = ImageProcessing.GetStrideFromBitmapSource(bmp);
            int bytesPerPixel = ImageProcessing.GetBytesPerPixel(bmp);
            return DetectionContoursFromBytes(ref bits, stride, bytesPerPixel, seuil, couleurContour, coefficientIntensiteContours);
        }

        public static BitmapSource DetectionContoursFromBytes(ref byte[] bits, int stride, int bytesPerPixel, Byte seuil, WeldaTix.Model.Images.Couleur couleurContour, Double coefficientIntensiteContours)
        {
            byte[,] resultat = DetectionContoursBytesArray(ref bits, stride, bytesPerPixel, coefficientIntensiteContours);
            return ImageProcessing.GenerateBitmapSourceFromByteArray(resultat, seuil, couleurContour);
        }

        public static byte[,] DetectionContoursBytesArray (BitmapSource bmp)
        {
            byte[] bits = ImageProcessing.GetBytesFromBitmapSource(bmp);
            int stride = ImageProcessing.GetStrideFromBitmapSource(bmp);
            int bytesPerPixel = ImageProcessing.GetBytesPerPixel(bmp);
            // Uses the neutral coefficient 1, so gradients are not scaled.
            return DetectionContoursBytesArray(ref bits,stride,bytesPerPixel,1);
        }

        public static byte[,] DetectionContoursBytesArray(ref byte[] bits, int stride, int bytesPerPixel, double coefficientIntensiteContours = 1)
        {
            int gx, gy ;
            int height = ImageProcessing.GetHeight(bits,stride);
            int width = ImageProcessing.GetWidth(stride,bytesPerPixel);
            // The map is indexed [x, y], width first. The loops skip the outer row and column on
            // each side because the 3x3 kernel needs a neighbour in every direction, so border
            // cells keep their default 0; an image narrower or shorter than 3 pixels yields an
            // all-zero map.
            byte[,] resultat = new byte[width, height];
            for (int i = 1; i < height - 1; i++)
            {
                for (int j = 1; j < width - 1; j++)
                {
                    gx = xGradient(ref bits,j, i, stride,bytesPerPixel);
                    // The coefficient scales each gradient before magnitudes are taken, truncating
                    // toward zero; e.g. gx = 100 gives 150 with coefficient 1.5 and 50 with 0.5.
                    gx = (int)(coefficientIntensiteContours * gx);
                    gy = yGradient(ref bits, j, i,stride,bytesPerPixel);
                    gy = (int) (coefficientIntensiteContours * gy);
                    // |gx| + |gy| approximates the gradient magnitude without a square root and can
                    // reach 2040 before clamping, e.g. a full black-to-white step gives 1020 per
                    // axis.
                    int intensite = Math.Abs(gx) + Math.Abs(gy);
                    // Clamp to the byte range; any magnitude above 255, such as 1020, saturates to
                    // full intensity.
                    intensite = intensite > 255 ? 255 : intensite;
                    intensite = intensite < 0 ? 0 : intensite;
                    resultat[j, i] = (Byte)intensite;
                }
            }
            return resultat;
        }

        /// <summary>
        /// Horizontal Sobel kernel: the left column of the neighbourhood (weights 1, 2, 1) minus
        /// the right column, so a bright-to-dark step from left to right gives a positive value and
        /// the reverse step a negative one.
        /// </summary>
        public static int xGradient(ref byte[] bits, int x, int y,int stride,int bytesPerPixel)
        {
            return GetAverageValueOfPixel(ref bits,x - 1, y - 1,stride,bytesPerPixel) +
                    2 * GetAverageValueOfPixel(ref bits, x - 1, y, stride,bytesPerPixel) +
                       GetAverageValueOfPixel(ref bits, x - 1, y + 1, stride,bytesPerPixel) -
                       GetAverageValueOfPixel(ref bits, x + 1, y - 1, stride, bytesPerPixel) -
                    2 * GetAverageValueOfPixel(ref bits, x + 1, y, stride, bytesPerPixel) -
                       GetAverageValueOfPixel(ref bits, x + 1, y + 1,stride, bytesPerPixel);
        }
        /// <summary>
        /// Vertical Sobel kernel: the row above (weights 1, 2, 1) minus the row below.
        /// </summary>
        public static int yGradient(ref byte[] bits, int x, int y, int stride,int bytesPerPixel)
        {
            return GetAverageValueOfPixel(ref bits, x - 1, y - 1,stride, bytesPerPixel) +
                    2 * GetAverageValueOfPixel(ref bits, x, y - 1, stride, bytesPerPixel) +
                       GetAverageValueOfPixel(ref bits, x + 1, y - 1, stride,bytesPerPixel) -
                       GetAverageValueOfPixel(ref bits, x - 1, y + 1, stride, bytesPerPixel) -
                    2 * GetAverageValueOfPixel(ref bits, x, y + 1, stride, bytesPerPixel) -
                       GetAverageValueOfPixel(ref bits, x + 1, y + 1, stride, bytesPerPixel);
        }
 
        /// <summary>
        /// A pixel's bytes start at y * stride + x * bytesPerPixel. Every byte of the pixel is
        /// summed, including any alpha byte, and 255 / (255 * bytesPerPixel) reduces to 1 /
        /// bytesPerPixel, which gives the truncated channel mean; e.g. 30, 60, 90 with 3 bytes give
        /// 60. Nothing checks bounds, so callers must keep x and y inside the image.
        /// </summary>
        public static Byte GetAverageValueOfPixel(ref byte[] bits, int x, int y,int stride,int bytesPerPixel)
        {
            int sum = 0;
            for (int i = 0; i < bytesPerPixel; i++ )
            {
                sum += bits[(x * bytesPerPixel) + (y * stride) + i];
            }
            return (Byte)(sum * (255f/(255f * bytesPerPixel)));
        }
        #endregion

    }
}
