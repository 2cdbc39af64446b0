using System;
using MathNet.Numerics;
using MathNet.Numerics.RootFinding;

namespace WeldaTix.Model.Images
{
    /// <summary>
    /// Converts a scene temperature in degrees Celsius to the flux radiated between LambdaMin and
    /// LambdaMax, and back.
    /// </summary>
    class FluxCalculate
    {
        public static double LambdaMin = 8e-6;
        public static double LambdaMax = 12.25e-6;
        private static double tempMin = -40; // température min du module thermique
        private static double tempMax = 287; // température max du module thermique
        /// <summary>
        /// Both start as the fluxes of the default bounds and follow TempMin and TempMax when they
        /// are set.
        /// </summary>
        private static double fluxMax = TemperatureToFlux(tempMax);
        private static double fluxMin = TemperatureToFlux(tempMin);

        public static double TempMin
        {
            get
            {
                return tempMin;
            }
            set
            {
                tempMin = value;
                // The setter recomputes the matching flux, so the bound and its flux stay in step.
                fluxMin = TemperatureToFlux(tempMin);
            }
        }

        public static double TempMax
        {
            get
            {
                return tempMax;
            }
            set
            {
                tempMax = value;
                fluxMax = TemperatureToFlux(tempMax);
            }
        }

        public static double FluxMin
        {
            get { return fluxMin; }
        }

        public static double FluxMax
        {
            get { return fluxMax; }
        }


        public static double TemperatureToFlux(double Temperature)
        {
            double Kb = 1.38e-23; // cste de Boltzmann
            double c = 2.99792458e8; // vitesse de la lumiere
            double h = 6.62606957e-34; // cste de Planck
            double TKscene = Temperature + 273.15; // cste  TKscene =  T°C + 273.15
            // Planck's spectral radiance times pi, which gives the exitance per metre of
            // wavelength from a black body.
            Func<double, double> Planck = Lambda => Math.PI * h * Math.Pow(c, 2) / Math.Pow(Lambda, 5) * (1 / (Math.Exp((h * c) / (Lambda * Kb * TKscene)) - 1)); // Calcul selon la loi de Planck
            // Integrating between 8 and 12.25 micrometres gives the flux in that band only, not
            // the total flux.
            return MathNet.Numerics.Integration.DoubleExponentialTransformation.Integrate(Planck, LambdaMin, LambdaMax, 1e-4 ); // Calcul du flux avec une méthode d'intégration
        }

        public static double FluxToTemperature(double Flux)
        {
            double Temperature;
            int n = 100;
            Func<double, double> EcartFlux = T => TemperatureToFlux(T) - Flux;
            // Flux values outside the range are clamped to the nearest temperature bound without
            // solving.
            if (Flux > fluxMax)
            {
                Temperature = TempMax;
            }
            else if (Flux < fluxMin)
            {
                Temperature = TempMin;
            }
            else
            {
                try
                {
                    // The flux rises with temperature, so a single root lies between TempMin and
                    // TempMax whenever Flux is between their fluxes.
                    Temperature = Brent.FindRoot(EcartFlux, TempMin, TempMax, 1e-8, n);
                }
                catch
                {
                    // If the solver fails, the result is -40, the default lower bound, whatever
                    // TempMin is set to.
                    Temperature = -40;
                }
            }
            return Temperature;
        }
    }
}
