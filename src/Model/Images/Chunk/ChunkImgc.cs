/*
 * Parses an image block made of a header of five 2-byte fields (width, height, bytes per pixel,
 * gain, offset) followed by pixel data. The pixel data is turned into a height-by-width float
 * array using (raw - offsetB) / gainA.
 */
using System;

namespace WeldaTix.Model.Images.Chunk
{
    [Serializable]
    public class ChunkImgc
    {
        private int largeur;//En px
        private int hauteur;//En px
        private int nbOctetsPPx;//Nombre d'octets par px
        private float gainA;
        private float offsetB;
        private float[,] donnees;

        public int Largeur { get => largeur; }
        public int Hauteur { get => hauteur; }
        public int NbOctetsPPx { get => nbOctetsPPx; }
        public float GainA { get => gainA; set => gainA = value; }
        public float OffsetB { get => offsetB; set => offsetB = value; }
        public float[,] Donnees { get => donnees; }

        public ChunkImgc(byte[] tab, int offset, bool encodage)
        {
            largeur = (int)ImageIR.ValeurChamp(tab, offset, 2, true);
            offset += 2;
            hauteur = (int)ImageIR.ValeurChamp(tab, offset, 2, true);
            offset += 2;
            nbOctetsPPx = (int)ImageIR.ValeurChamp(tab, offset, 2, true);
            offset += 2;
            gainA = (float)ImageIR.ValeurChamp(tab, offset, 2, true);
            offset += 2;
            offsetB = (float)ImageIR.ValeurChamp(tab, offset, 2, true);
            offset += 2;

            // The product is taken as long so that large dimensions cannot overflow int. The check
            // then requires the size rounded up to even (5 becomes 6) to fit after the header,
            // because each loop step reads two bytes. Once the check passes, the size fits in an
            // int.
            long tailleDonnees = (long)largeur * hauteur * nbOctetsPPx;
            if (nbOctetsPPx <= 0 || offset < 0 || offset > tab.Length || ((tailleDonnees + 1) & ~1L) > tab.Length - offset)
            {
                throw new Exception();
            }
            int nbOctetsDonnees = (int)tailleDonnees;
            donnees = new float[hauteur, largeur];
            int x = 0;
            int y = 0;
            // Steps 2 bytes at a time and combines them low byte first. With 2 bytes per pixel and
            // width 320, i = 642 lands at x = 1, y = 1.
            for (int i = 0; i < nbOctetsDonnees; i += 2)
            {
                x = (i / nbOctetsPPx) % (largeur);
                y = i / (largeur * nbOctetsPPx);
                donnees[y, x] = (float)(tab[offset + i] + tab[offset + i + 1] * 256 - offsetB) / gainA;
            }
        }

        [Obsolete("Contient des données fixes, utile uniquement en cas de test")]
        public void Debug()
        {
            // Fills a 320 by 240 ramp where each value is row plus column, so donnees[2,3] is 5;
            // gainA and offsetB are left as they were.
            largeur = 320;
            hauteur = 240;
            nbOctetsPPx = 2;
            donnees = new float[hauteur, largeur];
            for (int i = 0; i < hauteur; i++)
            {
                for (int j = 0; j < largeur; j++)
                {
                    donnees[i,j] = (i+j);
                }
            }
        }
    }
}
