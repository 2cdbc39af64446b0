using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;

namespace WeldaTix.Fusion
{
    /// <summary>
    /// Static helpers for reading and writing raw WPF pixel buffers; all offsets assume rows of
    /// "stride" bytes, top row first.
    /// </summary>
    class ImageProcessing
    {
        /// <summary>
        /// Rounds up, so a 24-bit format gives 3 and a 1-bit format gives 1 rather than 0.
        /// </summary>
        public static int GetBytesPerPixel(BitmapSource bmp)
        {
            // Taille d’un pixel/8 octets
            return (bmp.Format.BitsPerPixel + 7) / 8;
        }

        /// <summary>
        /// Retourne le nombre d'octet représentant une ligne de l'image, sans octets de bourrage.
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static int GetStrideFromBitmapSource(BitmapSource bmp)
        {
            // No padding, so the width read back from the stride is the pixel width: width 10 at
            // 3 bytes per pixel is 30 bytes.
            return bmp.PixelWidth * GetBytesPerPixel(bmp);
        }

        public static byte[] GetBytesFromBitmapSource(BitmapSource bmp)
        {
            int height = bmp.PixelHeight;
            int stride = GetStrideFromBitmapSource(bmp); // Nombre d’octets d’une ligne d’image  

            // Rows are not padded, so the length is height times width times bytes per pixel.
            byte[] bits = new byte[height * stride];
            bmp.CopyPixels(bits, stride, 0);
            return bits;
        }

        public static int GetWidth(int stride, int bytesPerPixel)
        {
            // Any row padding counts as width here: a stride of 32 at 3 bytes per pixel gives 10.
            return (int)((float)(stride) / bytesPerPixel);
        }

        public static int GetHeight(byte[] bits, int stride)
        {
            return (int)((float)(bits.Length) / stride);
        }

        /// <summary>
        /// Crée un BitmapSource à partir d’un byte[]. 
        /// </summary>
        /// <param name="tableauDesContours">Tableau de valeurs représentant la puissance des contours</param>
        /// <param name="seuil">Valeur en dessous de laquelle les points ne seront pas affichés</param>
        /// <returns>Renvois la BitmapSource généré</returns>
        public static BitmapSource GenerateBitmapSourceFromByteArray(byte[,] tableauDesContours, byte seuil, WeldaTix.Model.Images.Couleur couleurContour)
        {
            // The array is indexed [x, y], so dimension 0 is the width and dimension 1 the height.
            int width = tableauDesContours.GetLength(0);
            int height = tableauDesContours.GetLength(1);

            WeldaTix.Model.Images.Couleur couleur = new WeldaTix.Model.Images.Couleur();

            PixelFormat pf = PixelFormats.Bgra32;

            // The stride passed to BitmapSource.Create is 32 bytes per pixel, eight times the 4
            // bytes Bgra32 needs, so each row holds 7 * width unused bytes after its pixels.
            int rawStride = 32 * width;
            byte[] rawImage = new byte[rawStride * height];

            // Initialiser l'image avec les données.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    float ecart = tableauDesContours[x, y];
                    // The test is strictly greater, so a value equal to the threshold comes out
                    // transparent.
                    if (ecart > seuil)
                    {
                        // Edge strength becomes opacity, so strong edges are opaque and weak ones
                        // faint over the image underneath.
                        couleur.A = tableauDesContours[x, y];
                        couleur.R = couleurContour.R;
                        couleur.G = couleurContour.G;
                        couleur.B = couleurContour.B;
                    }
                    else
                    {
                        couleur.A = 0;
                    }
                    // The same Couleur instance is reused; R, G and B keep the last edge color on
                    // transparent pixels, which has no visible effect because alpha is 0.
                    SetPixelBgra32(ref rawImage, x, y, rawStride, couleur);
                }

            // On crée l'image.
            return BitmapSource.Create(width, height, 96, 96, pf, null, rawImage, rawStride);
        }

        /// <summary>
        /// Même principe que SetPixel(), sauf que cette fois la couleur est stockée sur 24 bits.
        /// </summary>
        /// <param name="bits">Pixel</param>
        /// <param name="x">Coordonnée X du pixel à modifier</param>
        /// <param name="y">Coordonnée Y du pixel à modifier</param>
        /// <param name="stride"></param>
        /// <param name="c">Couleur que l'on attribue au pixel</param>
        public static void SetPixelRgb24(ref byte[] bits, int x, int y, int stride, System.Windows.Media.Color c)
        {
            // Writes R, G, B in that order at 3 bytes per pixel; the caller's buffer format must
            // match this order.
            bits[x * 3 + y * stride] = c.R;
            bits[x * 3 + y * stride + 1] = c.G;
            bits[x * 3 + y * stride + 2] = c.B;
        }

        /// <summary>
        /// Même principe que SetPixel(), sauf que cette fois la couleur est stockée sur 32 bits.
        /// </summary>
        /// <param name="bits">Pixel</param>
        /// <param name="x">Coordonnée X du pixel à modifier</param>
        /// <param name="y">Coordonnée Y du pixel à modifier</param>
        /// <param name="stride"></param>
        /// <param name="c">Couleur que l'on attribue au pixel</param>
        public static void SetPixelBgra32(ref byte[] bits, int x, int y, int stride, WeldaTix.Model.Images.Couleur c)
        {
            // Bgra32 stores bytes as blue, green, red, alpha, which is the reverse of the channel
            // names.
            bits[x * 4 + y * stride] = c.B;
            bits[x * 4 + y * stride + 1] = c.G;
            bits[x * 4 + y * stride + 2] = c.R;
            bits[x * 4 + y * stride + 3] = c.A;
        }
    }
}
