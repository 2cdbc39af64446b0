using System;
using System.Windows;

namespace WeldaTix.Model
{
    static class Mesures
    {
        /// <summary>
        /// Méthode qui calcule la norme entre deux points.
        /// </summary>
        /// <param name="p1">Premier point</param>
        /// <param name="p2">Deuxieme point</param>
        /// <returns>Norme géométrique entre les deux points passés en paramètre</returns>
        public static double NormeLigne(Point p1, Point p2)
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }


        /// <summary>
        /// Calcul le point sur la ligne passé en paramètre en fonction du pourcentage passé en paramètre.
        /// </summary>
        /// <param name="p1">Premier point formant la ligne</param>
        /// <param name="p2">Deuxième point formant la ligne</param>
        /// <param name="pourcentage">Pourcentage de section de la ligne</param>
        /// <returns>Le point du vernier en fonction du pourcentage passé en paramètre</returns>
        public static Point GetVernierPoint(Point p1, Point p2, double pourcentage)
        {
            double newX = (pourcentage * (p2.X - p1.X)) + p1.X;
            double newY = (pourcentage * (p2.Y - p1.Y)) + p1.Y;
            return new Point(newX, newY);
        }

        /// <summary>
        /// Retourne le pourcentage de la ligne par rapport au point le plus proche passé en paramètre.
        /// </summary>
        /// <param name="p1">Premier point formant la ligne</param>
        /// <param name="p2">Deuxième point formant la ligne</param>
        /// <param name="pVernier">Point sur la ligne </param>
        /// <returns>Le pourcentage de la ligne par rapport au point le plus proche</returns>
        public static double GetPourcentageVernierByPoint(Point p1, Point p2, Point pVernier)
        {
            return NormeLigne(p1, pVernier) / NormeLigne(p1, p2);
        }

        /// <summary>
        /// Methode qui permet de corriger le vernier pour ne pas bouger celui si la souris n'est
        /// pas placé exactement sur la ligne
        /// </summary>
        /// <param name="p1">Première bordure de la ligne</param>
        /// <param name="p2">Deuxieme bordure de la ligne</param>
        /// <param name="pVernier">Le point passé en paramètre</param>
        /// <returns>Le point corrigé</returns>
        public static Point CorrectionVernier(Point p1, Point p2, Point pVernier)
        {
            if ((int)p1.X == (int)p2.X)
                return new Point((p1.X + p2.X) / 2, pVernier.Y);
            double coefDir = (p1.Y - p2.Y) / (p1.X - p2.X);
            double coefExt = p1.Y - (coefDir * p1.X);
            if (coefDir > 1 || coefDir < -1)
                return new Point((pVernier.Y - coefExt) / coefDir, pVernier.Y);
            return new Point(pVernier.X, (coefDir * pVernier.X) + coefExt);
        }
    }
}
