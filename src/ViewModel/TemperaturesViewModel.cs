/*
 * Holds the three temperature toggles of the main window: the pointer cursor and the minimum and
 * maximum markers of the active infrared image. Each command is built lazily and cached. All three
 * share one enable test, which needs the active MDI child to be an image model flagged IsImageIR.
 */
using System.Windows.Input;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel
{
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
                        () => DoActiveMinMax(true),
                        () => CanActiveTemperature()
                    );
                }
                return activeMin;
            }
        }

        /// <summary>
        /// Min and Max share DoActiveMinMax; each one shows or hides its own marker.
        /// </summary>
        public ICommand ActiveMax
        {
            get
            {
                if (activeMax == null)
                {
                    activeMax = new RelayCommand(
                         () => DoActiveMinMax(false),
                         () => CanActiveTemperature()
                     );
                }
                return activeMax;
            }
        }
        // Constructeur
        public TemperaturesViewModel(MainViewModel mainViewModel)
        {
            // Only the main view model is kept, so each command reads the current active child at
            // the moment it runs.
            this.mainViewModel = mainViewModel;
        }

        private bool CanActiveTemperature()
        {

            // Same rule as GestionFormesViewModel.CanGererFormes: an active child that is not an
            // ImageModelViewModel, or one without IsImageIR, disables all three commands.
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
                // The pointer flag lives on RelViewModel, not on the image, so one toggle applies
                // to every open image; the ImageIR check only decides whether the toggle happens.
                MainViewModel.RelViewModel.AutorisePointeur = !MainViewModel.RelViewModel.AutorisePointeur; 
            }
        }

        private void DoActiveMinMax(bool min)
        {
            // The flag picks the marker: true flips MinVisible and false flips MaxVisible.
            // ActiveMin then ActiveMax shows both markers, and a second ActiveMin hides the
            // minimum again.
            ImageIRViewModel imgIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imgIR != null)
            {
                // A toggle: each call shows or hides the marker (created by the FormeCanvasViewModel constructor).
                if (min) imgIR.MinVisible = !imgIR.MinVisible;
                else imgIR.MaxVisible = !imgIR.MaxVisible;
            }
        }

    }
}
