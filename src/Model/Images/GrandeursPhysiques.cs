using WeldaTix.BDD;
using WeldaTix.Model.Images.Chunk;
using System;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Gère les valeurs de l'émissivité, des températures, de l'humidité, de la distance
    /// </summary>
    [Serializable]
    class GrandeursPhysiques
    {
        /// <summary>
        /// Unlike the other setters, changing emissivity does not recompute transmittance, since
        /// the transmittance depends only on distance, humidity and ambient temperature.
        /// </summary>
        private float emissivite;
        public float Emissivite{
            get { return emissivite; }
            set { emissivite = value; }
        }

        private float humidite;

        /// <summary>
        /// Humidité relative en %
        /// </summary>
        public float Humidite{
            get { return humidite; }
            set { 
                    humidite = value;
                    // Every setter of an input to transmittance recomputes it immediately, so the
                    // stored transmittance stays in step with these three values.
                    CalculTransmittance();
            }
        }

        private float tempAmbiante;
        public float TempAmbiante{
            get { return tempAmbiante; }
            set {
                tempAmbiante = value;
                CalculTransmittance();
            }
        }

        private float distanceEffective;
        public float DistanceEffective{
            get { return distanceEffective; }
            set {
                distanceEffective = value;
                CalculTransmittance();
            }
        }

        private float transmittance;
        public float Transmittance{
            get { return transmittance; }
            set { transmittance = value; }
        }

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public GrandeursPhysiques()
        {            
        }

        /// <summary>
        /// Constructeur à partir d'un chunkData
        /// </summary>
        /// <param name="chunkData"></param>
        /// <returns></returns>
        public GrandeursPhysiques(ChunkData chunkData)
        {
            // The emissivity type selects which stored emissivity applies; '4' and any other value
            // fall back to the main emissivity.
            switch (chunkData.EnvEmissivityType)
            {
                case '1':
                    this.emissivite = chunkData.EnvEmissivityUser1;
                    break;
                case '2':
                    this.emissivite = chunkData.EnvEmissivityUser2;
                    break;
                case '3':
                    this.emissivite = chunkData.EnvEmissivityUser3;
                    break;
                case '4':
                    this.emissivite = chunkData.EnvEmissivity;
                    break;
                default:
                    this.emissivite = chunkData.EnvEmissivity;
                    break;
            }
            // A stored emissivity of exactly 0.01 is treated as 1.0.
            this.emissivite = (this.emissivite == 0.01f) ? 1.0f : this.emissivite;
            this.humidite = chunkData.EnvHumidity;
            this.tempAmbiante = chunkData.EnvReflectedAmbientTemp;
            this.distanceEffective = chunkData.EnvDistance;
            // Fields are set directly above, so transmittance is computed once here after all
            // inputs are in place.
            this.CalculTransmittance();
        }

        /// <summary>
        /// Constructeurs avec juste la transmittance
        /// </summary>
        /// <param name="emissivite"></param>
        /// <param name="newTempAmbiante"></param>
        /// <param name="transmittance"></param>
        public GrandeursPhysiques(float emissivite, float newTempAmbiante, float transmittance)
        {
            this.emissivite = emissivite;
            this.humidite = 0f;
            this.tempAmbiante = newTempAmbiante;
            this.distanceEffective = 0f;            
            // Transmittance is taken as given and not recomputed, so it need not match the zero
            // humidity and distance stored here.
            this.transmittance = transmittance;
        }

        /// <summary>
        /// Constructeur complet
        /// </summary>
        /// <param name="newEmissivite"></param>
        /// <param name="newHumidite"></param>
        /// <param name="newTempAmbiante"></param>
        /// <param name="newDistanceEffective"></param>
        public GrandeursPhysiques(float newEmissivite, float newHumidite, float newTempAmbiante, float newDistanceEffective)
            {
                this.emissivite = newEmissivite;
                this.humidite = newHumidite;
                this.tempAmbiante = newTempAmbiante;
                this.distanceEffective = newDistanceEffective;                
                this.CalculTransmittance();
            }

        /// <summary>
        /// Fonction qui calcul la transmittance en fonction de la distance, de l'humidité et de la température ambiante
        /// </summary>
        public void CalculTransmittance()
        {
            Transmittance trans = new Transmittance(this.distanceEffective, this.humidite, this.tempAmbiante);
            this.transmittance = trans.ValeurTransmittance();
        }

        /// <summary>
        /// Constructeur de recopie
        /// </summary>
        /// <param name="grandeursPhysiques"></param>
        /// <returns></returns>
        public GrandeursPhysiques(GrandeursPhysiques grandeursPhysiques)
        {
            // Copies the fields without recomputing, so the copy keeps the source's transmittance
            // as is.
            this.emissivite = grandeursPhysiques.emissivite;
            this.humidite = grandeursPhysiques.humidite;
            this.tempAmbiante = grandeursPhysiques.tempAmbiante;
            this.distanceEffective = grandeursPhysiques.distanceEffective;
            this.transmittance = grandeursPhysiques.transmittance;
        }

        /// <summary>
        /// Recrée la méthode de HashCode
        /// </summary>
        /// <returns>return</returns>   
        public override int GetHashCode()
        {
            // Transmittance is left out of the hash, yet Equals compares it; equal objects still
            // hash alike because hashing uses a subset of the compared fields.
            return this.emissivite.GetHashCode() ^ this.humidite.GetHashCode() ^
                this.tempAmbiante.GetHashCode() ^ this.distanceEffective.GetHashCode();
        }

        /// <summary>
        /// Recrée la méthode Equals
        /// </summary>
        /// <returns>return</returns>
        public override bool Equals(object obj)
        {
            GrandeursPhysiques variables = obj as GrandeursPhysiques;
            return variables != null
                && variables.emissivite == emissivite 
                && variables.humidite == humidite 
                && variables.tempAmbiante == tempAmbiante 
                && variables.distanceEffective == distanceEffective
                && variables.transmittance == transmittance;
        }

        /// <summary>
        /// Fonction qui change la valeur de la température à partir d'un changement d'émissivité en valeur.
        /// </summary>
        /// <param name="emissiviteScene"></param>
        /// <param name="tempScene"></param>
        /// <param name="emissiviteSceneNew"></param>
        /// <param name="tempAmbiante"></param>
        /// <param name="minTemp"></param>
        /// <param name="maxTemp"></param>
        /// <returns></returns>
        [Obsolete]
        public static float ChangementEmissivite(float emissiviteScene, float tempScene, float emissiviteSceneNew, float tempAmbiante, float minTemp, float maxTemp)
        {
            float temp;
            // Radiance balance in kelvin with T^4: the old emissive part plus the ambient share
            // gained or lost, divided by the new emissivity. A new emissivity of zero divides by
            // zero.
            temp = (float)Math.Pow(((emissiviteScene * Math.Pow((tempScene + 273.15), 4)) + (Math.Pow((tempAmbiante + 273.15), 4) * (emissiviteSceneNew - emissiviteScene))) / emissiviteSceneNew, 0.25);
            return VerificationValeur(minTemp, maxTemp, temp - 273.15f);
        }

        /// <summary>
        /// Fonction qui change la valeur de la température à partir d'un changement d'humidité et de distance effective en valeur.
        /// </summary>
        /// <param name="tempScene"></param>
        /// <param name="tempAmbiante"></param>
        /// <param name="humidite"></param>
        /// <param name="distance"></param>
        /// <param name="humiditeNew"></param>
        /// <param name="distanceNew"></param>
        /// <param name="minTemp"></param>
        /// <param name="maxTemp"></param>
        /// <returns></returns>
        [Obsolete]
        public static float ChangementDistanceHumidite(float tempScene, float tempAmbiante, float humidite, float distance, float humiditeNew, float distanceNew, float minTemp, float maxTemp)
        {
            float temp;
            Transmittance trans = new Transmittance(distance, humidite, tempAmbiante);
            Transmittance transNew = new Transmittance(distanceNew, humiditeNew, tempAmbiante);
            // Same balance as the emissivity change, with transmittance in place of emissivity.
            temp = (float)Math.Pow(((trans.ValeurTransmittance() * Math.Pow((tempScene + 273.15), 4)) + (Math.Pow((tempAmbiante + 273.15), 4)) * (transNew.ValeurTransmittance() - trans.ValeurTransmittance())) / transNew.ValeurTransmittance(), 0.25);
            return VerificationValeur(minTemp, maxTemp, temp - 273.15f);
        }

        /// <summary>
        /// Fonction qui change la valeur de la température à partir d'un changement de température ambiante.
        /// </summary>
        /// <param name="tempScene"></param>
        /// <param name="tempAmbiante"></param>
        /// <param name="humidite"></param>
        /// <param name="distance"></param>
        /// <param name="tempAmbianteNew"></param>
        /// <param name="minTemp"></param>
        /// <param name="maxTemp"></param>
        /// <returns></returns>
        [Obsolete]
        public static float ChangementTemperatureAmbiante(float tempScene, float tempAmbiante, float humidite, float distance, float tempAmbianteNew, float minTemp, float maxTemp)
        {
            float temp;
            Transmittance trans = new Transmittance(distance, humidite, tempAmbiante);
            Transmittance transNew = new Transmittance(distance, humidite, tempAmbianteNew);
            // The ambient contribution is removed from the old signal, rescaled by the
            // transmittance ratio, and the new ambient is added back.
            temp = (float)Math.Pow(((trans.ValeurTransmittance() * (Math.Pow((tempScene + 273.15), 4) - Math.Pow((tempAmbiante + 273.15), 4))) / transNew.ValeurTransmittance()) + Math.Pow((tempAmbianteNew + 273.15), 4), 0.25);
            return VerificationValeur(minTemp, maxTemp, temp - 273.15f);
        }

      /// <summary>
      /// Fonction qui change la valeur de la température à partir d'un changement de grandeurs physiques.
      /// </summary>
      /// <param name="tempScene"></param>
      /// <param name="GrandeursInitiales"></param>
      /// <param name="GrandeursNouvelles"></param>
      /// <param name="minTemp"></param>
      /// <param name="maxTemp"></param>
      /// <returns></returns>
        public static float ChangementGrandeurPhysique(float tempScene, GrandeursPhysiques GrandeursInitiales, GrandeursPhysiques GrandeursNouvelles, float minTemp, float maxTemp)
        {
            float temp;
            float emissivite = GrandeursInitiales.Emissivite;
            float tempAmbiante = GrandeursInitiales.TempAmbiante;
            float transmittance = GrandeursInitiales.Transmittance;

            float emissiviteNew = GrandeursNouvelles.Emissivite;
            float tempAmbianteNew = GrandeursNouvelles.TempAmbiante;
            float transmittanceNew = GrandeursNouvelles.Transmittance;

            // Combined T^4 model: the measured signal is e*t*T^4 of the object plus (1 - e*t)
            // times the ambient, solved for T under the new parameters. A negative base to the
            // 0.25 power gives NaN, which the clamp turns into the minimum.
            temp = (float)Math.Pow((emissivite * transmittance * Math.Pow((tempScene + 273.15), 4) +
                   (1 - emissivite * transmittance) * Math.Pow((tempAmbiante + 273.15), 4) - (1 - emissiviteNew * transmittanceNew) * Math.Pow((tempAmbianteNew + 273.15), 4)) /
                   (emissiviteNew * transmittanceNew), 0.25);
            
            return VerificationValeur(minTemp, maxTemp, temp - 273.15f);
        }

        /// <summary>
        /// Same balance as the method above, but on flux from FluxCalculate instead of T^4, and in
        /// Celsius without the kelvin offset.
        /// </summary>
        public static float ChangementGrandeurPhysiqueNew(float tempScene, GrandeursPhysiques GrandeursInitiales, GrandeursPhysiques GrandeursNouvelles, float minTemp, float maxTemp)
        {
            double emissivite = GrandeursInitiales.Emissivite;
            double tempAmbiante = GrandeursInitiales.TempAmbiante;
            double transmittance = GrandeursInitiales.Transmittance;

            double emissiviteNew = GrandeursNouvelles.Emissivite;
            double tempAmbianteNew = GrandeursNouvelles.TempAmbiante;
            double transmittanceNew = GrandeursNouvelles.Transmittance;

            // Initialisation du calcul Plank Integral.
            FluxCalculate.TempMax = maxTemp;
            // These static bounds are shared by every caller, so they must be set before each
            // conversion; concurrent calls with different ranges would interfere.
            FluxCalculate.TempMin = minTemp;

            // Calcul du nouveau flux
            double flux = (emissivite * transmittance * FluxCalculate.TemperatureToFlux(tempScene) +
                    (1 - emissivite * transmittance) * FluxCalculate.TemperatureToFlux(tempAmbiante) - (1 - emissiviteNew * transmittanceNew) * FluxCalculate.TemperatureToFlux(tempAmbianteNew)) / 
                    (emissiviteNew * transmittanceNew);

            // Conversion du nouveau flux en température et conversion en float pour les matrices.
            float temp = (float)FluxCalculate.FluxToTemperature(flux);
            
            return VerificationValeur(minTemp, maxTemp, temp);
        }

        /// <summary>
        /// Vérification des valeurs pour les faire rentrer dans les bounds de l'étalonnage si besoin
        /// </summary>
        /// <param name="minTemp"></param>
        /// <param name="maxTemp"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        private static float VerificationValeur(float minTemp, float maxTemp, float x)
        {
            // NaN is checked first because comparisons with NaN are always false and would let it
            // pass the clamp.
            if (float.IsNaN(x))
            {
                x = minTemp;
            }
            // Keeps results inside the calibration range, e.g. 512 with a maximum of 500 becomes
            // 500.
            if (x > maxTemp)
            {
                x = maxTemp;
            }
            else if (x < minTemp)
            {
                x = minTemp;
            }
            return x;
        }

        /// <summary>
        /// Fonction qui récupère la nouvelle matrice de températures après les changement de grandeurs physiques
        /// </summary>
        /// <param name="grandeursPhysiquesInitiales"></param>
        /// <param name="grandeursPhysiquesActuelles"></param>
        /// <param name="temperaturesInitiales"></param>
        /// <param name="temperaturesActuelles"></param>
        /// <param name="minTemp"></param>
        /// <param name="maxTemp"></param>
        public static void CalculerTableauTemperature(GrandeursPhysiques grandeursPhysiquesInitiales, GrandeursPhysiques grandeursPhysiquesActuelles, float[,] temperaturesInitiales, float[,] temperaturesActuelles, float minTemp, float maxTemp)
        {
            // The loop bounds come from the output array, so the input array must be at least as
            // large in both dimensions.
            for (int i = 0; i < temperaturesActuelles.GetLength(0); i++)
            {
                for (int j = 0; j < temperaturesActuelles.GetLength(1); j++)
                {
                    // The two GrandeursPhysiques objects are the same for every pixel; only the
                    // temperature changes.
                    temperaturesActuelles[i, j] = ChangementGrandeurPhysiqueNew(temperaturesInitiales[i, j], grandeursPhysiquesInitiales, grandeursPhysiquesActuelles, minTemp, maxTemp);                    
                }
            }
        }
    }
}
