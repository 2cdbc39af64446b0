/*
 * Computes simple statistics over byte matrices and writes a double matrix to a CSV file. The
 * three static methods share no state and can be called in any order. NormeMatricielle takes its
 * mean from the caller, which can be the Moyenne that CalculerStatsMatrice returns for the same
 * matrix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;  

namespace WeldaTix.Fusion 
{
    class CalculsMatriciels
    {
        #region CALCULS SUR MATRICES
        /// <summary>
        /// Calcule la norme d'une matrice carrée 
        /// </summary>
        public static double NormeMatricielle(ref byte[,] matrice, double moyenne){
            // Square root of the sum of squared deviations from moyenne over every cell; e.g.
            // cells 1, 3, 1, 3 with moyenne 2 give sqrt(1 + 1 + 1 + 1) = 2.
            double resultat = 0;
            for (int i=0; i < matrice.GetLength(0); i++){
                for (int j=0; j < matrice.GetLength(1); j++){
                    resultat += (matrice[i,j] - moyenne)*(matrice[i,j] - moyenne);
                }
            }
            return Math.Sqrt(resultat);
        }

        /// <summary>
        /// Retourne les statistiques d'une matrice structurelles (Moyenne,Minimal,Maximal,75ème Percentile)
        /// </summary>
        public static StatsMatrice<double> CalculerStatsMatrice(ref byte[,] matrice)
        {
            double maximal = double.MinValue;
            double minimal = double.MaxValue;
            double moyenne = 0;
            List<double> valeurs = new List<double>();
            for (int i = 0; i < matrice.GetLength(0); i++)
            {
                for (int j = 0; j < matrice.GetLength(1); j++)
                {
                    moyenne += matrice[i, j];
                    if (minimal > matrice[i, j])
                    {
                        minimal = matrice[i, j];
                    }
                    if (maximal < matrice[i, j])
                    {
                        maximal = matrice[i, j];
                    }
                    valeurs.Add(matrice[i, j]);
                }
            }
            // Divides by the total cell count; an empty matrix gives NaN here and then throws at
            // the percentile lookup below, since valeurs is empty.
            moyenne /= matrice.Length;
            valeurs.Sort();

            // Valeur75 is the sorted value at index floor(Count * 0.75), e.g. 4 cells give index
            // 3, the largest value; Count * 0.75 is below Count, so the index stays in range for
            // any non-empty matrix.
            return new StatsMatrice<double>() { 
                Moyenne = moyenne, 
                Maximal = maximal, 
                Minimal = minimal, 
                Valeur75 = valeurs[(int)(valeurs.Count * 0.75)] };
        }

        /// <summary>
        /// Exporter le contenu d'une matrice dans un .csv
        /// </summary>
        public static void ExporterMatriceCSV(ref double[,] matrice)
        {
            // The relative path resolves against the process working directory, and the
            // StreamWriter overwrites any existing file. Each matrix row becomes one line with a
            // ';' after every value, including the last, and values are formatted with the current
            // culture.
            String file = @"matrice_save.csv";
            String lineToWrite;
            using (StreamWriter writer = new StreamWriter(file))
            {
                for (int i = 0; i < matrice.GetLength(0); i++)
                {
                    lineToWrite = "";
                    for (int j = 0; j < matrice.GetLength(1); j++)
                    {
                        lineToWrite += matrice[i, j] + ";";
                    }
                    writer.WriteLine(lineToWrite);
                }
            }
        }
        #endregion
    }
}
