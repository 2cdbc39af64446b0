using System;

namespace WeldaTix.BDD
{
    /// <summary>
    /// Transmittance de l'atmosphère dans la bande de la caméra (ondes longues, 8-14 µm) sur le
    /// trajet entre l'objet et la caméra, en fonction de la distance, de l'humidité relative et de
    /// la température ambiante.
    /// Modèle à deux termes exponentiels utilisé en thermographie pour les caméras ondes longues :
    /// τ = X·exp(-√d·(α1 + β1·√H)) + (1 - X)·exp(-√d·(α2 + β2·√H)),
    /// d la distance en mètres et H la pression partielle de vapeur d'eau en mmHg,
    /// H = humidité relative × pression de vapeur saturante (formule de Magnus, Alduchov et
    /// Eskridge 1996). τ vaut exactement 1 à distance nulle et décroît avec la distance et la
    /// vapeur d'eau ; le résultat est borné à [TransmittanceMin, 1].
    /// </summary>
    public class Transmittance
    {
        #region Attributs

        // Coefficients du modèle à deux termes (bande 8-14 µm).
        private const double X = 1.9;
        private const double Alpha1 = 0.006569;
        private const double Alpha2 = 0.01262;
        private const double Beta1 = -0.002276;
        private const double Beta2 = -0.00667;

        /// <summary>
        /// Plus petite transmittance rendue : le modèle n'est plus valable au-delà de quelques
        /// centaines de mètres par air saturé et chaud, où il tomberait à 0 puis en négatif.
        /// </summary>
        public const float TransmittanceMin = 0.01f;

        private float distanceEffective;
        private float humidite;
        private float tempAmbiante;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="distanceEffective">Distance objet-caméra en mètres</param>
        /// <param name="humidite">Humidité relative en %</param>
        /// <param name="tempAmbiante">Température ambiante en °C</param>
        public Transmittance(float distanceEffective, float humidite, float tempAmbiante)
        {
            this.distanceEffective = distanceEffective;
            this.humidite = humidite;
            this.tempAmbiante = tempAmbiante;
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Pression partielle de vapeur d'eau en mmHg : humidité relative (bornée à 0-100 %) fois la
        /// pression de vapeur saturante de Magnus, 6,1094·exp(17,625·T / (T + 243,04)) hPa, soit
        /// 23,3 hPa = 17,5 mmHg à 20 °C.
        /// </summary>
        public static double PressionVapeurEau(float humidite, float tempAmbiante)
        {
            double hr = Math.Max(0.0, Math.Min(100.0, humidite)) / 100.0;
            double saturationHPa = 6.1094 * Math.Exp(17.625 * tempAmbiante / (tempAmbiante + 243.04));
            return hr * saturationHPa * 0.750062;
        }

        /// <summary>
        /// Transmittance atmosphérique, dans [TransmittanceMin, 1] ; 1 pour une distance nulle ou
        /// négative.
        /// </summary>
        public float ValeurTransmittance()
        {
            if (!(distanceEffective > 0))
                return 1f;

            double racineH = Math.Sqrt(PressionVapeurEau(humidite, tempAmbiante));
            double racineD = Math.Sqrt(distanceEffective);
            double tau = X * Math.Exp(-racineD * (Alpha1 + Beta1 * racineH))
                       + (1 - X) * Math.Exp(-racineD * (Alpha2 + Beta2 * racineH));

            if (double.IsNaN(tau))
                return 1f;
            return (float)Math.Max(TransmittanceMin, Math.Min(1.0, tau));
        }

        #endregion
    }
}
