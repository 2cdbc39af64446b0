/*
 * Models a single-pixel shape. CalculPoints replaces the point list with the pixel at the
 * truncated coordinates of Point, and that pixel's temperature becomes the mean.
 */
using System;
using System.Windows;
using WeldaTix.Model.Images;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class PointModel : FormeModel
    {
        #region ATTRIBUTS

        static int nbPoints;

        private Point point;

        #endregion

        #region ACCESSEURS

        public Point Point
        {
            get { return this.point; }
            set { this.point = value; }
        }

        public static int NbPoints
        {
            get { return nbPoints; }
            set { nbPoints = value; }
        }
        #endregion

        public PointModel()
        {

        }

        public override void CalculPoints()
        {
            ListePoint.Clear();
            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            // If the pixel lies off the temperature grid, AjouterPoint adds nothing and returns 0,
            // so the mean is 0 while the minimum and maximum keep their reset values.
            tempMoy = AjouterPoint(new PointInt((int)point.X, (int)point.Y));
        }
    }
}
