/*
 * Checks how ChangementGrandeurPhysiqueNew recomputes a temperature when camera parameters are
 * replaced, and how transmittance moves with distance. It also checks that FluxCalculate
 * round-trips a temperature with untouched static bounds, and which values a parsed daTA chunk
 * gives.
 */
using System;
using System.Runtime.Loader;
using WeldaTix.Model.Images;
using WeldaTix.Model.Images.Chunk;
using Xunit;

namespace WeldaTix.Tests
{
    /// <summary>
    /// Les températures recalculées quand les grandeurs physiques changent, à travers la
    /// transmittance de l'atmosphère.
    /// </summary>
    public class GrandeursPhysiquesTests
    {
        /// <summary>
        /// Bounds passed to each recomputation; one call in the distance test uses 110 instead to
        /// show clamping.
        /// </summary>
        const float Min = -50, Max = 600;

        [Fact]
        public void UneEmissivitePlusFaibleReleveLaTemperatureDUnObjetChaud()
        {
            GrandeursPhysiques camera = new GrandeursPhysiques(1f, 50f, 20f, 0f);
            GrandeursPhysiques nouvelles = new GrandeursPhysiques(0.5f, 50f, 20f, 0f);

            // Identical old and new parameters leave the value unchanged, and a pixel at the 20 °C
            // ambient stays put whatever the emissivity; only the 27 °C pixel moves, to about
            // 33.55 at emissivity 0.5.
            Assert.Equal(27f, GrandeursPhysiques.ChangementGrandeurPhysiqueNew(27f, camera, camera, Min, Max), 2);
            Assert.Equal(20f, GrandeursPhysiques.ChangementGrandeurPhysiqueNew(20f, camera, nouvelles, Min, Max), 2);
            Assert.Equal(33.55f, GrandeursPhysiques.ChangementGrandeurPhysiqueNew(27f, camera, nouvelles, Min, Max), 1);
        }

        [Fact]
        public void LaDistanceCorrigeLaTemperatureParLaTransmittanceEtLeResultatResteDansLaGamme()
        {
            GrandeursPhysiques camera = new GrandeursPhysiques(1f, 50f, 20f, 0f);
            GrandeursPhysiques loin = new GrandeursPhysiques(1f, 50f, 20f, 100f);
            Assert.True(loin.Transmittance < 1f);
            // At the same distance of 100, raising the second argument from 50 to 100 must lower
            // transmittance further.
            Assert.True(new GrandeursPhysiques(1f, 100f, 20f, 100f).Transmittance < loin.Transmittance);

            float corrigee = GrandeursPhysiques.ChangementGrandeurPhysiqueNew(100f, camera, loin, Min, Max);
            Assert.True(corrigee > 100f);
            // 500 at emissivity 0.1 would exceed the maximum, so the result is expected to be held
            // at 110.
            Assert.Equal(110f, GrandeursPhysiques.ChangementGrandeurPhysiqueNew(500f, camera, new GrandeursPhysiques(0.1f, 50f, 20f, 0f), Min, 110f));
        }

        [Fact]
        public void AvantTouteBorneRegleeLeFluxSeRelitEnSaTemperature()
        {
            // Un contexte neuf : les bornes statiques de FluxCalculate n'y ont jamais été réglées.
            Type fluxCalculate = new AssemblyLoadContext("neuf", true).LoadFromAssemblyPath(typeof(FluxCalculate).Assembly.Location)
                .GetType(typeof(FluxCalculate).FullName);
            // Invoked by reflection on the type from the new context, since calling FluxCalculate
            // directly would use the copy already loaded, whose bounds may have been set.
            object flux = fluxCalculate.GetMethod("TemperatureToFlux").Invoke(null, new object[] { 100.0 });
            Assert.Equal(100.0, (double)fluxCalculate.GetMethod("FluxToTemperature").Invoke(null, new[] { flux }), 3);
        }

        [Fact]
        public void LesGrandeursDuFichierSuiventLeTypeDEmissivite()
        {
            ChunkImgc imgc = new ChunkImgc(FichierIR.ImGC(), 0, true);
            byte[] principal = FichierIR.DaTA();
            byte[] utilisateur = FichierIR.DaTA('1', 80);
            byte[] centieme = FichierIR.DaTA('1', 1);

            GrandeursPhysiques image = new GrandeursPhysiques(new ChunkData(principal, 0, imgc, principal.Length));
            Assert.Equal(1f, image.Emissivite);
            Assert.Equal(20f, image.TempAmbiante, 3);
            // Distance is left at 0 in DaTA, so transmittance is exactly 1.
            Assert.Equal(1f, image.Transmittance);
            Assert.Equal(0.8f, new GrandeursPhysiques(new ChunkData(utilisateur, 0, imgc, utilisateur.Length)).Emissivite);
            // A user value of 1 still gives emissivity 1, unlike 80, which gives 0.8.
            Assert.Equal(1f, new GrandeursPhysiques(new ChunkData(centieme, 0, imgc, centieme.Length)).Emissivite);
        }
    }
}
