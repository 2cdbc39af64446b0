/*
 * Wraps a company model for binding. Each field property writes through to the wrapped model and
 * raises its own name, while replacing the whole model raises only "Societe".
 */
using System.Windows.Media.Imaging;
using WeldaTix.Model.Rapport;

namespace WeldaTix.ViewModel
{
    class SocieteViewModel : ViewModelBase
    {
        private SocieteModel societe = new SocieteModel();

        public SocieteModel Societe
        {
            get { return societe; }
            set
            {
                // Bindings on NomSociete, Tel, Adresse or LogoSociete are not notified here, even
                // though they now read from the new model.
                societe = value;
                OnPropertyChanged("Societe");
            }
        }

        public string NomSociete
        {
            get { return societe.NomSociete; }
            set 
            { 
                societe.NomSociete = value;
                OnPropertyChanged("NomSociete");
            }
        }

        public string Tel
        {
            get { return societe.Tel; }
            set
            {
                societe.Tel = value;
                OnPropertyChanged("Tel");
            }
        }

        public string Adresse
        {
            get { return societe.Adresse; }
            set
            {
                societe.Adresse = value;
                OnPropertyChanged("Adresse");
            }
        }

        public BitmapSource LogoSociete
        {
            get { return societe.LogoSociete; }
            set
            {
                societe.LogoSociete = value;
                OnPropertyChanged("LogoSociete"); 
            }
        }

        #region Constructeurs

        /// <summary>
        /// No null check; a null model fails on the first property read.
        /// </summary>
        public SocieteViewModel(SocieteModel societe)
        {
            this.societe = societe;
        }
        /// <summary>
        /// The field initializer's new SocieteModel stays in place.
        /// </summary>
        public SocieteViewModel()
        {
            //le constructeur par defaut est celui de SocieteModel
        }

        #endregion
    }
}
