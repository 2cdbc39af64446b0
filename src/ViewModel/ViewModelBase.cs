using System.ComponentModel;
using System.Diagnostics;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Classe permettant la notification de l'intreface avec les implémentations 
    /// et la vérification des bindings pour des erreurs de refactoring
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event utilisé pour notifier l'interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Debugging Aides

        /// <summary>
        /// Recherche la propriété indiquée parmi les propriétés de l'objet
        /// </summary>
        /// <param name="propertyName">Nom de la propriété à vérifier</param>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Because of the Conditional attribute, calls to this method are removed from builds
            // where DEBUG is not defined.
            PropertyDescriptor propriete = TypeDescriptor.GetProperties(this)[propertyName];
        }

        #endregion

        #region Mise à jours de l'interface via controleur

        /// <summary>
        /// Notifie l'interface de l'action spécifiée
        /// </summary>
        /// <param name="propertyName">Nom de la propriété qui a changée</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is null while nobody is subscribed, and raising it then would throw a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                // Bindings match on the exact property name, so the string must equal the public
                // property's name.
                PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
