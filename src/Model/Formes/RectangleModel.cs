/*
 * Fills the rectangle's area with integer pixels, column by column, passing each to the inherited
 * AjouterPoint and averaging the returned values into tempMoy.
 */
using System;
using System.Windows;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class RectangleModel : FormeModel
    {
        private double rectangleWidth;
        private double rectangleHeight;
        private Point rectanglePointTopLeft;
        public double RectangleWidth { get => rectangleWidth; set => rectangleWidth = value; }
        public double RectangleHeight { get => rectangleHeight; set => rectangleHeight = value; }
        public Point RectanglePointTopLeft { get => rectanglePointTopLeft; set => rectanglePointTopLeft = value; }

        public RectangleModel() : base()
        {
        }

        public override void CalculPoints()
        {
            ListePoint.Clear();
            int height = (int)rectangleHeight;
            int width = (int)rectangleWidth;
            int x, y;
            x = (int)rectanglePointTopLeft.X;
            y = (int)rectanglePointTopLeft.Y;
            // Negative start coordinates are clamped to 0. The loop bounds below still use the
            // unclamped corner plus the size, so the part left of or above zero is cut off rather
            // than shifted: X = -3 with width 10 covers columns 0 to 6.
            if (x < 0)
            {
                x = 0;
            }

            if (y < 0)
            {
                y = 0;
            }

            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            tempMoy = 0;

            for (int i = x; i < rectanglePointTopLeft.X + width; i++)
            {
                for (int j = y; j < rectanglePointTopLeft.Y + height; j++)
                {
                    tempMoy+=AjouterPoint(new Images.PointInt(i, j));
                }
            }
            tempMoy /= ListePoint.Count;
        }
    }
}
