/*
 * Base view model for views shown in an MDI child window: it holds that window and raises change
 * notification when it is replaced, and for a FormeViewModel it also records on the form's model
 * whether its graph window is open.
 */
using WPF.MDI;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;

namespace WeldaTix.ViewModel
{
    class MdiChildViewModel : ViewModelBase
    {
        #region attribut
        WPF.MDI.MdiChild mdiChild;
        #endregion

        #region propriété
        public WPF.MDI.MdiChild MdiChild
        {
            get { return this.mdiChild; }
            set
            {
                this.mdiChild = value;
                OnPropertyChanged("MdiChild");
                // Only FormeViewModel instances react: a null window marks the associated graph as
                // closed, and any other value marks it as open.
                if (this is FormeViewModel)
                {
                    FormeViewModel formeViewModel = (FormeViewModel)this;
                    if (mdiChild == null)
                    {
                        formeViewModel.FormeModel.GrapheAssocieOuvert = false;
                    }
                    else
                    {
                        formeViewModel.FormeModel.GrapheAssocieOuvert = true;
                    }
                }
            }
        }
        #endregion

        public MdiChildViewModel()
            : base()
        {
        }
    }
}
