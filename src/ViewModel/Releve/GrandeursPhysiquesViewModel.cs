/*
 * Exposes a material model's current physical quantities for binding. Each property reads and
 * writes the model's GrandeursPhysiquesActuelles and raises its own name on set. Those names are
 * the ones CalculsGrandeursPhysiquesViewModel checks before recomputing temperatures. Replacing
 * the whole model announces every property at once.
 */
using System.Windows;
using System.Windows.Forms;
using WeldaTix.Model;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel.Releve
{
    class GrandeursPhysiquesViewModel : ViewModelBase
    {
        //reemetteur, temperature ambiante, humidite

        #region Attributs

        private IMaterielModel materielModel;

        #endregion

        #region Proprietes

        public float Emissivite
        {
            get { return materielModel.GrandeursPhysiquesActuelles.Emissivite; }
            set 
            { 
                // The model's quantities object is changed in place, so GrandeursPhysiquesModel
                // keeps returning the same object with the new value.
                materielModel.GrandeursPhysiquesActuelles.Emissivite = value;
                OnPropertyChanged("Emissivite");
            }
        }
        public float Humidite
        {
            //humidité relative
            get { return materielModel.GrandeursPhysiquesActuelles.Humidite; }
            set
            {
                materielModel.GrandeursPhysiquesActuelles.Humidite = value;
                OnPropertyChanged("Humidite");
            }
        }

        public float TempAmbiante
        {
            get { return materielModel.GrandeursPhysiquesActuelles.TempAmbiante; }
            set
            {
                materielModel.GrandeursPhysiquesActuelles.TempAmbiante = value;
                OnPropertyChanged("TempAmbiante");
            }
        }

        public float DistanceEffective
        {
            get { return materielModel.GrandeursPhysiquesActuelles.DistanceEffective; }
            set
            {
                materielModel.GrandeursPhysiquesActuelles.DistanceEffective = value;
                OnPropertyChanged("DistanceEffective");
            }
        }

        /// <summary>
        /// Returns the live object, not a copy; CalculsGrandeursPhysiquesViewModel builds a new
        /// GrandeursPhysiques from it before using it as a cache key.
        /// </summary>
        public GrandeursPhysiques GrandeursPhysiquesModel
        {
            get { return materielModel.GrandeursPhysiquesActuelles; }
        }

        public IMaterielModel MaterielModel
        {
            get { return materielModel; }
            set
            {
                materielModel = value;
                // Every quantity is read through the model, so all of them are announced.
                OnPropertyChanged(string.Empty);
            }
        }

        #endregion

        #region Constructeurs

        /// <summary>
        /// No null check; a null model fails on the first property read.
        /// </summary>
        public GrandeursPhysiquesViewModel(IMaterielModel materielModel)
        {
            this.materielModel = materielModel;
        }

        #endregion
    }

}
