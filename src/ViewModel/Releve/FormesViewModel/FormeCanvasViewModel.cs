/*
 * Turns mouse and key events on one canvas into drawing, selecting and deleting measurement shapes
 * on an infrared image, and shows the image's hottest and coldest points as markers. Setting
 * FormeCanvas subscribes the handlers, and TypeForme chooses what a press does. A press stores a
 * new shape view model in Forme, mouse moves reshape it, and a release, a right-click or the next
 * press finishes it. A finished shape is registered with AjouterForme; a failed one is removed
 * with SupprimerForme. Forme is the state all handlers share, and while it is non-null TypeForme
 * cannot change. Deletion removes the view, recomputes temperatures, closes the shape's MDI window
 * and records an undo entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using System.Windows.Data;

using WPF.MDI;

using WeldaTix.ViewModel;
using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Converter;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class FormeCanvasViewModel : ViewModelBase
    {
        #region Constructors
        /// <summary>
        /// The tool starts at NoneType, so presses only deselect until a tool is chosen. The image
        /// view model must be assigned before createMinMax, because the marker size and every
        /// binding read it.
        /// </summary>
        public FormeCanvasViewModel(ImageIRViewModel imageIRViewModel)
        {

            typeForme = FormesTypes.NoneType;
            ImageIRViewModel = imageIRViewModel;
            createMinMax();

        }

        #endregion

        #region Attributes

        /// <summary>
        /// The shape being drawn, or null when none is in progress. Every handler tests it, and
        /// StopForme or a finishing branch sets it back to null.
        /// </summary>
        public FormeViewModel Forme;

        private FormesTypes typeForme;
        /// <summary>
        /// Used as the z-index for vernier markers, which VernierViewModel reads through Zindexmax.
        /// Nothing in this class raises it.
        /// </summary>
        private int zindexmax=0;
        #endregion

        #region Propriétés

        public Canvas FormeCanvas
        {
            get { return formeCanvas; }
            // Each assignment subscribes the five handlers again, and nothing here unsubscribes
            // them from a previous canvas.
            set {
                formeCanvas = value; 

                // For a single press, PreviewMouseDown runs before MouseDown. An ellipse or
                // rectangle still open is therefore finished before the same press can start
                // another shape.
                formeCanvas.PreviewMouseDown += OnPreviewMouseDown;
                formeCanvas.PreviewKeyDown += OnPreviewKeyDown; 
                formeCanvas.MouseUp += OnMouseUp;
                formeCanvas.MouseMove += OnMouseMove;
                formeCanvas.MouseDown += OnMouseDown;
                OnPropertyChanged("FormeCanvas"); 
            }
        }

        public PointMaxContentControlView Max //ViewModel Pointeur "Max"
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        public PointMinContentControlView Min //ViewModel Pointeur "Min"
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }
        
        public ImageIRViewModel ImageIRViewModel //ImageIR dans le quelle on va dessiner
        { 
            get { return imageIRViewModel; }
            set {
                    imageIRViewModel = value;
                    OnPropertyChanged("ImageIRViewModel");
            }
        }

        public FormesTypes TypeForme
        {
            get { return typeForme; }
            set
            {
                // While a shape is in progress, the new value is dropped without notice. Once
                // Forme is null again, OnPreviewMouseDown and DeleteOne can reset the tool to
                // NoneType.
                if (Forme == null)
                {// On différencie le nouveau type type de forme à dessiner

                    typeForme = value;
                    OnPropertyChanged("TypeForme");
                    // FormeCanvas must be set before any accepted type change. Giving the canvas
                    // focus lets the Delete key reach OnPreviewKeyDown.
                    formeCanvas.Focus();
                }

            }
        }

        public int Zindexmax
        {
            get { return zindexmax; }
            set { zindexmax = value; }
        }
        #endregion

        //Déclaration des pointeurs Max et Min
        private PointMaxContentControlView max;
        private PointMinContentControlView min;

        //Declaration Canvas
        private Canvas formeCanvas;

        //Declaration et initialisation ImageIRViewModel
        private ImageIRViewModel imageIRViewModel;

        #region création pointeurs Max/Min
        /// <summary>
        /// Builds the two markers and binds their position and visibility to the image view model.
        /// It needs ImageIRViewModel and its preview image to be non-null.
        /// </summary>
        public void createMinMax()
        {
            //Creation du viewmodel Max/Min point
            Max = new PointMaxContentControlView();
            // The bindings below set their Source to the image view model, so they do not depend
            // on this DataContext.
            Max.DataContext = this;

            Min = new PointMinContentControlView();
            Min.DataContext = this;


            //taille du point par rapport à l'image affichée
            double size = (double)Application.Current.Resources["HauteurLargeurPoint"] * Math.Min(ImageIRViewModel.ImageIR.ApercuImage.Width, ImageIRViewModel.ImageIR.ApercuImage.Height) / 200 - 0.5;

            // All four position bindings share the size computed once above. The markers therefore
            // do not follow later changes to the preview size.
            Binding binding = new Binding("TempMaxPoint.X"); //TempMaxPoint défini dans ImageIrViewmodel
            binding.Source = imageIRViewModel;
            binding.Converter = new MathAdditionConverter(); //mettre correctement en place le curseur
            binding.ConverterParameter = -size;
            Max.SetBinding(Canvas.LeftProperty, binding);

            binding = new Binding("TempMinPoint.X");
            binding.Source = imageIRViewModel;
            binding.Converter = new MathAdditionConverter();
            binding.ConverterParameter = -size;
            Min.SetBinding(Canvas.LeftProperty, binding);

            binding = new Binding("TempMaxPoint.Y");
            binding.Source = imageIRViewModel;
            binding.Converter = new MathAdditionConverter();
            binding.ConverterParameter = -size;
            Max.SetBinding(Canvas.TopProperty, binding);

            binding = new Binding("TempMinPoint.Y");
            binding.Source = imageIRViewModel;
            binding.Converter = new MathAdditionConverter(); 
            binding.ConverterParameter = -size;
            Min.SetBinding(Canvas.TopProperty, binding);

            // BooleanToVisibilityConverter maps true to Visible and false to Collapsed, so a
            // hidden marker takes no layout space.
            binding = new Binding("MinVisible");
            binding.Source = imageIRViewModel;
            binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            Min.SetBinding(UIElement.VisibilityProperty, binding);

            binding = new Binding("MaxVisible");
            binding.Source = imageIRViewModel;
            binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
            Max.SetBinding(UIElement.VisibilityProperty, binding);
        }
        #endregion 

        #region Methodes Evenement

        //Méthode appellée lors d'un Preview sur le Canvas
        protected void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            formeCanvas.Focus();
            // Reached only when an ellipse or rectangle is still open at the next press. This
            // happens when its left-button release did not reach OnMouseUp, which otherwise
            // finishes it.
            if (TypeForme == FormesTypes.EllipseType || TypeForme == FormesTypes.RectangleType)
            {
                if (Forme != null)
                {
                    Forme.CreateFormeUp(e);
                    imageIRViewModel.AjouterForme(Forme);
                    Forme = null;
                    // Unlike StopForme, this path also resets the tool. The MouseDown that follows
                    // for the same press then takes the NoneType branch and deselects.
                    TypeForme = FormesTypes.NoneType;
                }

            }
        }
        //Méthode appellée lors d'un click de souris sur Canvas
        protected void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            formeCanvas.Focus();
            // The MDI child holding the image becomes the active one; the focus stays on the canvas
            // inside it, so the Delete key reaches OnPreviewKeyDown.
            imageIRViewModel.MdiChild.Focus();
            // The branch depends on the current tool. Each creating branch acts on the left button
            // only, and the multi-point tools also use the right button.
            switch (TypeForme)
            {
                case FormesTypes.NoneType://On désélectionne et on remonte dans le traktreedata la mesure globale

                    // Selection is shown through EditableVisible, so hiding it on every shape is
                    // what deselects them.
                    UnSelectAll();
                    ImageIRViewModel.DoGrandeursPhysiques(false);

                    break;

                case FormesTypes.EllipseType://EllipseViewSnaptoGrid
                    // A drag shape is started only by a left press with no shape in progress.
                    // CreateFormeDown records the start point and CreateFormeContentTemplate
                    // builds its view; the left release then finishes it through OnMouseUp and
                    // StopForme.
                    if (Forme == null && e.LeftButton == MouseButtonState.Pressed)
                    {
                        Forme = new EllipseViewModel(ImageIRViewModel, null);
                        Forme.CreateFormeDown(e, TypeForme);
                        Forme.CreateFormeContentTemplate();
                    }
                    break;

                case FormesTypes.RectangleType://RectangleView
                    if (Forme == null && e.LeftButton == MouseButtonState.Pressed)
                    {
                        Forme = new RectangleViewModel(ImageIRViewModel, null);
                        Forme.CreateFormeDown(e, TypeForme);
                        Forme.CreateFormeContentTemplate();
                    }
                    break;

                // A straight line uses a PolylineViewModel and is finished on left release.
                // StopForme calls CreateFormeContentTemplate a second time and keeps the line only
                // if that call returns true.
                case FormesTypes.LigneType:
                    if (Forme == null && e.LeftButton == MouseButtonState.Pressed)
                    {
                        Forme = new PolylineViewModel(ImageIRViewModel, null);
                        Forme.CreateFormeDown(e, TypeForme);
                        Forme.CreateFormeContentTemplate();
                    }
                    break;

                case FormesTypes.PolylineType://PolylineView
                    // Each left press adds a vertex to the same shape, and the first press creates
                    // it. A right press finishes the shape through StopForme.
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (Forme == null)
                        {
                            Forme = new PolylineViewModel(ImageIRViewModel, null);
                        }
                        Forme.CreateFormeDown(e, TypeForme);
                    }
                    else if (e.RightButton == MouseButtonState.Pressed && Forme != null)
                    {
                        StopForme();
                    }
                    break;

                case FormesTypes.PolygoneType://PolygoneView
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (Forme == null)
                        {
                            Forme = new PolygoneViewModel(ImageIRViewModel, null);
                        }
                        Forme.CreateFormeDown(e, TypeForme);
                    }
                    else if (e.RightButton == MouseButtonState.Pressed)
                    {
                        // Unlike the polyline branch, Forme is not tested here. StopForme itself
                        // returns at once when Forme is null.
                        StopForme();
                    }
                    break;

                case FormesTypes.PointType://PointView
                    // A point is complete after one press, so it is registered at once and Forme
                    // goes back to null. Only a press on the canvas itself creates a point, as
                    // CreateFormeDown also tests (not a right-click on a shape).
                    if (e.Source == formeCanvas)
                    {
                        Forme = new PointViewModel(ImageIRViewModel, null);
                        Forme.CreateFormeDown(e, TypeForme);

                        imageIRViewModel.AjouterForme(Forme);
                        Forme = null;
                    }

                    break;

                // A press with the delete tool only goes back to NoneType. The shape is not
                // deleted by this press.
                case FormesTypes.DeleteType://Suppression d'une forme
                    TypeForme = FormesTypes.NoneType;
                    break;
                
                case FormesTypes.VernierType://Nothing on s'occupe de l'evenement directement dans le vernierView

                    break;
                default:
                    break;
            }
        }

        //Méthode appellée lorsqu'on relâche le clic de la souris au sein du Canvas
        protected void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a left release finishes the drag shapes. Polylines and polygons stay open
            // across releases until a right press ends them.
            switch (TypeForme)
            {
                case FormesTypes.EllipseType:
                case FormesTypes.RectangleType:
                case FormesTypes.LigneType:
                    if (e.ChangedButton == MouseButton.Left)
                    {
                        StopForme();
                    }
                    break;

                case FormesTypes.PolylineType:
                    break;

                case FormesTypes.PolygoneType:
                    break;

                default:
                    break;
            }
            // The event is left unhandled, so handlers further along the route still receive it.
            e.Handled = false;
        }

        //Méthode appellé lors d'un arrêt de tracé ou à l'ajout d'une forme
        public void StopForme()
        {

            // Does nothing when no shape is in progress. It leaves TypeForme unchanged, so the
            // same tool can draw again straight away.
            if (Forme != null)
            {
                // Ellipse and rectangle are closed with a MouseEventArgs built from
                // Mouse.PrimaryDevice with timestamp 0. This lets StopForme be called without an
                // event.
                switch (TypeForme)
                {
                    case FormesTypes.EllipseType:
                    case FormesTypes.RectangleType:
                        //On pose notre forme
                        Forme.CreateFormeUp(new MouseEventArgs(Mouse.PrimaryDevice, 0));

                        //On l'ajoute à la liste pour evenements secondaire REDO UNDO ...
                        imageIRViewModel.AjouterForme(Forme);
                        break;

                    case FormesTypes.PolylineType:
                    case FormesTypes.PolygoneType:
                        
                        // The return value decides whether the shape is kept. On false, its view
                        // leaves the canvas and SupprimerForme drops it from the image view model.
                        if (Forme.CreateFormeContentTemplate())//On a réussi à créer la forme !
                        {
                            //On l'ajoute à la liste pour evenements secondaire REDO UNDO ...
                            imageIRViewModel.AjouterForme(Forme);
                        }
                        else//La mesure ne sera pas crée donc on la supprime
                        {
                            formeCanvas.Children.Remove(Forme.FormeVue);
                            ImageIRViewModel.SupprimerForme(Forme);

                        }

                        break;

                    case FormesTypes.LigneType:
                        if (Forme.CreateFormeContentTemplate())//On a réussi à créer la forme !
                        {
                            //On l'ajoute à la liste pour evenements secondaire REDO UNDO ...
                            imageIRViewModel.AjouterForme(Forme);
                        }
                        else//La mesure ne sera pas crée donc on la supprime
                        {
                            formeCanvas.Children.Remove(Forme.FormeVue);
                            ImageIRViewModel.SupprimerForme(Forme);

                        }
                        break;

                    default:
                        break;
                }
                // Cleared for every type, including unhandled ones, so the next press starts a new
                // shape.
                Forme = null;
            }
        }

        //Méthode appellée lors d'un déplacement de la souris dans l'espace Canvas
        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only the five drawn types are reshaped while the mouse moves. Points and the other
            // tools get no move updates.
            if (Forme != null)
            {
                switch (TypeForme)
                {
                    case FormesTypes.EllipseType:
                    case FormesTypes.RectangleType:
                    case FormesTypes.LigneType:
                    case FormesTypes.PolylineType:
                    case FormesTypes.PolygoneType:
                        //On déplace l'objet temporaire
                        Forme.CreateFormeMove(e);

                        break;

                    default:
                        break;
                    
                }
            }
        }

        //méthode pour désélectionner toutes les formes
        public void UnSelectAll()
        {
            // EditableVisible is the selection flag: SupprimerFormesSelectionnees treats Visible
            // as selected.
            foreach (FormeViewModel forme in imageIRViewModel.ListeFormeViewModel)
            {
                forme.EditableVisible = Visibility.Hidden;
            }
        }

        //méthode pour supprimer toutes les mesures
        public void DeleteAll()
        {
            // Iterating from the end keeps the remaining indices valid if each DeleteOne call
            // shrinks the list. Every shape gets its own undo entry and its own tree refresh.
            for (int i = imageIRViewModel.ListeFormeViewModel.Count-1; i >= 0; i--)
            { 
                DeleteOne(imageIRViewModel.ListeFormeViewModel[i]); 
            }
        }

        //méthode pour supprimer 1 forme
        public void DeleteOne(FormeViewModel formeVM, bool sauvegarderForme = true)
        {
            // A null argument deletes nothing, but the tool is still reset below.
            if (formeVM != null)
            {
                // The order is: view off the canvas, shape removed from the image view model, then
                // temperatures recomputed on the shape's image.
                formeCanvas.Children.Remove(formeVM.FormeVue);
                imageIRViewModel.SupprimerForme(formeVM);
                
                formeVM.ImageIR.MAJTemperaturesActuelles();

                //on les ferme si ouverte
                MdiChild mdiChild = formeVM.MdiChild;
                // The shape's MDI window is focused, passed to DoFermer, closed, and then its
                // graph is closed with DoFermerGraphique.
                if (mdiChild != null)
                {
                    mdiChild.Focus();
                    formeVM.ImageIR.MainViewModel.RelViewModel.GestionImageViewModel.DoFermer(mdiChild, new RoutedEventArgs());
                    mdiChild.Close();
                    formeVM.DoFermerGraphique(mdiChild, new RoutedEventArgs());
                }

                ImageIRViewModel.DoGrandeursPhysiques(false);//raffraichissemeent de l'arbre des calculs


                #region Historique

                // Passing false removes the shape without an undo entry.
                if (sauvegarderForme)
                {
                    // The types are tested one by one with as-casts, and only these five produce
                    // an entry. Ellipse and rectangle share one history class, and polygon and
                    // polyline share another.
                    EllipseViewModel elliVM = formeVM as EllipseViewModel;
                    if (elliVM != null)
                    {
                        WeldaTix.ViewModel.HistoriqueActions.ChangeRepresentationRectangleEllipse histo = new ViewModel.HistoriqueActions.ChangeRepresentationRectangleEllipse();
                        histo.Action = ViewModel.HistoriqueActions.ActionType.Delete;
                        histo.Forme = elliVM;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(histo);
                    }

                    RectangleViewModel rectVM = formeVM as RectangleViewModel;
                    if (rectVM != null)
                    {
                        WeldaTix.ViewModel.HistoriqueActions.ChangeRepresentationRectangleEllipse histo = new ViewModel.HistoriqueActions.ChangeRepresentationRectangleEllipse();
                        histo.Action = ViewModel.HistoriqueActions.ActionType.Delete;
                        histo.Forme = rectVM;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(histo);
                    }

                    PolygoneViewModel polyVM = formeVM as PolygoneViewModel;
                    if (polyVM != null)
                    {
                        WeldaTix.ViewModel.HistoriqueActions.ChangeRepresentationPolylignePolygone histo = new ViewModel.HistoriqueActions.ChangeRepresentationPolylignePolygone();
                        histo.Action = ViewModel.HistoriqueActions.ActionType.Delete;
                        histo.Forme = polyVM;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(histo);
                    }

                    PolylineViewModel polylineVM = formeVM as PolylineViewModel;
                    if (polylineVM != null)
                    {
                        WeldaTix.ViewModel.HistoriqueActions.ChangeRepresentationPolylignePolygone histo = new ViewModel.HistoriqueActions.ChangeRepresentationPolylignePolygone();
                        histo.Action = ViewModel.HistoriqueActions.ActionType.Delete;
                        histo.Forme = polylineVM;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(histo);
                    }
                    
                    PointViewModel pointVM = formeVM as PointViewModel;
                    if (pointVM != null)
                    {
                        WeldaTix.ViewModel.HistoriqueActions.ChangeRepresentationPoint histo = new ViewModel.HistoriqueActions.ChangeRepresentationPoint();
                        histo.Action = ViewModel.HistoriqueActions.ActionType.Delete;
                        histo.Forme = pointVM;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(histo);
                    }
                }
                #endregion
            }
            // Ignored while a shape is in progress, as the TypeForme setter requires.
            TypeForme = FormesTypes.NoneType;
        }

        //méthode pour Ouvrir 1 forme dans le canvas
        public void OpenOne(FormeViewModel forme)
        {
            // Registers a shape that already exists, without an undo entry. WPF throws if FormeVue
            // already has a parent panel.
            formeCanvas.Children.Add(forme.FormeVue);
            imageIRViewModel.AjouterForme(forme);
        }


        //Méthode appellée lors d'un PreviewKeyEvent sur le Canvas
        protected void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Delete key acts, and the event is not marked handled.
            if (e.Key == Key.Delete)
                SupprimerFormesSelectionnees();
        }

        //Supprime les formes sélectionnées (touche Suppr et commande SupprimerForme du ruban)
        public void SupprimerFormesSelectionnees()
        {
               // The loop runs backwards, like DeleteAll. Each selected shape is deleted through
               // DeleteOne with the default undo recording.
               for (int i = imageIRViewModel.ListeFormeViewModel.Count - 1; i >= 0; i--)
                {
                    // Visible edit handles mark a selected shape, and UnSelectAll sets them back
                    // to Hidden.
                    if (imageIRViewModel.ListeFormeViewModel[i].EditableVisible == Visibility.Visible)
                    { 
                        
                        //on les ferme si ouverte
                        MdiChild mdiChild = imageIRViewModel.ListeFormeViewModel[i].MdiChild;
                        if (mdiChild != null)
                        {
                            mdiChild.Focus();
                            imageIRViewModel.ListeFormeViewModel[i].ImageIR.MainViewModel.RelViewModel.GestionImageViewModel.DoFermer(mdiChild, new RoutedEventArgs());
                            mdiChild.Close();
                            imageIRViewModel.ListeFormeViewModel[i].DoFermerGraphique(mdiChild, new RoutedEventArgs());
                        }
                                       
                        DeleteOne(imageIRViewModel.ListeFormeViewModel[i]);
                    }
                }
        }

        public void AjouterFormeExistanteAuCanvas(FormeViewModel formeVM)
        {
            // Rebuilds the visual of a shape that already exists, starting it unselected. Only the
            // matching concrete type's CreerVisuel runs. Unlike OpenOne, nothing is added to the
            // canvas or to the image view model here.
            formeVM.EditableVisible = Visibility.Hidden;

            EllipseViewModel elliVM = formeVM as EllipseViewModel;
            if (elliVM != null)
            {
                elliVM.CreerVisuel();
            }

            RectangleViewModel rectVM = formeVM as RectangleViewModel;
            if (rectVM != null)
            {
                rectVM.CreerVisuel();
            }

            PolygoneViewModel polyVM = formeVM as PolygoneViewModel;
            if (polyVM != null)
            {
                polyVM.CreerVisuel();
            }

            PolylineViewModel polylineVM = formeVM as PolylineViewModel;
            if (polylineVM != null)
            {
                polylineVM.CreerVisuel();
            }
            PointViewModel pointVM = formeVM as PointViewModel;
            if (pointVM != null)
            {
                pointVM.CreerVisuel();
            }
        }
        #endregion
    }
}
