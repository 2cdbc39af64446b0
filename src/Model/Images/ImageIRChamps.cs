using System;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Lecture des champs binaires du fichier IR, sans WPF : les chunks s'en servent.
    /// </summary>
    partial class ImageIR
    {
        /// <summary>
        /// Converti un tableau de byte en valeur, encoder indique le type de gestion pour le tableau
        /// </summary>
        /// <param name="tab">tableau source</param>
        /// <param name="offset">zone de lecture en partant de la deuxieme position</param>
        /// <param name="taille">taille d'octet a lire</param>
        /// <param name="encodage">truc pour littleEndian</param>
        /// <returns>byte convertit en nombre</returns>  
        public static double ValeurChamp(byte[] tab, int offset, int taille, bool encodage)
        {
            double resultat = 0;
            if (encodage)
            {
                for (int i = 0; i < taille; i++)
                {
                    resultat += tab[offset + i] * Math.Pow(256, i);
                }
            }
            else
            {
                int pow = taille - 1;
                for (int i = 0; i < taille; i++)
                {
                    resultat += tab[offset + i] * Math.Pow(256, pow);
                    pow--;
                }
            }
            return resultat;
        }
    }
}
