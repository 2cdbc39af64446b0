using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;



namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// View model for a single point shape; it has no area, so it offers no graph and its min, max
    /// and mean temperatures all come from one pixel.
    /// </summary>
    class PointViewModel : FormeViewModel
    {

        // Point
        public Point Point
        {
            get
            {
                return ((PointModel)formeModel).Point;
            }
            set
            {
                ((PointModel)formeModel).Point = value;
                // Order matters: the covered points are recomputed before TempMin, TempMax and
                // TempMoy are raised, so bindings read values for the new position.
                OnPropertyChanged("Point");
                this.CalculPointsRecouvert();
                OnPropertyChanged("CalculPoints");

                /// #Ini_Temp ///
                OnPropertyChanged("TempMin");
                OnPropertyChanged("TempMax");
                OnPropertyChanged("TempMoy");
                // Stérile pour le point mais pas pour l'ellipse et le rectangle
                // Associé au Point pour rafraichir la pastille de distance palette si besoin
                ImageIR.ScreenshotImageFormesRefresh = true;
            }
        }

        /// <summary>
        /// A null model means a shape drawn by the user; a given model means one being reloaded,
        /// and the third base argument tells the base which case it is.
        /// </summary>
        public PointViewModel(ImageIRViewModel imageIR, FormeModel forme = null)
            : base((forme != null) ? forme : new PointModel(), imageIR, (forme != null) ? true : false)
        {
            // Instanciation du visuel pour MVVM
            FormeVue = new PointContentControlView();
            // The view binds to this view model, so it must exist before CreerVisuel reaches into
            // its NomForme and CanvasForme.
            FormeVue.DataContext = this;

            // Si la forme vient d'être créée alors on donne un nom à la forme
            if ((forme == null) || (Nom == null) || (Nom.Length == 0))
            {
                // Only new or unnamed shapes consume a number, so reloading named points leaves
                // NbPoint unchanged and names such as Pt0, Pt1 are not handed out twice in one
                // session.
                Nom = "Pt" + imageIR.NbPoint;
                imageIR.NbPoint++;
            }

            //URL de l'icone de la forme : (barre d'outils + valeurs forme)
            urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Point.png";
            // Runs after the name is set, and uses ImageIR, so the base constructor must already
            // have stored the image.
            creeListeProprieteAAfficher();
        }


        protected override bool CanDoGenererGraphique()
        {
            // A point covers one pixel, so there is nothing to plot and the graph command stays
            // disabled.
            return false;
        }

        public override void DoGenererGraphique()
        {
        }



        //Méthodes de création des formes sur le canvas

        public override void CreateFormeDown(MouseButtonEventArgs e, FormesTypes typeForme)
        {
            // Clique sur le canvas
            if (e.Source == ImageIR.FormeCanvasViewModel.FormeCanvas)
            {
                // Création du point
                CreerVisuelByPoint(e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas));

                //on capte cet évenement pour ne pas qu'il soit traîter par un autre évenement du canvas
                e.Handled = true;
            }
        }

        /// <summary>
        /// The model is written directly rather than through the Point property, since the visual
        /// does not exist yet; CreerVisuel sets Point again once bindings are in place.
        /// </summary>
        private void CreerVisuelByPoint(Point point)
        {
            // On met à jour le nouveau Point
            ((PointModel)formeModel).Point = point;
            CreerVisuel();
            //on indique que l'ont a créer une forme dans l'historique des actions 
            ChangeRepresentationPoint change = new ChangeRepresentationPoint();
            change.Action = ActionType.Insert;
            change.Forme = this;
            // Recorded last, once the shape is fully built, so an undo of this insert removes a
            // complete shape.
            ImageIR.Historique.InsertObjectforUndoRedo(change);
        }

        //Méthodes de création des formes sur le canvas (partagées avec les autres formes)
        private Border AjoutDesignNomForme()
        {
            // On recupère le style de la forme
            Border decorateur = new Border();

            // "as Style" yields null if the resource key is missing, and the border then keeps its
            // default look.
            decorateur.Style = Application.Current.Resources["ContourNomFormeStyle"] as Style;
            ((PointContentControlView)FormeVue).NomForme.Style = Application.Current.Resources["TextBlockNomFormeStyle"] as Style;
            decorateur.Child = ((PointContentControlView)FormeVue).NomForme;

            // On affiche l'entrée le textblock
            ((PointContentControlView)FormeVue).CanvasForme.Children.Add(decorateur);

            return decorateur;
        }

        //Méthodes de création des formes sur le canvas (Point)
        private void creeListeProprieteAAfficher()
        {
            //#SerialisationPersonnalise
            listeProprieteAAfficher.Clear();
            // Rows shown in the value table; Path is a binding path relative to this view model,
            // so renaming TempMin or GrandeursPhysiquesActuelles breaks these rows silently.
            listeProprieteAAfficher.Add(new ligneTableau()
            {
                Path = "TempMin",
                Nom = ImageIR.MainViewModel.RmReleve.GetString("Temperature"),
                Converter = new TemperatureConverter()
            });
            listeProprieteAAfficher.Add(new ligneTableau()
            {
                Path = "GrandeursPhysiquesActuelles.Emissivite",
                Nom = ImageIR.MainViewModel.RmReleve.GetString("Emissivite"),
                Converter = new EmissiviteConverter()
            });
            listeProprieteAAfficher.Add(new ligneTableau()
            {
                Path = "GrandeursPhysiquesActuelles.TempAmbiante",
                Nom = ImageIR.MainViewModel.RmReleve.GetString("TempératureAmbiante"),
                Converter = new TemperatureConverter()
            });

        }

        public override void CreateFormeMove(MouseEventArgs e)
        {

        }

        //Méthodes de création des formes sur le canvas
        public override void CreerVisuel()
        {
            Border decorateur = AjoutDesignNomForme();
            Binding binding;

            // Binding vers le nom du Point et la position de la forme
            binding = new Binding("Point.X");
            binding.Source = this;
            decorateur.SetBinding(Canvas.LeftProperty, binding);

            binding = new Binding("Point.Y");
            binding.Source = this;
            decorateur.SetBinding(Canvas.TopProperty, binding);

            binding = new Binding("Nom");
            binding.Source = this;
            ((PointContentControlView)FormeVue).NomForme.SetBinding(TextBlock.TextProperty, binding);

            // On positionne la forme
            Point = ((PointModel)formeModel).Point;

            // Création du visuel Point
            // Ajout de la forme
            ((PointContentControlView)FormeVue).PointContentControl = new MoveThumbPoint();

            ((PointContentControlView)FormeVue).PointContentControl.DataContext = this;

            // On recupère le style de la forme
            Style style = Application.Current.TryFindResource(typeof(MoveThumbPoint)) as Style;
            if (style != null)
            {
                ((PointContentControlView)FormeVue).PointContentControl.Style = style;
                ((PointContentControlView)FormeVue).PointContentControl.Cursor = Cursors.Hand;

                // Marche grâce au update layout dans CanvasForme_MouseDoubleClick de ImageIrView
                double LargeurThumb = (double)Application.Current.Resources["HauteurLargeurPoint"] * Math.Min(ImageIR.ApercuImage.Width, ImageIR.ApercuImage.Height) / 200;
                // The thumb is offset by its scale factor so it sits centred on the point.
                // Example: HauteurLargeurPoint 10 on a 400x300 preview gives 10*300/200 = 15
                // pixels on each side.
                Canvas.SetLeft(((PointContentControlView)FormeVue).PointContentControl, Point.X - LargeurThumb);
                Canvas.SetTop(((PointContentControlView)FormeVue).PointContentControl, Point.Y - LargeurThumb);
                Canvas.SetZIndex(((PointContentControlView)FormeVue).PointContentControl, ImageIR.FormeCanvasViewModel.Zindexmax);

                ((PointContentControlView)FormeVue).CanvasForme.Children.Add(((PointContentControlView)FormeVue).PointContentControl);
            }

            FormeVue.Content = ((PointContentControlView)FormeVue).CanvasForme;
            Canvas.SetLeft(FormeVue, 0);
            Canvas.SetTop(FormeVue, 0);
            Canvas.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);
            ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);

            // Incremented after use so every new shape is drawn above all earlier ones.
            ImageIR.FormeCanvasViewModel.Zindexmax++;

            //Désélectionne la forme si elle était sélectionnée
            ImageIR.FormeCanvasViewModel.UnSelectAll();

            EditableVisible = Visibility.Visible;//Sélectionne la forme

            // Physical values are computed only after the view is on the canvas and the shape is
            // selected.
            DoGrandeursPhysiques(false);
        }
    }
}
