/*
 * Recomputes a material's current temperature table when one of its physical quantities changes.
 * It listens to the current quantities' PropertyChanged. For humidity and ambient temperature on
 * an IR image, it first copies the new value to every shape. For emissivity, humidity, distance or
 * ambient temperature, it then rebuilds the table, reapplies the image's temperature correction,
 * and recomputes statistics and display. Tables already computed for a set of quantities are kept
 * in a dictionary shared with the owner and are copied back instead of being recomputed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WeldaTix.Model;
using WeldaTix.Model.Formes;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using Point = System.Drawing.Point;

namespace WeldaTix.ViewModel.Releve
{
    class CalculsGrandeursPhysiquesViewModel : ViewModelBase
    {
        private IMaterielViewModel materielVM;
        // les deux sont partagé avec la classe mère dans le cas d'un changement de grandeurs physique
        private System.Collections.Generic.Dictionary<GrandeursPhysiques, float[,]> cacheGrandeursPhysiques;
        /// <summary>
        /// The quantities and temperatures the table was first taken with; each recomputation
        /// starts from these, not from the current table.
        /// </summary>
        private GrandeursPhysiques grandeursPhysiquesInitiales;
        private float[,] temperaturesInitiales;

        /// <summary>
        /// Passed unchanged to GrandeursPhysiques.CalculerTableauTemperature.
        /// </summary>
        private float max;
        private float min;

        public IMaterielViewModel MaterielVM
        {
            get { return materielVM; }
        }

        public CalculsGrandeursPhysiquesViewModel(IMaterielViewModel materielVM, System.Collections.Generic.Dictionary<GrandeursPhysiques, float[,]> cacheGrandeursPhysiques, GrandeursPhysiques grandeursPhysiquesInitiales, float[,] temperaturesInitiales, float min, float max)
        {
            this.materielVM = materielVM;
            this.cacheGrandeursPhysiques = cacheGrandeursPhysiques;
            this.grandeursPhysiquesInitiales = grandeursPhysiquesInitiales;
            this.temperaturesInitiales = temperaturesInitiales;

            this.max = max;
            this.min = min;
            this.materielVM.GrandeursPhysiquesActuelles.PropertyChanged += ChangementGrandeursPhysiques;
        }

        private void ChangementGrandeursPhysiques(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName=="Humidite" || e.PropertyName=="TempAmbiante")
            {
                var imageVM = materielVM as ImageIRViewModel;
                if (imageVM != null)
                    foreach (var formeViewModel in imageVM.ListeFormeViewModel)
                    {
                        // Only humidity and ambient temperature are copied to the shapes;
                        // emissivity and distance are not.
                        if (e.PropertyName == "Humidite")
                        {
                            formeViewModel.GrandeursPhysiquesActuelles.Humidite =
                                imageVM.GrandeursPhysiquesActuelles.Humidite;
                        }
                        if (e.PropertyName == "TempAmbiante")
                        {
                            formeViewModel.GrandeursPhysiquesActuelles.TempAmbiante =
                                imageVM.GrandeursPhysiquesActuelles.TempAmbiante;
                        }
                    }
            }
            if (e.PropertyName == "Emissivite" || e.PropertyName == "Humidite" || e.PropertyName == "DistanceEffective" || e.PropertyName == "TempAmbiante")
            {
                ChangementGrandeur();
            }
        }

        /// <summary>
        /// The temperature table must be updated before statistics and display are recalculated
        /// from it. The recomputed table does not hold the image's temperature correction, so
        /// the correction is applied to it again.
        /// </summary>
        public void ChangementGrandeur()
        {
            ReCalculerTableauTemperature();
            ImageIRViewModel imageVM = materielVM as ImageIRViewModel;
            if (imageVM != null && imageVM.TempCorrection != 0)
            {
                // The cached table holds uncorrected values, so with a correction of 1.5, a cached
                // 20.0 becomes 21.5 here.
                for (int i = 0; i < imageVM.TemperaturesActuelles.GetLength(0); i++)
                    for (int j = 0; j < imageVM.TemperaturesActuelles.GetLength(1); j++)
                        imageVM.TemperaturesActuelles[i, j] += imageVM.TempCorrection;
            }
            RecalculsEtMAJ();
        }

        private void RecalculsEtMAJ()
        {
            materielVM.CalculerStatMateriel();
            materielVM.MiseAJoursDeTout();
        }

        /// <summary>
        /// Locks the current table and then the cache, always in that order. On a hit, the cached
        /// values are copied into the existing array, so the array instance held elsewhere stays
        /// valid. On a miss, the table is computed into that same array, and a copy is cached under
        /// a new GrandeursPhysiques built from the current quantities. That way neither in-place
        /// edits to the quantities nor the correction added afterwards alter the cache entry.
        /// </summary>
        public void ReCalculerTableauTemperature()
        {
            lock (materielVM.TemperaturesActuelles)
            {
                lock (cacheGrandeursPhysiques)
                {
                    if (cacheGrandeursPhysiques.ContainsKey(materielVM.GrandeursPhysiquesActuelles.GrandeursPhysiquesModel))
                    {
                        // Array.Copy walks both two-dimensional arrays in row order and needs them
                        // to be the same size.
                        Array.Copy(cacheGrandeursPhysiques[materielVM.GrandeursPhysiquesActuelles.GrandeursPhysiquesModel],
                                   materielVM.TemperaturesActuelles, materielVM.TemperaturesActuelles.Length);
                    }
                    else
                    {
                        GrandeursPhysiques.CalculerTableauTemperature(grandeursPhysiquesInitiales,
                                                                      materielVM.GrandeursPhysiquesActuelles.
                                                                          GrandeursPhysiquesModel, temperaturesInitiales,
                                                                      materielVM.TemperaturesActuelles, min, max);

                        var tabTemperatureActuel = new float[materielVM.TemperaturesActuelles.GetLength(0), materielVM.TemperaturesActuelles.GetLength(1)];
                        Array.Copy(materielVM.TemperaturesActuelles, tabTemperatureActuel, materielVM.TemperaturesActuelles.Length);
                        var key = new GrandeursPhysiques(materielVM.GrandeursPhysiquesActuelles.GrandeursPhysiquesModel);
                        cacheGrandeursPhysiques.Add(key, tabTemperatureActuel);
                    }
                }
            }
        }
    }
}
