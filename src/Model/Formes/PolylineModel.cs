/*
 * Rasterises a polyline into integer pixels. CalculPoints walks each pair of consecutive vertices
 * in PolylinePoints, hands it to CalculPointLigne, and inserts a (-1,-1) marker between segments.
 * CalculPointLigne steps along whichever axis changes faster, so each segment gets one pixel per
 * row or column, and passes the pixels to the inherited AjouterPoint in order from the segment's
 * first vertex to its second. The values returned by AjouterPoint are summed into tempMoy, which
 * CalculPoints then turns into an average.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class PolylineModel : FormeModel
    {
        /// <summary>
        /// Static, so one counter is shared by all polylines; nothing in this class changes it.
        /// </summary>
        private static int nbPolylignes = 0;
        private ObservableCollection<VernierModel> verniers = new ObservableCollection<VernierModel>();
        private ObservableCollection<Point> polylinePoints = new ObservableCollection<Point>();
        public ObservableCollection<Point> PolylinePoints { get => polylinePoints; }
        public ObservableCollection<VernierModel> Verniers { get => verniers; set => verniers = value; }
        public static int NbPolylignes { get => nbPolylignes; set => nbPolylignes = value; }

        public PolylineModel() : base()
        {
        }
        public override void CalculPoints()
        {
            ListePoint.Clear();
            // Only the first segment includes its starting vertex. Later segments begin one step
            // past it, because that vertex was already added as the previous segment's end point.
            bool premiereLigne = true;
            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            tempMoy = 0;
            int nbSeparateurs = 0;
            for (int i = 1; i < polylinePoints.Count; i++)
            {
                tempMoy+=CalculPointLigne(polylinePoints[i - 1], polylinePoints[i], premiereLigne);
                if (i != polylinePoints.Count-1)
                {
                    nbSeparateurs++;
                    // Separator between segments. Its return value is not added to tempMoy, and
                    // nbSeparateurs counts it so the average below can exclude it. No marker
                    // follows the last segment.
                    AjouterPoint(new Images.PointInt(-1, -1));
                }
                premiereLigne = false;
            }
            // The sum is divided by the ListePoint entries less the separators. For example, 11
            // entries of which one is a marker give a divisor of 10.
            tempMoy /= (ListePoint.Count- nbSeparateurs);
        }

        public float CalculPointLigne(Point p1, Point p2, bool premiereLigne)
        {
            Point first = new Point();
            Point last = new Point();
            int currY;
            bool firstPointEstP1;
            // Coordinates are truncated toward zero, so (3.9, 2.1) becomes (3, 2).
            int x1 = (int)(p1.X);
            int y1 = (int)(p1.Y);
            int x2 = (int)(p2.X);
            int y2 = (int)(p2.Y);
            float temp = 0;
            // A vertical segment has no finite slope, so it is handled first, stepping y in the
            // direction from p1 to p2.
            if (x1==x2)
            {
                if (y1 <= y2)
                {
                    for (int k = premiereLigne ? y1 : y1+1; k <= y2; k++)
                    {
                        temp+=AjouterPoint(new Images.PointInt(x1, k));
                    }
                }
                else
                {
                    for (int k = premiereLigne ? y1 : y1-1; k >= y2; k--)
                    {
                        temp+=AjouterPoint(new Images.PointInt(x1, k));
                    }
                }
               
                return temp;
            }
            // The endpoints are ordered left to right for the line equation. firstPointEstP1
            // remembers whether that order matches p1 to p2, so the loops below can still emit
            // pixels from p1 towards p2.
            if (x1 < x2)
            {
                first.X = x1;
                first.Y = y1;
                last.X = x2;
                last.Y = y2;
                firstPointEstP1 = true;
            }
            else
            {
                first.X = x2;
                first.Y = y2;
                last.X = x1;
                last.Y = y1;
                firstPointEstP1 = false;
            }
            // Point coordinates are doubles, so this is a real division. b is the y-intercept of y
            // = coefficientDirecteur * x + b.
            double coefficientDirecteur = (last.Y - first.Y) / (last.X - first.X);
            double b = first.Y - coefficientDirecteur * first.X;
            if (firstPointEstP1)
            {
                // Steep slopes step along y and solve x = (y - b) / slope, storing that x in
                // currY, so no row is skipped. For example, (0,0) to (2,6) gives slope 3 and x =
                // round(y/3): (0,0),(0,1),(1,2),(1,3),(1,4),(2,5),(2,6).
                if (coefficientDirecteur > 1)
                {
                    for (int i = premiereLigne ? y1 : y1+1; i <= y2; i++)
                    {
                        currY = (int)Math.Round((i - b) / coefficientDirecteur);
                        temp += AjouterPoint(new Images.PointInt(currY, i));
                    }
                }
                else if (coefficientDirecteur < -1)
                {
                    // With x1 < x2, a slope below -1 means y falls, so y counts down from y1 to
                    // y2.
                    for (int i = premiereLigne ? y1 : y1-1; i >= y2; i--)
                    {
                        currY = (int)Math.Round((i - b) / coefficientDirecteur);
                        temp+=AjouterPoint(new Images.PointInt(currY, i));
                    }
                }
                else
                {
                    // Slopes from -1 to 1 inclusive step along x, one pixel per column, rounding
                    // the computed y.
                    for (int i = premiereLigne ? x1 : x1+1; i <= x2; i++)
                    {
                        currY = (int)Math.Round(coefficientDirecteur * i + b);
                        temp += AjouterPoint(new Images.PointInt(i, currY));
                    }
                }
            }
            else
            {
                // Here p1 is the right-hand endpoint, so each loop runs opposite to the matching
                // branch above to keep the p1-to-p2 order. For example, a slope above 1 with p1 on
                // the right means y1 > y2, so y counts down.
                if (coefficientDirecteur > 1)
                {
                    for (int i = premiereLigne ? y1 : y1-1; i >= y2; i--)
                    {
                        currY = (int)Math.Round((i - b) / coefficientDirecteur);
                        temp+=AjouterPoint(new Images.PointInt(currY, i));
                    }
                }
                else if (coefficientDirecteur < -1)
                {
                    for (int i = premiereLigne ? y1 : y1+1; i <= y2; i++)
                    {
                        currY = (int)Math.Round((i - b) / coefficientDirecteur);
                        temp+=AjouterPoint(new Images.PointInt(currY, i));
                    }
                }
                else
                {
                    for (int i = premiereLigne ? x1 : x1-1; i >= x2; i--)
                    {
                        currY = (int)Math.Round(coefficientDirecteur * i + b);
                        temp+=AjouterPoint(new Images.PointInt(i, currY));
                    }
                }
            }
            // Sum of the AjouterPoint values for this segment, which CalculPoints adds to tempMoy.
            return temp;
        }
    }
}
