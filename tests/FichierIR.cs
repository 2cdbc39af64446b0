/*
 * Builds synthetic imGC, daTA and inFO chunk payloads, writing little-endian unsigned fields at
 * fixed offsets. DaTA ends by storing a checksum over every byte after the first four, so any
 * field must be written before that step.
 */
using System;
using System.Text;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Construit les charges utiles des chunks d'un fichier IR (imGC, daTA, inFO) selon la
    /// disposition que lisent les classes de chunk : entiers non signés petit-boutistes.
    /// </summary>
    static class FichierIR
    {
        public const int Largeur = 4, Hauteur = 2, Gain = 100, Decalage = 5000;

        /// <summary>
        /// Writes the low taille bytes of valeur, least significant first; for example, 7000 over 2
        /// bytes gives 0x58 then 0x1B.
        /// </summary>
        static void Ecrire(byte[] tab, int offset, long valeur, int taille)
        {
            for (int i = 0; i < taille; i++)
                tab[offset + i] = (byte)(valeur >> (8 * i));
        }

        /// <summary>
        /// Maps a temperature to a raw count with the gain and offset that ImGC writes in its
        /// header: Brut(27) = 5000 + 100*27 = 7700.
        /// </summary>
        public static ushort Brut(double temperature)
        {
            return (ushort)(Decalage + Gain * temperature);
        }

        /// <summary>Pixels de 20 à 27 °C, ligne par ligne.</summary>
        public static byte[] ImGC()
        {
            byte[] tab = new byte[10 + Largeur * Hauteur * 2];
            Ecrire(tab, 0, Largeur, 2); Ecrire(tab, 2, Hauteur, 2); Ecrire(tab, 4, 2, 2);
            Ecrire(tab, 6, Gain, 2); Ecrire(tab, 8, Decalage, 2);
            for (int i = 0; i < Largeur * Hauteur; i++)
                Ecrire(tab, 10 + 2 * i, Brut(20 + i), 2);
            return tab;
        }

        /// <summary>
        /// daTA : ambiante 20 °C, distance 0, humidité 50 %, émissivité 1 (type et utilisateur 1
        /// modifiables), palette RAINBOW, deux appareils Bluetooth connectés dont un supprimé.
        /// </summary>
        public static byte[] DaTA(char typeEmissivite = '0', ushort emissiviteUtilisateur1 = 50, bool bluetooth = true)
        {
            byte[] d = new byte[1748];
            Ecrire(d, 16, 1356998400, 4);
            Ecrire(d, 56, Brut(20), 2);
            Ecrire(d, 108, 0xFFFF, 2);
            Ecrire(d, 132, Brut(20), 2);
            Ecrire(d, 136, 100, 2);
            Ecrire(d, 138, emissiviteUtilisateur1, 2);
            // The type byte at 144 chooses between the value at 136 and user value 1 at 138; the
            // tests expect '1' with 80 to give 0.8.
            d[144] = (byte)typeEmissivite; d[145] = 50;
            Ecrire(d, 1176, 1, 4);
            Ecrire(d, 1208, 100, 2);
            Ecrire(d, 1228, bluetooth ? 1 : 0, 2);
            // Records sit 148 bytes apart; only this first one has both a usage of 1 and a
            // connection of 1.
            Appareil(d, 1288, 1, "00:11:22:33:44:55", "F607", 1, 5, 21.5f, 3);
            Appareil(d, 1288 + 148, 0, "AA", "efface", 1, 9, 3.2f, 2);
            Appareil(d, 1288 + 296, 1, "BB", "MTX329", 0, 9, 3.2f, 2);
            // Sums every byte after the checksum field; the complement is stored, and Ecrire keeps
            // only its low four bytes.
            long somme = 0;
            for (int i = 4; i < d.Length; i++) somme += d[i];
            Ecrire(d, 0, ~somme, 4);
            return d;
        }

        /// <summary>
        /// One device record with a single measure: usage at 0, address at 8, name at 26,
        /// connection flag at 56, then code, float value, a count of 1, use and two ASCII labels.
        /// </summary>
        static void Appareil(byte[] d, int o, int usage, string adresse, string nom, byte connexion, int mesure, float valeur, int usageMesure)
        {
            Ecrire(d, o, usage, 4);
            Encoding.ASCII.GetBytes(adresse).CopyTo(d, o + 8);
            Encoding.ASCII.GetBytes(nom).CopyTo(d, o + 26);
            d[o + 56] = connexion;
            Ecrire(d, o + 60, mesure, 4);
            BitConverter.GetBytes(valeur).CopyTo(d, o + 64);
            Ecrire(d, o + 68, 1, 4);
            Ecrire(d, o + 72, usageMesure, 4);
            Encoding.ASCII.GetBytes("Temp").CopyTo(d, o + 76);
            Encoding.ASCII.GetBytes("C").CopyTo(d, o + 82);
        }

        public static byte[] InFO()
        {
            return Encoding.ASCII.GetBytes("IDENT_CAM0/1.00\0SENSSN_12345\0BLOAD_v1\0");
        }
    }
}
