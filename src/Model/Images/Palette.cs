using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OxyPlot;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Palettes de couleurs de l'image IR : une rampe de couleurs clés par valeur de e_Palette,
    /// interpolée linéairement entre les bornes de la palette.
    /// </summary>
    [Serializable]
    public class Palette
    {
        #region Attributs

        /// <summary>
        /// Largeur en pixels de la barre de palette.
        /// </summary>
        private const int LargeurBarre = 20;

        /// <summary>
        /// Hauteur en pixels de la barre de palette (une ligne par niveau de couleur).
        /// </summary>
        private const int HauteurBarre = 256;

        /// <summary>
        /// Couleurs clés (R, G, B) de chaque palette, dans l'ordre de e_Palette, de la plus froide à
        /// la plus chaude ; elles sont réparties à intervalles égaux sur la plage de la palette.
        /// BLACK est une rampe de gris linéaire ; BLACKFUSION est une rampe de gris en racine carrée
        /// (gamma 0,5) qui éclaircit les basses températures, pour garder du contraste dans
        /// l'instantané noir et blanc d'une image dont la plupart des pixels sont froids.
        /// </summary>
        private static readonly byte[][,] rampes =
        {
            // PALETTE_BLACK
            new byte[,] { { 0, 0, 0 }, { 255, 255, 255 } },
            // PALETTE_RAINBOW
            new byte[,] { { 0, 0, 0 }, { 0, 0, 140 }, { 0, 0, 255 }, { 0, 255, 255 }, { 0, 255, 0 }, { 255, 255, 0 }, { 255, 0, 0 }, { 255, 255, 255 } },
            // PALETTE_STEEL
            new byte[,] { { 0, 0, 0 }, { 40, 50, 80 }, { 90, 110, 150 }, { 170, 185, 210 }, { 255, 255, 255 } },
            // PALETTE_RAINBOW1
            new byte[,] { { 0, 0, 255 }, { 0, 255, 255 }, { 0, 255, 0 }, { 255, 255, 0 }, { 255, 0, 0 } },
            // PALETTE_RAINBOW3
            new byte[,] { { 48, 0, 64 }, { 128, 0, 160 }, { 0, 0, 255 }, { 0, 255, 0 }, { 255, 255, 0 }, { 255, 0, 0 }, { 255, 128, 192 }, { 255, 255, 255 } },
            // PALETTE_HOT_AND_COLD
            new byte[,] { { 0, 0, 255 }, { 0, 255, 255 }, { 255, 255, 255 }, { 255, 255, 0 }, { 255, 0, 0 } },
            // PALETTE_FIRE
            new byte[,] { { 0, 0, 0 }, { 32, 0, 96 }, { 128, 0, 160 }, { 200, 40, 80 }, { 240, 120, 0 }, { 255, 200, 0 }, { 255, 255, 255 } },
            // PALETTE_BLACKFUSION
            new byte[,] { { 0, 0, 0 }, { 114, 114, 114 }, { 161, 161, 161 }, { 198, 198, 198 }, { 228, 228, 228 }, { 255, 255, 255 } },
        };

        #endregion

        #region Méthodes

        /// <summary>
        /// Couleur de la température t : la rampe de la palette couvre [borneInf, borneSup] (sous
        /// borneInf la première couleur, au-dessus de borneSup la dernière). Si les bornes sont
        /// dégénérées (borneSup &lt;= borneInf), la plage [rangeMin, rangeMax] les remplace. Dans
        /// [isoMin, isoMax], quand les valeurs d'isotherme sont toutes renseignées, isoColor est
        /// superposée avec l'opacité isoOpacity (0 invisible, 255 opaque).
        /// </summary>
        /// <param name="rangeMin">Minimum de la plage affichée</param>
        /// <param name="rangeMax">Maximum de la plage affichée</param>
        /// <param name="borneInf">Température de la première couleur de la palette</param>
        /// <param name="borneSup">Température de la dernière couleur de la palette</param>
        /// <param name="t">Température à colorer</param>
        /// <param name="palette">Palette utilisée</param>
        /// <param name="isoMin">Minimum de l'isotherme</param>
        /// <param name="isoMax">Maximum de l'isotherme</param>
        /// <param name="isoOpacity">Opacité de l'isotherme</param>
        /// <param name="isoColor">Couleur de l'isotherme (son canal A est ignoré)</param>
        /// <returns>Couleur opaque</returns>
        internal Couleur CouleurTemperaturePalette(float rangeMin, float rangeMax, float borneInf, float borneSup, float t, e_Palette palette, float? isoMin, float? isoMax, byte? isoOpacity, Couleur isoColor)
        {
            float inf = borneInf, sup = borneSup;
            if (!(sup > inf))
            {
                inf = rangeMin;
                sup = rangeMax;
            }
            // Une plage nulle (image uniforme) donne la première couleur, ou la dernière au-dessus.
            double position = sup > inf ? (t - inf) / (double)(sup - inf) : (t > inf ? 1 : 0);
            Couleur c = CouleurRampe(palette, position);

            if (isoMin.HasValue && isoMax.HasValue && isoOpacity.HasValue && t >= isoMin.Value && t <= isoMax.Value)
            {
                int a = isoOpacity.Value;
                c.R = (byte)((isoColor.R * a + c.R * (255 - a) + 127) / 255);
                c.G = (byte)((isoColor.G * a + c.G * (255 - a) + 127) / 255);
                c.B = (byte)((isoColor.B * a + c.B * (255 - a) + 127) / 255);
            }
            return c;
        }

        /// <summary>
        /// Image verticale de la palette (la plus chaude en haut) sur [tempMin, tempMax], colorée
        /// comme l'image avec les bornes et l'isotherme donnés. L'image est gelée, donc utilisable
        /// depuis un autre thread (rapport).
        /// </summary>
        internal BitmapSource GetPalette(e_Palette palette, float tempMin, float tempMax, float borneInf, float borneSup, float? isoMin, float? isoMax, byte? isoOpacity, Couleur isoColor)
        {
            int stride = LargeurBarre * 3;
            byte[] pixels = new byte[stride * HauteurBarre];
            for (int y = 0; y < HauteurBarre; y++)
            {
                // Ligne 0 = tempMax, dernière ligne = tempMin.
                float t = tempMax - (tempMax - tempMin) * y / (HauteurBarre - 1);
                Couleur c = CouleurTemperaturePalette(tempMin, tempMax, borneInf, borneSup, t, palette, isoMin, isoMax, isoOpacity, isoColor);
                // Octets dans l'ordre R, G, B de PixelFormats.Rgb24.
                for (int x = 0; x < LargeurBarre; x++)
                {
                    pixels[y * stride + x * 3] = c.R;
                    pixels[y * stride + x * 3 + 1] = c.G;
                    pixels[y * stride + x * 3 + 2] = c.B;
                }
            }
            BitmapSource bitmap = BitmapSource.Create(LargeurBarre, HauteurBarre, 96, 96, PixelFormats.Rgb24, null, pixels, stride);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Convertit une Couleur en OxyColor (graphes OxyPlot), alpha compris.
        /// </summary>
        public static OxyColor ConvertCouleurToOxyColor(Couleur couleur)
        {
            return OxyColor.FromArgb(couleur.A, couleur.R, couleur.G, couleur.B);
        }

        /// <summary>
        /// Couleur de la rampe à la position donnée (0 = première couleur, 1 = dernière), par
        /// interpolation linéaire entre les deux couleurs clés voisines.
        /// </summary>
        private static Couleur CouleurRampe(e_Palette palette, double position)
        {
            int numero = (int)palette;
            byte[,] rampe = rampes[numero >= 0 && numero < rampes.Length ? numero : 0];
            int n = rampe.GetLength(0);
            if (double.IsNaN(position) || position < 0)
                position = 0;
            else if (position > 1)
                position = 1;

            double echelle = position * (n - 1);
            int i = Math.Min((int)echelle, n - 2);
            double f = echelle - i;
            return new Couleur
            {
                A = 255,
                R = (byte)Math.Round(rampe[i, 0] + (rampe[i + 1, 0] - rampe[i, 0]) * f),
                G = (byte)Math.Round(rampe[i, 1] + (rampe[i + 1, 1] - rampe[i, 1]) * f),
                B = (byte)Math.Round(rampe[i, 2] + (rampe[i + 1, 2] - rampe[i, 2]) * f)
            };
        }

        #endregion
    }
}
