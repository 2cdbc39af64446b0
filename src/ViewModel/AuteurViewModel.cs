/*
 * Wraps an author model for binding. The name, mail and phone properties read and write straight
 * through to the wrapped model, and only replacing the whole model raises a change notification.
 */
using WeldaTix.Model.Rapport;

namespace WeldaTix.ViewModel
{
    class AuteurViewModel : ViewModelBase
    {
        #region Attributs

        private AuteurModel auteur = new AuteurModel();

        #endregion

        #region Proprietes

        public AuteurModel Auteur
        {
            get { return auteur; }
            set
            {
                auteur = value;
                OnPropertyChanged("Auteur");
            }
        }

        public string NomAuteur
        {
            get { return auteur.NomAuteur; }
            // Setting the name, mail or phone raises no notification, so a bound view sees those
            // values only once the Auteur property itself is set again.
            set { auteur.NomAuteur = value; }
        }

        public string Mail
        {
            get { return auteur.Mail; }
            set { auteur.Mail = value; }
        }

        public string Tel
        {
            get { return auteur.Tel; }
            set { auteur.Tel = value; }
        }

        #endregion

        #region Constructeurs

        public AuteurViewModel(AuteurModel auteur)
        {
            this.auteur = auteur;
        }
        public AuteurViewModel()
        {
            //le constructeur par defaut est celui de AuteurModel
        }

        #endregion
    }
}
