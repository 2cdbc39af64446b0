using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Rectangle area shape; each geometry setter recomputes the covered pixels and the temperature
    /// statistics.
    /// </summary>
    class RectangleViewModel : SurfaceViewModel
    {

        // Rectangle
        public double RectangleWidth
        {
            get
            {
                return ((RectangleModel)formeModel).RectangleWidth;
            }
            set
            {
                ((RectangleModel)formeModel).RectangleWidth = value;
                OnPropertyChanged("RectangleWidth");

                // Must come before the TempMin, TempMax and TempMoy notifications, which read the
                // recomputed covered points.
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
        public double RectangleHeight
        {
            get
            {
                return ((RectangleModel)formeModel).RectangleHeight;
            }
            set
            {
                ((RectangleModel)formeModel).RectangleHeight = value;
                OnPropertyChanged("RectangleHeight");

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
        public Point RectanglePointTopLeft
        {
            get
            {
                return ((RectangleModel)formeModel).RectanglePointTopLeft;
            }
            set
            {
                ((RectangleModel)formeModel).RectanglePointTopLeft = value;
                OnPropertyChanged("RectanglePointTopLeft");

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
        /// A null model means a freshly drawn rectangle; a supplied one is reloaded, and the flag
        /// passed to the base says so.
        /// </summary>
        public RectangleViewModel(ImageIRViewModel imageIR, FormeModel forme = null) 
            : base((forme != null) ? forme : new RectangleModel(), imageIR, (forme != null) ? true : false)
        {
            //Baptisation de la forme
            // Si la forme vient d'être créée alors on donne un nom à la forme
            if ((forme == null) || (Nom == null) || (Nom.Length == 0))
            {
                // The counter grows only when a name is generated, so names kept from reloaded
                // shapes are not consumed.
                Nom = "R" + imageIR.NbRectangle;
                imageIR.NbRectangle++;
            }

            //URL de l'icone de la forme : (barre d'outils + valeurs forme)
            urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Rectangle.png";
        }

        //Méthodes de création des formes sur le canvas
        public override void CreerVisuel()
        {
            // A new view is built on every call, so calling this twice leaves two views on the
            // canvas.
            FormeVue = new SurfaceContentControlView();
            FormeVue.DataContext = this;

            //Ajout sur le canvas
            ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);

            //On récupère les coordonnées et dimensions et de la forme
            double hauteur = ((RectangleModel)FormeModel).RectangleHeight;
            double largeur = ((RectangleModel)FormeModel).RectangleWidth;
            Canvas.SetLeft(FormeVue, ((RectangleModel)FormeModel).RectanglePointTopLeft.X);
            Canvas.SetTop(FormeVue, ((RectangleModel)FormeModel).RectanglePointTopLeft.Y);
            Canvas.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);

            // On positionne la forme
            CreerBindingEtStyleRectangle();

            // Size is applied from locals read before the bindings were created, so the view takes
            // the model's stored size.
            FormeVue.Height = hauteur;
            FormeVue.Width = largeur;

            // Reopens the histogram that was open when the rectangle was saved.
            if (formeModel.GrapheAssocieOuvert)
            {
                DoGenererGraphique();
            }
        }
    }
}
