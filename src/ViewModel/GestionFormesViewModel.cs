/*
 * Exposes the shape-management commands of the main window and sends each one to the shape canvas
 * of the active MDI child, provided that child is an infrared image. Each command is a
 * RelayCommand built on first access and then cached. It pairs an action with an enable test, and
 * both look up the active child afresh on every call. Deleting needs at least one shape, and the
 * vernier needs a two-point polyline. The histogram and distribution graphs act on every selected
 * surface and every selected polyline respectively.
 */
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System.Windows;
using System.Windows.Input;

namespace WeldaTix.ViewModel
{
    class GestionFormesViewModel : ViewModelBase
    {
        // Variables propriétés
        private MainViewModel mainViewModel;
        /// <summary>
        /// Command backing fields stay null until their property is first read; the getter then
        /// builds the RelayCommand once and returns that same instance on every later read.
        /// </summary>
        private ICommand supprimerTout;
        private ICommand supprimerForme;
  
        private ICommand vernier;
        private ICommand histogramme;
        private ICommand graphDistribution;
        private ICommand annulerEditionForme;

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

        /// <summary>
        /// Shares CanGererSupprimer with SupprimerForme, so both are disabled while the active
        /// image has no shapes at all.
        /// </summary>
        public ICommand SupprimerTout
        {
            get
            {
                if (supprimerTout == null)
                {
                    supprimerTout = new RelayCommand(
                        () => DoSupprimerTout(),
                        () => CanGererSupprimer()
                    );
                }
                return supprimerTout;
            }
        }

        /// <summary>
        /// Enabled for any infrared image, even one with no shapes, since it only ends the drawing
        /// in progress.
        /// </summary>
        public ICommand AnnulerEditionForme
        {
            get
            {
                if (annulerEditionForme == null)
                {
                    annulerEditionForme = new RelayCommand(
                        () => this.DoAnnulerEditionForme(),
                        () => this.CanGererFormes()
                    );
                }
                return annulerEditionForme;
            }
        }

        /// <summary>
        /// Enabled as soon as the active image holds any shape, selected or not. The ?. makes the
        /// action do nothing when the active child is not an ImageIRViewModel.
        /// </summary>
        public ICommand SupprimerForme
        {
            get
            {
                if (supprimerForme == null)
                {
                    // Deletes the selected shapes, as the Delete key does.
                    supprimerForme = new RelayCommand(
                       () => (mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel)?.FormeCanvasViewModel.SupprimerFormesSelectionnees(),
                       () => CanGererSupprimer()
                    );
                }
                return supprimerForme;
            }
        }

        public ICommand Vernier
        {
            get
            {
                if (vernier == null)
                {
                    // Enabled when a polyline has exactly two points; chooses the vernier tool.
                    vernier = new RelayCommand(
                        () => (mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel).FormeCanvasViewModel.TypeForme = FormesTypes.VernierType,
                        () => CanDoVernier()
                    );
                }
                return vernier;
            }
        }

        /// <summary>
        /// Acts on all selected surfaces at once: with two selected rectangles and one selected
        /// ellipse, a single click calls DoGenererGraphique three times.
        /// </summary>
        public ICommand Histogramme
        {
            get
            {
                if (histogramme == null)
                {
                    histogramme = new RelayCommand(
                        () => DoHistogramme(),
                        () => CanDoHistogramme()
                    );
                }
                return histogramme;
            }
        }

        /// <summary>
        /// Counterpart of Histogramme for selected PolylineViewModel shapes.
        /// </summary>
        public ICommand GraphDistribution
        {
            get
            {
                if (graphDistribution == null)
                {
                    graphDistribution = new RelayCommand(
                        () => DoGraphDistribution(),
                        () => CanDoGraphDistribution()
                    );
                }
                return graphDistribution;
            }
        }

        // Constructeur
        public GestionFormesViewModel(MainViewModel mainViewModel)
        {
            // The main view model is the only state kept, so every command follows whichever image
            // is in front when it runs.
            this.mainViewModel = mainViewModel;
        }

        private void DoAnnulerEditionForme()
        {
            ImageIRViewModel imageIR;

            imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIR != null)
            {
                // Stops the shape being drawn before resetting the tool to NoneType, leaving the
                // canvas with no drawing mode; a non-infrared active child makes the call do
                // nothing.
                imageIR.FormeCanvasViewModel.StopForme();
                imageIR.FormeCanvasViewModel.TypeForme = FormesTypes.NoneType;
            }
        }
        private void DoSupprimerTout()
        {
            //Popup d'affirmation de la suppresion de toutes les formes sélectionnées
            MessageBoxResult messageBoxResult = MessageBox.Show(mainViewModel.MainWindow, MainViewModel.RmReleve.GetString("VoulezVousSupprimerToutesLesFormes"), MainViewModel.RmReleve.GetString("ConfirmationFermetureFormes"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Any answer other than Yes leaves the shapes untouched.
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                ImageIRViewModel imgIR;

                // dès qu'une image est selectionne ...
                imgIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imgIR != null)
                {
                    // DeleteAll removes every shape of the active image, not only the selected
                    // ones.
                    imgIR.FormeCanvasViewModel.DeleteAll();
                }
            }
        }

        private bool CanGererFormes()
        {
            // True only when the active child is an ImageModelViewModel whose IsImageIR is set; a
            // missing child also fails the as-cast.
            if (mainViewModel.RelViewModel.MdiChildActive != null && (mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel) != null && ((ImageModelViewModel)mainViewModel.RelViewModel.MdiChildActive).IsImageIR)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        private bool CanGererSupprimer()
        {
            ImageIRViewModel imageIR;

            if (CanGererFormes())
            {
                // dès qu'une image est selectionne ...
                imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                // The canvas and list view models must also exist. The result is then Count > 0,
                // so an image with 0 shapes gives false and greys out both delete commands.
                if (imageIR != null &&
                    imageIR.FormeCanvasViewModel != null &&
                    imageIR.ListeFormeViewModel != null)
                {
                    return imageIR.ListeFormeViewModel.Count > 0;
                }
            }

            return false;
        }

        private bool CanDoVernier()
        {
            ImageIRViewModel imageIR;

            if (CanGererFormes())
            {
                // dès qu'une image est selectionne ...
                imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIR != null)
                {
                    // Any polyline in the list qualifies, selected or not, unlike the graph tests
                    // below, which only look at selected shapes. An empty list yields false.
                    foreach (FormeViewModel formeViewModel in imageIR.ListeFormeViewModel)
                    {
                        // dès qu'une polyligne avec 2 points dessus existe ...
                        if (formeViewModel is PolylineViewModel &&
                            ((PolylineViewModel)formeViewModel).PolylinePoints.Count == 2)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private bool CanDoHistogramme()
        {
            bool surfaceVisible = false;

            ImageIRViewModel imageIR;

            if (CanGererFormes())
            {
                // dès qu'une image est selectionne ...
                imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIR != null)
                {
                    // An EditableVisible of Visible marks a selected shape, as
                    // PointViewModel.CreerVisuel sets it on selection. The loop never breaks
                    // early, but the flag only ever turns true, so one selected surface is enough.
                    foreach (FormeViewModel formeViewModel in imageIR.ListeFormeViewModel)
                    {
                        //Liste surface visible
                        if (formeViewModel.EditableVisible == System.Windows.Visibility.Visible)
                        {
                            SurfaceViewModel surfaceViewModel = formeViewModel as SurfaceViewModel;
                            if (surfaceViewModel != null)
                            {
                                surfaceVisible = true;
                            }
                        }
                    }
                }
            }
            return surfaceVisible;


        }
        private void DoHistogramme()
        {
            ImageIRViewModel imageIR;

            // dès qu'une image est selectionne ...
            imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIR != null)
            {
                // Runs DoGenererGraphique on each selected SurfaceViewModel, such as
                // EllipseViewModel or RectangleViewModel, and skips other selected shapes. With no
                // selected surface, the loop simply does nothing.
                foreach (FormeViewModel formeViewModel in imageIR.ListeFormeViewModel)
                {
                    //Liste surface visible
                    if (formeViewModel.EditableVisible == System.Windows.Visibility.Visible)
                    {
                        SurfaceViewModel surfaceViewModel = formeViewModel as SurfaceViewModel;
                        if (surfaceViewModel != null)
                        {
                            surfaceViewModel.DoGenererGraphique();
                        }
                    }
                }
            }
        }
        
        private bool CanDoGraphDistribution()
        {
            bool polylineVisible = false;

            ImageIRViewModel imageIR;

            if (CanGererFormes())
            {
                // dès qu'une image est selectionne ...
                imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIR != null)
                {
                    // Same scan as CanDoHistogramme, but for PolylineViewModel: true once a single
                    // selected polyline exists, whatever its point count.
                    foreach (FormeViewModel formeViewModel in imageIR.ListeFormeViewModel)
                    {
                        //Liste surface visible
                        if (formeViewModel.EditableVisible == System.Windows.Visibility.Visible)
                        {
                            PolylineViewModel polylineViewModel = formeViewModel as PolylineViewModel;
                            if (polylineViewModel != null)
                            {
                                polylineVisible = true;
                            }
                        }
                    }
                }
            }
            return polylineVisible;


        }        
        private void DoGraphDistribution()
        {
            ImageIRViewModel imageIR;

            // dès qu'une image est selectionne ...
            imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIR != null)
            {
                // Each selected polyline gets its own graph; selected points and surfaces are
                // ignored.
                foreach (FormeViewModel formeViewModel in imageIR.ListeFormeViewModel)
                {
                    //Liste surface visible
                    if (formeViewModel.EditableVisible == System.Windows.Visibility.Visible)
                    {
                        PolylineViewModel polylineViewModel = formeViewModel as PolylineViewModel;
                        if (polylineViewModel != null)
                        {
                            polylineViewModel.DoGenererGraphique();
                        }
                    }
                }
            }
        }



       
    }
}
