/*
 * Fills the inherited point list with each integer pixel inside an axis-aligned ellipse given by
 * its top-left corner, width and height. It also derives the minimum, maximum and mean temperature
 * of those pixels. CalculPoints resets the inherited statistics, scans the bounding box, and tests
 * each pixel against the ellipse equation. Matching pixels go to AjouterPoint, which reads the
 * temperature grid, updates the minimum and maximum, and returns the pixel's temperature for the
 * sum.
 */
using System;
using System.Windows;
using WeldaTix.Model.Images;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class EllipseModel : FormeModel
    {
        #region ATTRIBUTS

        /// <summary>
        /// Static counter shared by all instances; here it is only read and written through
        /// NbEllipses.
        /// </summary>
        static int nbEllipses;

        private double ellipseWidth;
        private double ellipseHeight;
        private Point ellipsePointTopLeft;

        #endregion

        #region ACCESSEURS

        public double EllipseWidth
        {
            get { return ellipseWidth; }
            set { ellipseWidth = value; }
        }
        public double EllipseHeight
        {
            get { return ellipseHeight; }
            set { ellipseHeight = value; }
        }
        public Point EllipsePointTopLeft
        {
            get { return ellipsePointTopLeft; }
            set { ellipsePointTopLeft = value; }
        }

        public static int NbEllipses
        {
            get { return nbEllipses; }
            set { nbEllipses = value; }
        }
        #endregion

        public EllipseModel()
        {

        }

        /// <summary>
        /// Equation de l'ellipse : Soit Y le centre de l'ellipse,Z = (x,y)
        /// (x − Yhorizontal)²/(a)² + (y − Yvertical)²/(b)² = 1
        /// [a définit par ellipseWidth/2 ; b définit par ellipseHieght/2]
        /// </summary>
        public override void CalculPoints()
        {
            ListePoint.Clear();
            double xMinEllipse = ellipsePointTopLeft.X;
            double yMinEllipse = ellipsePointTopLeft.Y;
            double height = ellipseHeight;
            double width = ellipseWidth;

            // calcul des coordonnées du centre de l'ellipse
            double cx = xMinEllipse + (width / 2);
            // Example: top-left (10, 20), width 8 and height 4 give a centre of (14, 22), a² = 16
            // and b² = 4.
            double cy = yMinEllipse + (height / 2);

            // a² et b² de l'ellipse
            double ax = (width / 2) * (width / 2);
            double by = (height / 2) * (height / 2);

            //calcule des points
            int xMini = (int)xMinEllipse;
            int yMini = (int)yMinEllipse;
            // A negative origin is clamped to 0 for the scan start, but the scan still covers
            // width columns and height rows from there, so the box shifts rather than shrinks.
            if (xMinEllipse < 0)
                xMini = 0;
            if (yMinEllipse < 0)
                yMini = 0;

            // The minimum starts at float.MaxValue and the maximum at MinValue, so the first added
            // point sets both.
            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            tempMoy = 0.0f;

            // algo origine du centrage : http://math.univ-lyon1.fr/irem/IMG/pdf/Correction_4015.pdf
            for (int x = xMini; x < xMini + width; x++)
            {
                for (int y = yMini; y < yMini + height; y++)
                {
                    // With the example above, pixel (14, 22) gives 0 and is kept, (10, 22) gives
                    // 16/16 = 1 and is kept on the border, and (10, 20) gives 1 + 1 = 2 and is
                    // skipped.
                    if (((x - cx) * (x - cx) / ax) + ((y - cy) * (y - cy) / by) <= 1)
                    {
                        // AjouterPoint adds nothing and returns 0 for a pixel outside the
                        // temperature grid, so that pixel counts neither in the sum nor in
                        // ListePoint.
                        tempMoy += AjouterPoint(new PointInt(x, y));
                    }
                }
            }
            // The sum is divided by the number of points actually kept, not by the number of
            // pixels tested.
            tempMoy /= ListePoint.Count;
        }
    }
}
