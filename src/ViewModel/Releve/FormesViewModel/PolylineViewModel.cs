using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using WeldaTix.ViewModel.Converter;
using WeldaTix.Model.Formes;
using System.Collections.ObjectModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.View.ReleveView;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using WeldaTix.Model;
using System.Windows.Media;
using System.ComponentModel;
using WeldaTix.ViewModel.HistoriqueActions;
using OxyPlot.Annotations;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Classe des formes de type polyligne et ligne
    /// </summary>
    class PolylineViewModel : FormeViewModel
    {
        #region attributs

        private int numeroPoint; // numéro du point venant d'ajouter
        private ObservableCollection<VernierViewModel> vernierViewModels = new ObservableCollection<VernierViewModel>(); // collection de ViewModel décrivant les vernier du polyline
        private ICommand creerVernier; // icommand permettant de créer un vernier
        private Point clickDroit; // point de la glisser droit de la souris

        #endregion

        #region properties

        /// <summary>
        /// Points du poluylined
        /// </summary>
        public ObservableCollection<Point> PolylinePoints { get { return ((PolylineModel)formeModel).PolylinePoints; } }

        /// <summary>
        /// Collection des vernier du polyline
        /// </summary>
        public ObservableCollection<VernierViewModel> VernierViewModels
        {
            get { return vernierViewModels; }
            set
            {
                vernierViewModels = value;
                OnPropertyChanged("VernierViewModels");
            }
        }

        /// <summary>
        /// Icommand permettant de créer un nouveau vernier a partir du menu contextuel
        /// </summary>
        public ICommand CreerVernier
        {
            get
            {
                if (creerVernier == null)
                    creerVernier = new RelayCommand(() => doCreerVernierContextMenu(), () => canCreerVernierContextMenu());

                return creerVernier;
            }
        }

        #endregion

        /// <summary>
        /// Constructeur du Polyline ViewModel
        /// </summary>
        /// <param name="imageIR">viewmodel de l'image</param>
        /// <param name="forme"></param>
        public PolylineViewModel(ImageIRViewModel imageIR, FormeModel forme = null)
            : base(forme == null ? new PolylineModel() : forme, imageIR, forme != null)
        {
            vernierViewModels = new ObservableCollection<VernierViewModel>();
            
            this.FormeVue = new PolylineContentControl();
            this.FormeVue.DataContext = this;
            this.FormeVue.PreviewMouseUp += createVernier;

            this.PolylinePoints.CollectionChanged += OnCollectionChanged;
            this.VernierViewModels.CollectionChanged += OnCollectionChangedVernier;

            
            // A shape loaded with a name keeps it; otherwise it gets the next "L" number and the
            // image counter advances so names are not reused.
            if (forme == null || this.Nom == null || this.Nom.Length == 0)
            {
                this.Nom = "L" + imageIR.NbPolyline; // polyline / ligne numerotée
                imageIR.NbPolyline++;
            }

            this.PropertyChanged += PropertyChangedFunction;
            this.ImageIR.PropertyChanged += PropertyChangedFunction;

            this.urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Polyligne.png";

            // Computes covered points before the blanket notification so bindings read up-to-date
            // values.
            CalculPointsRecouvert();
            // An empty property name tells WPF that every property changed.
            OnPropertyChanged(string.Empty);
        }

        
        #region Calcul graphiques formes

        /// <summary>
        /// Fonction appelée quand une propriété de la viewmodel est modifiée
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyChangedFunction(object sender, PropertyChangedEventArgs e)
        {
            // Chart updates run only once the chart exists; before DoGenererGraphique these
            // notifications are ignored.
            if (modelGraphiqueForme != null)
            {
                if (e.PropertyName.Equals("CalculPoints") || e.PropertyName.Equals("TemperaturesActuelles") || e.PropertyName.Equals("TempMoy"))
                    MAJGraphiqueTemperature();

                if (e.PropertyName.Equals("VernierViewModels"))
                    MAJGraphiqueTemperature_Annotations();
            }
        }

        /// <summary>
        /// Dès que la collection de point change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("PolylinePoints");
            // Marks the image screenshot as stale after any point change.
            ImageIR.ScreenshotImageFormesRefresh = true;
        }

        /// <summary>
        /// Recomputes the covered points, then notifies so PropertyChangedFunction redraws the
        /// chart on "CalculPoints" and "TempMoy".
        /// </summary>
        public void LancerCalculs()
        {
            this.CalculPointsRecouvert();
            OnPropertyChanged("CalculPoints");
            OnPropertyChanged("PolylinePoints");
            OnPropertyChanged("TempMin");
            OnPropertyChanged("TempMax");
            OnPropertyChanged("TempMoy");

            this.ImageIR.ScreenshotImageFormesRefresh = true;
        }

        /// <summary>
        /// Lorsque la collection change + màj
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnCollectionChangedVernier(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("VernierViewModels");
            ImageIR.ScreenshotImageFormesRefresh = true;
        }

        #endregion

        #region Plot

        /// <summary>
        /// Fonction testant si l'opération sur les formes peut se dérouler
        /// </summary>
        /// <returns></returns>
        protected override bool CanDoGenererGraphique()
        {
            if (formeModel != null && ListePoint != null && ListePoint.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Procedure menant à la configuration du plotmodeleurs puis à l'instanciation de graphique1
        /// </summary>
        public override void DoGenererGraphique()
        {
            // The chart model is built once and reused; later opens only show or focus the window.
            if (modelGraphiqueForme == null)
                GenererPlotDistributionTemperature();

            // Opens a window when none exists, otherwise brings the existing one forward.
            if (MdiChild == null)
                OuvrirFenetrePlotDistributionTemperature();
            else
                MdiChild.Focus();
                
        }

        /// <summary>
        /// Ouvre une nouvelle fenêtre
        /// </summary>
        private void OuvrirFenetrePlotDistributionTemperature()
        {
            ImageIR.MainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(this);
        }

        /// <summary>
        /// Fonction de configuration de la fenêtre du plot
        /// </summary>
        /// <param name="contenuMdiChild"></param>
        /// <param name="heightMdiChild"></param>
        /// <param name="widthMdiChild"></param>
        /// <param name="minheightMdiChild"></param>
        /// <param name="minwidthMdiChild"></param>
        public static void ConfigureMdiChildPolyline(ref System.Windows.UIElement contenuMdiChild, out double heightMdiChild, out double widthMdiChild, out double minheightMdiChild, out double minwidthMdiChild)
        {
            // Default and minimum window sizes for the chart.
            heightMdiChild = 250;
            widthMdiChild = 400;
            minheightMdiChild = 140;
            minwidthMdiChild = 140;
            contenuMdiChild = new GraphiqueFenetreReleveView();
        }

        /// <summary>
        /// Fonction de génération du graphique (point de départ)
        /// </summary>
        public void GenererPlotDistributionTemperature()
        {
            // A new PlotModel is built and given axes before the data series and annotations are
            // added.
            this.ModelGraphiqueForme = new PlotModel();
            // Axes
            GenererPlotDistributionTemperature_Axes();
            // Serie de donnée
            GenererPlotDistributionTemperature_Donnees();
            // Annotations
            MAJGraphiqueTemperature_Annotations();
            // maj graphique visu
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }

        /// <summary>
        /// Fonction de génération des axes du graphiques
        /// </summary>
        private void GenererPlotDistributionTemperature_Axes()
        {
            LinearAxis axeTemperatures = new LinearAxis()
            {
                Title = ImageIR.MainViewModel.RmReleve.GetString("Températures"),
                AbsoluteMinimum = 0,
                MinimumPadding = 0,
                TickStyle = TickStyle.Outside,
                Position = AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                IsZoomEnabled = false,
            };
            this.ModelGraphiqueForme.Axes.Add(axeTemperatures);
            
            LinearAxis axePosition = new LinearAxis()
            {
                Title = ImageIR.MainViewModel.RmReleve.GetString("Position"),
                AbsoluteMinimum = 0,
                MinimumPadding = 0,
                Position = AxisPosition.Bottom,
                TickStyle = TickStyle.Outside,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                IsZoomEnabled = false,
            };
            this.ModelGraphiqueForme.Axes.Add(axePosition);
        }

        /// <summary>
        /// Fonction de génération du graphique
        /// </summary>
        private void GenererPlotDistributionTemperature_Donnees()
        {
            // Clears the series so that repeated updates do not stack lines.
            ModelGraphiqueForme.Series.Clear();

            // A NaN minimum or maximum means there is no valid temperature, so the series stays
            // empty after being cleared.
            if (ListePoint.Count > 0 && !Single.IsNaN(formeModel.TempMin) && !Single.IsNaN(formeModel.TempMax))
            {
                LineSeries courbe = new LineSeries()
                {
                };

                // to convert temperatures if needed
                Temperature converterTemp;

                for (int i = 0; i < ListePoint.Count; i++)
                {
                    // Only points inside the temperature array are plotted, which skips the
                    // (-1, -1) markers. The X value stays
                    // the index i, so skipped points leave gaps on the axis.
                    if (ListePoint[i].X >= 0 && ListePoint[i].Y >= 0 && ListePoint[i].X < this.TemperaturesActuelles.GetLength(1) && ListePoint[i].Y < this.TemperaturesActuelles.GetLength(0))
                    {
                        // The array is indexed [row, column], so Y comes first.
                        converterTemp = new Temperature((decimal)TemperaturesActuelles[ListePoint[i].Y, ListePoint[i].X]);

                        // Exactly one series value is added per point, in the unit chosen by the
                        // application; an unmatched unit adds nothing.
                        if ((((App)Application.Current).TemperatureUnit == TemperatureUnitEnum.C))
                        {
                            courbe.Points.Add(new DataPoint(i, (double)converterTemp.Celsius));
                        }
                        if ((((App)Application.Current).TemperatureUnit == TemperatureUnitEnum.K))
                        {
                            courbe.Points.Add(new DataPoint(i, (double)converterTemp.Kelvin));
                        }
                        if ((((App)Application.Current).TemperatureUnit == TemperatureUnitEnum.F))
                        {
                            courbe.Points.Add(new DataPoint(i, (double)converterTemp.Fahrenheit));
                        }
                    }
                }
                this.ModelGraphiqueForme.Series.Add(courbe);
            }
        }

        #endregion

        #region MAJ points, graph, annot

        /// <summary>
        /// Maj des points du graphique, des verniers et re affichafe
        /// </summary>
        protected void MAJGraphiqueTemperature()
        {
            GenererPlotDistributionTemperature_Donnees();
            MAJGraphiqueTemperature_Annotations();

            ModelGraphiqueForme.InvalidatePlot(true);

            // maj vue 
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }

        /// <summary>
        /// Annoter le graphique
        /// </summary>
        protected void MAJGraphiqueTemperature_Annotations()
        {
            // Annotations are rebuilt from scratch each time so removed cursors leave no line
            // behind.
            this.ModelGraphiqueForme.Annotations.Clear();

            foreach (var vernier in VernierViewModels)
            {
                this.ModelGraphiqueForme.Annotations.Add(
                    new OxyPlot.Annotations.LineAnnotation()
                    {
                        X = vernier.Pourcentage * ListePoint.Count,
                        Type = LineAnnotationType.Vertical,
                        Color = OxyColors.Red,
                        ClipByYAxis = false
                    }
                );
            }

            // Points at (-1, -1) in ListePoint mark a break, drawn as a vertical red line at that
            // index.
            for (int i = 0; i < ListePoint.Count; i++)
                if (ListePoint[i].X == -1 && ListePoint[i].Y == -1)
                    this.ModelGraphiqueForme.Annotations.Add(
                        new OxyPlot.Annotations.LineAnnotation()
                        {
                            X = i,
                            Type = LineAnnotationType.Vertical,
                            Color = OxyColors.Red,
                            ClipByYAxis = false
                        }
                    );

            ModelGraphiqueForme.InvalidatePlot(true);

            // maj vue 
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }
        #endregion


        /// <summary>
        /// Fonction appelée si un clique est réalisé sur la forme (en mode création de vernier)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void createVernier(object sender, MouseButtonEventArgs e)
        {
            if (ImageIR.FormeCanvasViewModel.TypeForme == FormesTypes.VernierType)
            {
                creerVernierByPoint(e.GetPosition(this.ImageIR.FormeCanvasViewModel.FormeCanvas));
            }
        }

        /// <summary>
        /// Fonction appelée lors du clique sur le menu contextuel 'nouveau vernier'
        /// </summary>
        private void doCreerVernierContextMenu()
        {
            creerVernierByPoint(clickDroit);
        }

        /// <summary>
        /// Fonction déterminant si la création d'un vernier est possible àpartir du menu contextuel
        /// </summary>
        /// <returns></returns>
        private bool canCreerVernierContextMenu()
        {
            // Cursors are only available on a straight line, which has exactly two points.
            if (this.PolylinePoints.Count == 2) // il s'agit d'une ligne
                return true;

            return false;
        }

        /// <summary>
        /// Fonction de création d'un nouveau vernier à partir d'un point par exemple
        /// </summary>
        /// <param name="p"></param>
        private void creerVernierByPoint(Point p)
        {
            // Requires a two-point line, because the cursor is placed between PolylinePoints[0]
            // and [1].
            if (this.ImageIR.FormeCanvasViewModel.FormeCanvas != null && this.PolylinePoints.Count == 2) // il s'agit d'une ligne
            {
                VernierViewModel vernier = InstancierEtAjouterVernier(p);
                // Leaves cursor mode after a single placement.
                this.ImageIR.FormeCanvasViewModel.TypeForme = FormesTypes.NoneType;
                ((PolylineModel)this.formeModel).Verniers.Add(vernier.VernierModel);
            }
        }

        /// <summary>
        /// Ajout d'un vernier aux formes
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private VernierViewModel InstancierEtAjouterVernier(Point p, VernierModel vernierModel = null)
        {
            // Creates the view model and places it at p, then adds it to the collection, whose
            // change notice redraws the annotations.
            VernierViewModel vernier = new VernierViewModel(p, PolylinePoints[0], PolylinePoints[1], ((PolylineContentControl)FormeVue).CanvasForme, this, vernierModel);
            vernier.CreateFormeDown(p);
            VernierViewModels.Add(vernier);
            return vernier;
        }


        #region Creation forme

        /// <summary>
        /// Fonction qui positionne la forme dans l'image
        /// </summary>
        /// <param name="e"></param>
        /// <param name="typeForme"></param>
        public override void CreateFormeDown(MouseButtonEventArgs e, FormesTypes typeForme)
        {
            // appel fonction de base de FormeViewModel
            base.CreateFormeDown(e, typeForme);

            ImageIR.FormeCanvasViewModel.UnSelectAll();

            // positionnement du point de début de la forme dans le canvas
            Point mousePos = e.GetPosition(this.ImageIR.FormeCanvasViewModel.FormeCanvas);
            if (e.Source == this.ImageIR.FormeCanvasViewModel.FormeCanvas)
            {
                // The first click adds the same position twice: index 0 is the fixed start and
                // index 1 is the point that CreateFormeMove drags until the next click.
                if (numeroPoint == 0)
                {
                    ((PolylineContentControl)FormeVue).PolyligneCreation = new Polyline();
                    PolylinePoints.Add(mousePos);
                    PolylinePoints.Add(mousePos);

                    ((PolylineContentControl)FormeVue).PolyligneCreation.Style = Application.Current.Resources["FormeCreationStyle"] as Style;
                    Binding bindingPoints = new Binding("PolylinePoints");
                    bindingPoints.Source = this;
                    bindingPoints.Converter = new ObCollectionToPtCollectionConverter();
                    ((PolylineContentControl)FormeVue).PolyligneCreation.SetBinding(Polyline.PointsProperty, bindingPoints);

                    ((PolylineContentControl)FormeVue).CanvasForme.Children.Add(((PolylineContentControl)FormeVue).PolyligneCreation);

                    PositionnementFormeVue();
                    GestionNomForme();

                    numeroPoint++;
                }
                else
                {
                    Point p = e.GetPosition(this.ImageIR.FormeCanvasViewModel.FormeCanvas);
                    // A later click adds a new trailing point only when it differs from the start
                    // point; a click on the start point leaves the count unchanged.
                    if (p.X != PolylinePoints[0].X || (e.GetPosition(this.ImageIR.FormeCanvasViewModel.FormeCanvas)).Y != PolylinePoints[0].Y)
                    {
                        PolylinePoints.Add(mousePos);
                        numeroPoint++;
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Fonction qui positionne FormeVue dans le Canvas
        /// </summary>
        private void PositionnementFormeVue()
        {
            FormeVue.Content = ((PolylineContentControl)FormeVue).CanvasForme;

            //  positionnement du canvas dans l'image (en haut à gauche)
            Canvas.SetLeft(FormeVue, 0);
            Canvas.SetTop(FormeVue, 0);
            // Each new shape is drawn above earlier ones; Zindexmax is then incremented for the
            // next.
            Panel.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);

            ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);

            ImageIR.FormeCanvasViewModel.Zindexmax++;
        }

        /// <summary>
        /// Fonction qui rajoute le nom de la forme sur FormeVue
        /// </summary>
        private void GestionNomForme()
        {
            Border contour = AjoutDesignNomForme();

            // The name label follows the first point through the binding.
            Binding bindLeft = new Binding("PolylinePoints[0].X");
            bindLeft.Source = this;

            contour.SetBinding(Canvas.LeftProperty, bindLeft);

            Binding bindTop = new Binding("PolylinePoints[0].Y");
            bindTop.Source = this;

            contour.SetBinding(Canvas.TopProperty, bindTop);

            Binding bindNom = new Binding("Nom");
            bindNom.Source = this;

            ((PolylineContentControl)FormeVue).NomForme.SetBinding(TextBlock.TextProperty, bindNom);
        }

        /// <summary>
        /// Fonction qui retourne un Border et lui ajout un TextBlock 
        /// </summary>
        /// <returns>Border</returns>
        private Border AjoutDesignNomForme()
        {
            Border contour = new Border();
            contour.Style = Application.Current.Resources["ContourNomFormeStyle"] as Style;

            ((PolylineContentControl)FormeVue).NomForme.Style = Application.Current.Resources["TextBlockNomFormeStyle"] as Style;
            contour.Child = ((PolylineContentControl)FormeVue).NomForme;

            ((PolylineContentControl)FormeVue).CanvasForme.Children.Add(contour);

            return contour;
        }

        /// <summary>
        /// fonction recuperant la position du click droit sur le canvas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClicDroitRecupPoint(object sender, MouseButtonEventArgs e)
        {
            clickDroit = e.GetPosition(imageIR.FormeCanvasViewModel.FormeCanvas);
        }

        /// <summary>
        /// Fonction qui déplace la position du point en fonction de la position de la souris
        /// </summary>
        /// <param name="e"></param>
        public override void CreateFormeMove(MouseEventArgs e)
        {
            if (FormeVue == null)
                return;

            // During creation the last point follows the mouse; numeroPoint indexes that trailing
            // point, which CreateFormeDown added before incrementing, so it stays within
            // PolylinePoints.Count - 1.
            PolylinePoints[this.numeroPoint] = e.GetPosition(this.ImageIR.FormeCanvasViewModel.FormeCanvas);

            e.Handled = true;
        }

        /// <summary>
        /// Fonction qui termine la création de formeVue
        /// </summary>
        public override bool CreateFormeContentTemplate()
        {
            if (FormeVue != null)
            {
                // Fewer than two points, or two identical ones, means no length was drawn, so
                // creation is refused and false is returned.
                if (PolylinePoints.Count < 2 || PolylinePoints[0] == PolylinePoints[1])
                    return false;

                int lastPoint = PolylinePoints.Count - 1;

                // With more than two points the last one is the mouse-following point added by the
                // final click, so it is dropped; a two-point line keeps both ends.
                if (lastPoint > 1)
                    PolylinePoints.RemoveAt(PolylinePoints.Count - 1);

                AjoutResizeMoveThumb();

                LancerCalculs();

                ((PolylineContentControl)FormeVue).CanvasForme.Children.Remove(((PolylineContentControl)FormeVue).PolyligneCreation);

                // Runs before the state is saved, so the saved shape already has its physical
                // quantities.
                DoGrandeursPhysiques(false);

                // Records the creation in the history so it can be undone.
                SauvegarderEtat();

                if (PolylinePoints.Count == 2)
                    this.urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Ligne.png";

                return true;
            }

            return false;
        }

        /// <summary>
        /// fonction qui sauvegarde les modifications de la forme (pour le undo / redo)
        /// </summary>
        private void SauvegarderEtat()
        {
            ChangeRepresentationPolylignePolygone creation = new ChangeRepresentationPolylignePolygone();
            creation.Action = ActionType.Insert;
            creation.Forme = this;
            ImageIR.Historique.InsertObjectforUndoRedo(creation);
        }

        /// <summary>
        /// Fonction qui ajoute les thumbs de resize et move pour la réplication
        /// </summary>
        private void AjoutResizeMoveThumb()
        {
            Style move = Application.Current.TryFindResource(typeof(MoveThumbPolyline)) as Style;

            if (move != null)
            {
                ((PolylineContentControl)FormeVue).MoveControl = new MoveThumbPolyline();

                ((PolylineContentControl)FormeVue).MoveControl.DataContext = this;

                ((PolylineContentControl)FormeVue).MoveControl.Style = move;

                ((PolylineContentControl)FormeVue).MoveControl.Cursor = Cursors.SizeAll;

                ((PolylineContentControl)FormeVue).CanvasForme.Children.Add(((PolylineContentControl)FormeVue).MoveControl);
            }

            Style resize = Application.Current.TryFindResource(typeof(ResizeThumbPolyline)) as Style;

            if (resize != null)
            {
                int i = 0;
                foreach (Point p in PolylinePoints)
                {
                    // Handle size scales with the smaller side of the preview image, divided by
                    // 200.
                    double tailleThumb = (double)Application.Current.Resources["HauteurLargeurThumbResize"] * Math.Min(ImageIR.ApercuImage.Width, ImageIR.ApercuImage.Height) / 200.0;

                    ResizeThumbPolyline resizeControl = new ResizeThumbPolyline();
                    // The Tag holds the index of the point this handle moves.
                    resizeControl.Tag = i;
                    // The margin offsets the handle by its size so it sits around the point.
                    resizeControl.Margin = new Thickness(p.X - tailleThumb, p.Y - tailleThumb, 0, 0);
                    resizeControl.Style = resize;

                    ((PolylineContentControl)FormeVue).ListePointControl.Add(resizeControl);

                    ((PolylineContentControl)FormeVue).CanvasForme.Children.Add(resizeControl);

                    i++;
                }
            }

            // Records the right-click position so the context-menu command can place a cursor
            // there.
            this.imageIR.FormeCanvasViewModel.FormeCanvas.PreviewMouseRightButtonDown += ClicDroitRecupPoint;
        }

        public override void CreateFormeUp(MouseEventArgs e)
        {}

        public override void CreerVisuel()
        {
            PositionnementFormeVue();
            GestionNomForme();
            AjoutResizeMoveThumb();

            if (PolylinePoints.Count == 2)
            {
                this.urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Ligne.png";

                foreach (VernierModel vernier in ((PolylineModel)formeModel).Verniers)
                {
                    // Rebuilds each stored cursor (with its stored model) from its percentage along
                    // the line rather than from a screen point.
                    this.InstancierEtAjouterVernier(Mesures.GetVernierPoint(PolylinePoints[0],PolylinePoints[1], vernier.Pourcentage), vernier);
                }
            }

            // Reopens the chart if it was open when the shape was saved.
            if (this.formeModel.GrapheAssocieOuvert)
                DoGenererGraphique();
        }

        #endregion
    }
}
