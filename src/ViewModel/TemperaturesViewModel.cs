using System.Windows.Input;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Ribbon commands for the temperature cursor and the min and max markers of the active image.
    /// </summary>
    class TemperaturesViewModel : ViewModelBase
    {


        // Variables propriétés
        private MainViewModel mainViewModel;

        private ICommand activeCursor;
        private ICommand activeMin;
        private ICommand activeMax;


        // Accesseurs    
        public MainViewModel MainViewModel
        {
            get
            {
                return mainViewModel;
            }
            set
            {
                mainViewModel = value;
            }
        }


        public ICommand ActiveCursor
        {
            get
            {
                if (activeCursor == null)
                {
                    activeCursor = new RelayCommand(
                        () => DoActiveCursor(),
                        () => CanActiveTemperature()
                    );
                }
                return activeCursor;
            }
        }

        public ICommand ActiveMin
        {
            get
            {
                if (activeMin == null)
                {
                    activeMin = new RelayCommand(
                        () => DoActiveMinMax(),
                        () => CanActiveTemperature()
                    );
                }
                return activeMin;
            }
        }

        /// <summary>
        /// Min and Max run the same action, which creates both markers together.
        /// </summary>
        public ICommand ActiveMax
        {
            get
            {
                if (activeMax == null)
                {
                    activeMax = new RelayCommand(
                         () => DoActiveMinMax(),
                         () => CanActiveTemperature()
                     );
                }
                return activeMax;
            }
        }
        // Constructeur
        public TemperaturesViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
        }

        private bool CanActiveTemperature()
        {

            // Enabled only when the active MDI child is an image view model flagged as infrared.
            if (mainViewModel.RelViewModel.MdiChildActive != null && (mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel) != null && ((ImageModelViewModel)mainViewModel.RelViewModel.MdiChildActive).IsImageIR)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void DoActiveCursor()
        {
            ImageIRViewModel imgIR;

            imgIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imgIR != null)
            { 
                // A toggle: each call switches the pointer on or off.
                MainViewModel.RelViewModel.AutorisePointeur = !MainViewModel.RelViewModel.AutorisePointeur; 
            }
        }

        private void DoActiveMinMax()
        {
            // The direct cast relies on CanActiveTemperature having passed; an active child that
            // is an ImageModelViewModel with IsImageIR but not an ImageIRViewModel would throw
            // here.
            FormeCanvasViewModel formeCanvas = ((ImageIRViewModel)mainViewModel.RelViewModel.MdiChildActive).FormeCanvasViewModel;
            if (formeCanvas != null)
            {
                //on fait le calcul de minmax seulement s'il n'est pas déjà fait (bug de la barre d'outils qui est rafraîchit plusieurs fois lors de la création de l'image
                // => donc rappelle la commande Do Active Min Max plusieurs fois de suite
                if (formeCanvas.Max == null || formeCanvas.Min == null)
                {
                    ((ImageIRViewModel)mainViewModel.RelViewModel.MdiChildActive).FormeCanvasViewModel.createMinMax();
                }
            }
        }

    }
}
