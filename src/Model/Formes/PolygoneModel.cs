/*
 * Rasterises a polygon, given as vertices in drawing order with an implicit closing edge, into the
 * inherited pixel list, accumulating temperatures through AjouterPoint. CalculPoints first
 * computes each edge's slope, intercept and vertical span, plus the bounding box. If no edge is
 * vertical or horizontal after truncation to integers, a scanline pass collects crossing columns
 * per row and fills between pairs. Otherwise an even-odd crossing test is run pixel by pixel over
 * the bounding box. In both cases the mean is taken over the points actually kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WeldaTix.Model.Images;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class PolygoneModel : FormeModel
    {
        #region ATTRIBUTS
        /// <summary>
        /// Static counter shared by all instances; here it is only read and written through
        /// NbPolygones.
        /// </summary>
        static int nbPolygones;
        /// <summary>
        /// The edge from the last vertex back to the first closes the polygon; the property has no
        /// setter, so the collection is edited in place.
        /// </summary>
        private ObservableCollection<Point> polygonePoints = new ObservableCollection<Point>();

        #endregion

        #region ACCESSEURS

        public ObservableCollection<Point> PolygonePoints
        {
            get { return polygonePoints; }
        }

        public static int NbPolygones
        {
            get { return nbPolygones; }
            set { nbPolygones = value; }
        }

        #endregion

        public PolygoneModel()
        {

        }

        /// <summary>
        /// Algorithmes de centrage d'un polygone :
        /// Soit X le nombre de sommets du polygone et Xi son i eme.
        /// Pour determiner le i eme sommet, le polygone n'a pas des rebondissements verticaux
        /// alors il faut pour chaque segment Xi;X(i+1): Xj (j=i+1) et differents trestement
        /// vers ; (DebutTest); (PointTest); (FinTest);
        /// </summary>
        public override void CalculPoints()
        {
            // CalculPoints needs at least one vertex, since index 0 is read just below to seed the
            // bounding box.
            PointCollection votrePolygonePointCollection = new PointCollection(this.polygonePoints);
            ListePoint.Clear();
            // Determiner qu'elle partie du polygone se trouve entre
            int xMin = (int)votrePolygonePointCollection[0].X;
            int xMax = (int)votrePolygonePointCollection[0].X;
            int yMin = (int)votrePolygonePointCollection[0].Y;
            int yMax = (int)votrePolygonePointCollection[0].Y;

            Point finTest=new System.Windows.Point();
            Point debutTest=new System.Windows.Point();
            // One row per edge holding slope, intercept, lowest Y and highest Y; row i describes
            // the edge from vertex i-1 to vertex i, where the vertex before 0 is Count-1.
            double[,] xDirecteur = new double[votrePolygonePointCollection.Count, 4];
            // Set as soon as any edge is vertical or horizontal after truncation; it switches the
            // whole polygon to the per-pixel algorithm, and such edges keep all-zero rows in
            // xDirecteur.
            bool xEgal = false;
            // j trails i by one vertex, starting at the last vertex, so the first edge processed
            // is the closing one.
            int j = votrePolygonePointCollection.Count - 1;

            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            tempMoy = 0.0f;

            #region COEFDIRECTEUR

            // Mettre pour chaque segment le coefficient directeur et le coefficient extérieur (Y=aX+b, a=xDirecteur[y,0] et b=xDirecteur[y,1])
            // Egalement le min et le max de Y (xDirecteur[y,2] et xDirecteur[y,3]) pour chaque segment afin de savoir qu'elle partie du polygone traiter entre yMin et yMax
            for (int i = 0; i < votrePolygonePointCollection.Count; i++)
            {
                // Orders the two edge ends by X so that debutTest is the left end; both ends are
                // truncated to integers first.
                debutTest = (votrePolygonePointCollection[j].X < votrePolygonePointCollection[i].X) ? new System.Windows.Point((int)votrePolygonePointCollection[j].X, (int)votrePolygonePointCollection[j].Y) : new System.Windows.Point((int)votrePolygonePointCollection[i].X, (int)votrePolygonePointCollection[i].Y);
                finTest = (votrePolygonePointCollection[j].X < votrePolygonePointCollection[i].X) ? new System.Windows.Point((int)votrePolygonePointCollection[i].X, (int)votrePolygonePointCollection[i].Y) : new System.Windows.Point((int)votrePolygonePointCollection[j].X, (int)votrePolygonePointCollection[j].Y);
                if ((int)finTest.X == (int)debutTest.X || (int)finTest.Y == (int)debutTest.Y)
                    xEgal = true;
                else
                {
                    // Example: ends (0, 0) and (4, 8) give slope 2, intercept 0 and a Y span from
                    // 0 to 8.
                    xDirecteur[i, 0] = (finTest.Y - debutTest.Y) / (finTest.X - debutTest.X);
                    xDirecteur[i, 1] = debutTest.Y - (xDirecteur[i, 0] * (debutTest.X));
                    xDirecteur[i, 2] = Math.Min(debutTest.Y, finTest.Y);
                    xDirecteur[i, 3] = Math.Max(debutTest.Y, finTest.Y);
                    /*Coefficient directeur qui vérifie si la relation est constante pour avoir les yMin,yMax*/
                }
                xMax = Math.Max(xMax, (int)votrePolygonePointCollection[i].X);
                xMin = Math.Min(xMin, (int)votrePolygonePointCollection[i].X);
                yMin = Math.Min(yMin, (int)votrePolygonePointCollection[i].Y);
                yMax = Math.Max(yMax, (int)votrePolygonePointCollection[i].Y);
                j = i;
            }

            #endregion

            #region NOUVEAU ALGO POUR RAPPORT

            // Boucle qui recherche le nombre d'intersection pour chaque ligne (yMin à yMax)
            if (!xEgal)
            {
                List<List<int>> intersections = new List<List<int>>();
                List<int> tampon = new List<int>();
                List<int> pointSansDoublon = new List<int>();
                int calcul = 0;
                // For each row, every edge can contribute a crossing column x = (y - b) / a,
                // truncated. A row strictly inside an edge's Y span gives one plain crossing. A
                // row at an edge's end hits a vertex and gets the special handling below.
                for (int y = yMin; y <= yMax; y++)
                {
                    for (int i = 0; i < votrePolygonePointCollection.Count; i++)
                    {
                        // At an edge's lowest Y, the vertex is a pass-through if an adjacent edge
                        // has its highest Y on this row, and the column becomes one crossing.
                        // Otherwise both edges leave on the same side, and the single pixel is
                        // added directly instead of becoming a crossing.
                        if (y == xDirecteur[i, 2]) // Vérifie si le point du segment est un Min pour l'ajouter deux fois à intersections
                        {
                            calcul = (int)((y - xDirecteur[i, 1]) / xDirecteur[i, 0]);
                            if (i == 0)
                            {
                                // Edge 0's neighbours are the last edge and edge 1; it is
                                // processed first on each row, so it does not consult
                                // pointSansDoublon.
                                if (y == xDirecteur[votrePolygonePointCollection.Count - 1, 3] || y == xDirecteur[i + 1, 3])
                                    tampon.Add(calcul);
                                else
                                    tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                            }
                            else
                                if (i == votrePolygonePointCollection.Count - 1)
                                {
                                    // Skips a column already handled on this row, or one differing
                                    // by one from it, because truncation can give the two edges of
                                    // a shared vertex slightly different columns.
                                    if ((!pointSansDoublon.Contains(calcul) && !pointSansDoublon.Contains(calcul + 1) && !pointSansDoublon.Contains(calcul - 1)))
                                    {
                                        // The last edge's neighbours are edge Count-2 and edge 0.
                                        if (y == xDirecteur[i - 1, 3] || y == xDirecteur[0, 3])
                                            tampon.Add(calcul);
                                        else
                                            tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                                    }
                                }
                                else
                                    if ((!pointSansDoublon.Contains(calcul) && !pointSansDoublon.Contains(calcul + 1) && !pointSansDoublon.Contains(calcul - 1)))
                                    {
                                        if (y == xDirecteur[i - 1, 3] || y == xDirecteur[i + 1, 3])
                                            tampon.Add(calcul);
                                        else
                                            tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                                    }
                            // Recorded whether or not the pixel was added, so a later edge meeting
                            // the same vertex on this row is skipped.
                            pointSansDoublon.Add(calcul);
                        }
                        else
                            if (y == xDirecteur[i, 3]) // Vérifie si le point du segment est un Max pour l'ajouter deux fois à intersections
                            {
                                calcul = (int)((y - xDirecteur[i, 1]) / xDirecteur[i, 0]);
                                if (i == 0)
                                {
                                    if (y == xDirecteur[votrePolygonePointCollection.Count - 1, 2] || y == xDirecteur[i + 1, 2])
                                        tampon.Add(calcul);
                                    else
                                        tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                                }
                                else
                                    if (i == votrePolygonePointCollection.Count - 1)
                                    {
                                        if ((!pointSansDoublon.Contains(calcul) && !pointSansDoublon.Contains(calcul + 1) && !pointSansDoublon.Contains(calcul - 1)))
                                        {
                                            if (y == xDirecteur[i - 1, 2] || y == xDirecteur[0, 2])
                                                tampon.Add(calcul);
                                            else
                                                tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                                        }
                                    }
                                    else
                                        if ((!pointSansDoublon.Contains(calcul) && !pointSansDoublon.Contains(calcul + 1) && !pointSansDoublon.Contains(calcul - 1)))
                                        {
                                            if (y == xDirecteur[i - 1, 2] || y == xDirecteur[i + 1, 2])
                                                tampon.Add(calcul);
                                            else
                                                tempMoy += this.AjouterPoint(new PointInt(calcul, y));
                                        }
                                pointSansDoublon.Add(calcul);
                            }
                            else
                                if (y > xDirecteur[i, 2] && y < xDirecteur[i, 3]) // Vérifie si le point du segement traverse la ligne donc l'ajoute une fois à intersections
                                    tampon.Add((int)((y - xDirecteur[i, 1]) / xDirecteur[i, 0]));
                    }
                    // Sorted so that consecutive pairs bound the inside spans; tampon is then
                    // replaced rather than cleared, because this list object is now held by
                    // intersections.
                    tampon.Sort();
                    // Row y is stored at index y - yMin, and rows are inserted in increasing
                    // order, so this always appends.
                    intersections.Insert(y - yMin, tampon);
                    pointSansDoublon.Clear();
                    tampon = new List<int>();
                }


                //Boucle qui permet de colorier seulement l'intervalle impair donc l'intérieur du polygone parmis tous les intervalles possibles
                for (int i = 0; i < Math.Max(0, yMax - yMin + 1); i++)
                {
                    // A lone crossing gives just that pixel. An even count fills from each
                    // even-indexed column to the next, inclusive; for example [2, 5, 9, 12] fills
                    // columns 2 to 5 and 9 to 12. A row with an odd count above one adds nothing.
                    if (intersections[i].Count == 1)
                        tempMoy += this.AjouterPoint(new PointInt(intersections[i][0], i + yMin));
                    else
                        if (intersections[i].Count % 2 == 0)
                        {
                            for (int j2 = 0; j2 < intersections[i].Count; j2 += 2)
                                for (int k = intersections[i][j2]; k <= intersections[i][j2 + 1]; k++)
                                    tempMoy += this.AjouterPoint(new PointInt(k, i + yMin));
                        }
                }
            }


            #endregion

            #region ANCIEN ALGO POUR CENTRER

            else
            {
                //A partir d'ici le même algorithme ne marche plus car le centrage des polygones ne permet plus de le faire ainsi
                j = votrePolygonePointCollection.Count - 1;
                // parite flips for each edge crossing left of the pixel, giving the even-odd
                // inside test; a vertex or vertical edge exactly at the pixel forces it true.
                bool parite = false;
                for (int x = xMin; x <= xMax; x++)
                    for (int y = yMin; y <= yMax; y++)
                    {
                        for (int i = 0; i < votrePolygonePointCollection.Count; i++)
                        {
                            // A pixel lying on a vertex counts as inside at once.
                            if (x == votrePolygonePointCollection[i].X)
                            {
                                if (y == votrePolygonePointCollection[i].Y)
                                {
                                    parite = true;
                                    break;
                                }
                            }
                            // The test is half-open in Y, so a vertex shared by two edges on this
                            // row is counted by only one of them. If both ends have this X, the
                            // pixel lies on a vertical edge.
                            if ((votrePolygonePointCollection[i].Y < y && votrePolygonePointCollection[j].Y >= y)
                                || (votrePolygonePointCollection[j].Y < y && votrePolygonePointCollection[i].Y >= y))
                            {
                                if (votrePolygonePointCollection[i].X == x && votrePolygonePointCollection[j].X == x)
                                {
                                    parite = true;
                                    break;
                                }
                            }
                            if ((votrePolygonePointCollection[i].Y < y && votrePolygonePointCollection[j].Y >= y)
                                || (votrePolygonePointCollection[j].Y < y && votrePolygonePointCollection[i].Y >= y))
                            {
                                if (votrePolygonePointCollection[i].X <= x || votrePolygonePointCollection[j].X <= x)
                                {
                                    // Computes the X where the edge meets row y; a crossing left
                                    // of x flips parite. Example: edge (0, 0) to (4, 8) at y = 4
                                    // meets x = 0 + 4/8 × 4 = 2, so pixels with x greater than 2
                                    // flip.
                                    if (votrePolygonePointCollection[i].X + (y - votrePolygonePointCollection[i].Y) / (votrePolygonePointCollection[j].Y - votrePolygonePointCollection[i].Y) * (votrePolygonePointCollection[j].X - votrePolygonePointCollection[i].X) < x)
                                        parite = !parite;
                                }
                            }
                            j = i;

                        }
                        // A break always comes with parite true, and a full pass leaves j at Count
                        // - 1. Resetting both here restores the starting state for the next pixel.
                        if (parite)
                        {
                            tempMoy += this.AjouterPoint(new PointInt(x, y));
                            parite = false;
                            j = polygonePoints.Count - 1;
                        }

                    }
            }

            #endregion

            // Divides by the number of points actually kept in ListePoint.
            tempMoy /= ListePoint.Count;
        }
    }
}
