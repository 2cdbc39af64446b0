/*
 * Finds the shift of image B relative to image A that maximises the cross-correlation of their
 * edge arrays, as built by DetectionContours. Both search methods turn each image into a byte
 * array of edge strengths and take its mean and norm from CalculsMatriciels. They then try every
 * displacement (i, j) in the bounded range and keep the first one with the highest score. The
 * accelerated variant scores each shift only over A's points above Valeur75, gathered once by
 * GenererListTriBytes, while the plain variant sums over the whole overlap through
 * Intercorrelation2Matrices. When a bar is given, progress is pushed to the UI thread after each
 * value of i.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using WeldaTix.Model.Images;
using System.Windows.Controls;
using System.Windows;
using System.Threading;

namespace WeldaTix.Fusion
{
    class ImagesIntercorrelation
    {
        /// <summary>
        /// Keeps the points whose value is strictly greater than statsMatrice.Valeur75, each with
        /// its coordinates, in order of the first index then the second. An empty matrix, or one
        /// with no value above the threshold, gives an empty array.
        /// </summary>
        public static PositionMatrice[] GenererListTriBytes(ref byte[,] matrice,  StatsMatrice<double> statsMatrice)
        {
            // Parcourre la matrice
            List<PositionMatrice> lstTemporaire = new List<PositionMatrice>();
            for (int i = 0; i < matrice.GetLength(0); i++)
                for (int j = 0; j < matrice.GetLength(1); j++)
                    if (matrice[i, j] > statsMatrice.Valeur75)
                        lstTemporaire.Add(new PositionMatrice() { Value = matrice[i, j], X = i, Y = j });

            // Copies the list into an array of exactly its length, keeping the scan order above.
            PositionMatrice[] lst = new PositionMatrice[lstTemporaire.Count];

            int cpt = 0;
            foreach (var item in lstTemporaire)
            {
                lst[cpt] = item;
                cpt++;
            }
            return lst;
        }

        public static PointInt IntercorrelationMaxBorned2ImagesAcceleree(BitmapSource imageA, BitmapSource imageB, int deplacementMaxX, int deplacementMaxY, ProgressBar progressBar = null)
        {
            Stopwatch chrono = new Stopwatch();
            chrono.Start();

            byte[,] imgAContours = DetectionContours.DetectionContoursBytesArray(imageA);
            byte[,] imgBContours = DetectionContours.DetectionContoursBytesArray(imageB);

            // Holds one cell per tested shift. With A 100 wide, B 80 wide and deplacementMaxX 10,
            // i runs from -10 to 29, which is 40 values, and the first size is 100 - 80 + 20 = 40,
            // so i + deplacementMaxX lands in 0..39. If B is wider than A by more than twice the
            // bound, the size is negative and the allocation throws.
            double[,] dbMatrice = new double[imgAContours.GetLength(0) - imgBContours.GetLength(0) + (2 * deplacementMaxX), imgAContours.GetLength(1) - imgBContours.GetLength(1) + (2 * deplacementMaxY)];
            
            StatsMatrice<double> statsImageA = CalculsMatriciels.CalculerStatsMatrice(ref imgAContours);
            StatsMatrice<double> statsImageB = CalculsMatriciels.CalculerStatsMatrice(ref imgBContours);

            // Normes des matrices
            double normeMatricielleImageA = CalculsMatriciels.NormeMatricielle(ref imgAContours, statsImageA.Moyenne);
            double normeMatricielleImageB = CalculsMatriciels.NormeMatricielle(ref imgBContours, statsImageB.Moyenne);

            // Built once for all shifts. Only these points of A enter each score, which is what
            // makes this variant cheaper than scoring the full overlap.
            PositionMatrice[] TablImgAContoursListTriBytes = GenererListTriBytes(ref imgAContours, statsImageA);
            
            // Déclaration des variables
            PointInt positionCourante = new PointInt(0, 0);
            PointInt positionDeplacementMax = new PointInt(0, 0);
            // Because the maximum starts at 0 and the test is strict, only a strictly positive
            // score replaces the result. If no shift scores above 0 the method returns (0, 0), and
            // on ties the first shift in scan order (smallest i, then smallest j) is kept.
            double intercorrelationMax = 0.0;

            // positionCourante (k,l)
            for (int i = -deplacementMaxX; i < imgAContours.GetLength(0) - imgBContours.GetLength(0) + deplacementMaxX; i++)
            {
                positionCourante.X = i;
                for (int j = -deplacementMaxY; j < imgAContours.GetLength(1) - imgBContours.GetLength(1) + deplacementMaxY; j++)
                {
                    positionCourante.Y = j;

                    // Calcul de l’indice d’intercorrelation en ce point
                    double intercorrelationCourante = IntercorrelationMatriceListTriBytes(ref TablImgAContoursListTriBytes, ref imgBContours, positionCourante, statsImageA.Moyenne, statsImageB.Moyenne);

                    // Si cet indice est plus élevé que celui détecté précédemment, 
                    // on remplace l’indice maximal par l’indice courant 
                    // et la position de la meilleure correspondance par (k,l)
                    if (intercorrelationMax < intercorrelationCourante)
                    {
                        intercorrelationMax = intercorrelationCourante;
                        positionDeplacementMax.X = i;
                        positionDeplacementMax.Y = j;
                    }

                    // On stoque la matrice de déplacement qui servira lors de l'affichage du graph.
                    dbMatrice[i + deplacementMaxX, j + deplacementMaxY] = intercorrelationCourante / (normeMatricielleImageA * normeMatricielleImageB);
                }

                // Augmenter la ProgressBar
                if (progressBar != null)
                {
                    // Gives the share of the i range already done: with deplacementMaxX 10, i = 0
                    // gives 10 / 20, so 50.
                    int progression = (int)Math.Truncate((((double)(i + deplacementMaxX) / (deplacementMaxX * 2)) * 100));
                    // Si l'application n'a pas été interrompue
                    if (Application.Current != null)
                    { 
                        // Invoke runs the update on the UI thread and waits for it, since the bar
                        // belongs to that thread while this loop runs on another.
                        Application.Current.Dispatcher.Invoke(new Action(delegate { progressBar.Value = progression; }));
                    }
                    else // Sinon on arrête le thread courant.
                    {
                        // With no running application there is no dispatcher to update through, so
                        // the current thread is stopped here.
                        Thread.CurrentThread.Abort();
                    }
                }
            }

            // Returned as (i, j), the position in A's coordinates where B's origin sits for the
            // best match.
            return positionDeplacementMax;
        }

        /// <summary>
        /// Computes the correlation at shift (k, l), summed only over the listed points of A. Point
        /// (x, y) pairs with B[x - k, y - l]; for example, A's point (5, 7) at shift (2, 3) pairs
        /// with B[3, 4]. Points whose partner falls outside B are skipped, so a shift with no
        /// overlap scores 0.
        /// </summary>
        public static double IntercorrelationMatriceListTriBytes(ref PositionMatrice[] listePositionsMatriceA, ref byte[,] matriceB, PointInt positionB, double moyenneA, double moyenneB)
        {
            /// positionCourante Point(k,l) 
            /// Concordance max:
            /// Point(1,1)
            /// Point(taille du motif = n1, n2)
            /// Taille minimale=1
            /// Taille maximale=n1 * n2
            /// 
            /// Calcul de l’indice d’inter-corrrelation :
            //result = somme(A(m,n)-moyenneA).(B(m-k,n-l)-moyenneB)
            double result = 0.0;
            
            foreach (var pointMatriceA in listePositionsMatriceA)
	        {
                if (pointMatriceA.X - positionB.X >= 0 && pointMatriceA.Y - positionB.Y >= 0 && pointMatriceA.X - positionB.X < matriceB.GetLength(0) && pointMatriceA.Y - positionB.Y < matriceB.GetLength(1))
                    result += ((pointMatriceA.Value - moyenneA) * (matriceB[pointMatriceA.X-positionB.X, pointMatriceA.Y-positionB.Y] - moyenneB));
	        }
            return result;
        }

        /// <summary>
        /// Computes the full correlation of A with B placed at positionB: each A cell (i, j) in the
        /// overlap pairs with B[i - positionB.X, j - positionB.Y].
        /// </summary>
        public static double Intercorrelation2Matrices(ref byte[,] matriceA, ref byte[,] matriceB, PointInt positionB, double moyenneA, double moyenneB)
        {
            /// positionCourante Point(x,y) 
            /// Concordance max:
            /// Point(1,1)
            /// Point(taille du motif = n1, n2)
            /// Taille minimale=1
            /// Taille maximale=n1 * n2
            /// 
            /// Calcul de l’indice d’inter-corrrelation :
            //result = somme(A(i,j)-moyenneA).(B(i-deplacementX,j-deplacementY)-moyenneB)
            double result = 0.0;

            // On restreint l'intervalle entre 0 et de telle sorte à ne pas dépassé la matrice.
            for (int i = Math.Max(0, positionB.X); i < Math.Min(matriceA.GetLength(0), positionB.X + matriceB.GetLength(0)); i++)
            {
                // Both ranges are clipped so that i and j stay inside A while i - positionB.X and
                // j - positionB.Y stay inside B. With A 100 wide, B 80 wide and positionB.X = -10,
                // i runs from 0 to 69. A shift with no overlap leaves the loops empty and returns
                // 0.
                for (int j = Math.Max(0, positionB.Y); j < Math.Min(matriceA.GetLength(1), positionB.Y + matriceB.GetLength(1)); j++)
                {
                    result += ((matriceA[i, j] - moyenneA) * (matriceB[i - positionB.X, j - positionB.Y] - moyenneB));
                }
            }
            return result;
        }

        public static PointInt IntercorrelationMax2Images(BitmapSource imageA, BitmapSource imageB)
        {
            // Uses B's pixel width and height minus one as the bounds. When the edge arrays match
            // the image sizes, the search starts where B's last column and row lie on A's first.
            return IntercorrelationMaxBorned2Images(imageA, imageB, imageB.PixelWidth - 1, imageB.PixelHeight - 1, null);
        }

        /// <summary>
        /// Runs the same search as the accelerated variant, but each shift is scored over the whole
        /// overlap, so its cost grows with the overlap area rather than with the number of strong
        /// points in A.
        /// </summary>
        public static PointInt IntercorrelationMaxBorned2Images(BitmapSource imageA, BitmapSource imageB, int deplacementMaxX, int deplacementMaxY, ProgressBar progressBar = null)
        {
            Stopwatch chrono = new Stopwatch();
            chrono.Start();
            /// Dimensions de l’image de référence : N1 * N2. La taille du motif est n1 * n2.
            byte[,] imgAContours = DetectionContours.DetectionContoursBytesArray(imageA);
            byte[,] imgBContours = DetectionContours.DetectionContoursBytesArray(imageB);
            double[,] dbMatrice = new double[imgAContours.GetLength(0) - imgBContours.GetLength(0) + (2 * deplacementMaxX), imgAContours.GetLength(1) - imgBContours.GetLength(1) + (2 * deplacementMaxY)];
                        
            StatsMatrice<double> statsImageA = CalculsMatriciels.CalculerStatsMatrice(ref imgAContours);
            StatsMatrice<double> statsImageB = CalculsMatriciels.CalculerStatsMatrice(ref imgBContours);

            // Normes des matrices
            double normeMatricielleImageA = CalculsMatriciels.NormeMatricielle(ref imgAContours, statsImageA.Moyenne);
            double normeMatricielleImageB = CalculsMatriciels.NormeMatricielle(ref imgBContours, statsImageB.Moyenne);
           
            // Déclaration des variables
            PointInt positionCourante = new PointInt(0, 0);
            PointInt positionDeplacementMax = new PointInt(0, 0);
            double intercorrelationMax = 0.0;

            // positionCourante (k,l)
            for (int i = -deplacementMaxX; i < imgAContours.GetLength(0) - imgBContours.GetLength(0) + deplacementMaxX; i++)
            {
                positionCourante.X = i;
                for (int j = -deplacementMaxY; j < imgAContours.GetLength(1) - imgBContours.GetLength(1) + deplacementMaxY; j++)
                {
                    positionCourante.Y = j;

                    // Calcul de l’indice d’intercorrelation en ce point
                    double intercorrelationCourante = Intercorrelation2Matrices(ref imgAContours, ref imgBContours, positionCourante, statsImageA.Moyenne, statsImageB.Moyenne);

                    // Si cet indice est plus élevé que celui détecté précédemment, 
                    // on remplace l’indice maximal par l’indice courant 
                    // et la position de la meilleure correspondance par (k,l)
                    if (intercorrelationMax < intercorrelationCourante)
                    {
                        intercorrelationMax = intercorrelationCourante;
                        positionDeplacementMax.X = i;
                        positionDeplacementMax.Y = j;
                    }
                        
                    // Stores the score for shift (i, j) divided by the product of both norms,
                    // offset by the bounds so the smallest shift lands at index 0.
                    dbMatrice[i + deplacementMaxX, j + deplacementMaxY] = intercorrelationCourante / (normeMatricielleImageA * normeMatricielleImageB);
                }

                // Augmenter la ProgressBar
                if (progressBar != null)
                {
                    int progression = (int)Math.Truncate((((double)(i + deplacementMaxX) / (deplacementMaxX * 2)) * 100));
                    // Si l'application n'a pas été interrompue
                    if (Application.Current != null)
                    { 
                        Application.Current.Dispatcher.Invoke(new Action(delegate { progressBar.Value = progression; }));
                    }
                    else // Sinon on arrête le thread courant.
                    {
                        Thread.CurrentThread.Abort();
                    }
                }
            }

            return positionDeplacementMax;
        }
        
        /// <summary>
        /// Returns the arithmetic mean of all cells; an empty matrix gives 0 / 0, which is NaN for
        /// doubles.
        /// </summary>
        public static double MoyenneMatricielle(ref byte[,] matrice)
        {
            double result = 0.0;
            for (int i = 0; i < matrice.GetLength(0); i++)
                for (int j = 0; j < matrice.GetLength(1); j++)
                    result += matrice[i, j];
            return result / matrice.Length;
        }
    }
}
