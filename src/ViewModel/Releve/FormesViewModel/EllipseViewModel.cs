using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Ellipse area shape; each geometry setter recomputes the covered pixels and the temperature
    /// statistics. It shares the rectangle's view type.
    /// </summary>
    class EllipseViewModel : SurfaceViewModel
    {

        // Ellipse
        public double EllipseWidth
        {
            get
            {
                return ((EllipseModel)formeModel).EllipseWidth;
            }
            set
            {
                ((EllipseModel)formeModel).EllipseWidth = value;
                OnPropertyChanged("EllipseWidth");

                // Must come before the temperature notifications, which read the recomputed
                // covered points.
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
        public double EllipseHeight
        {
            get
            {
                return ((EllipseModel)formeModel).EllipseHeight;
            }
            set
            {
                ((EllipseModel)formeModel).EllipseHeight = value;
                OnPropertyChanged("EllipseHeight");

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
        public Point EllipsePointTopLeft
        {
            get
            {
                return ((EllipseModel)formeModel).EllipsePointTopLeft;
            }
            set
            {
                ((EllipseModel)formeModel).EllipsePointTopLeft = value;
                OnPropertyChanged("EllipsePointTopLeft");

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
        /// A null model means a freshly drawn ellipse; a supplied model is reloaded, and the flag
        /// passed to the base says which.
        /// </summary>
        public EllipseViewModel(ImageIRViewModel imageIR, FormeModel forme = null) 
            : base((forme != null) ? forme : new EllipseModel(), imageIR, (forme != null) ? true : false)
        {
            //Baptisation de la forme
            // Si la forme vient d'être créée alors on donne un nom à la forme
            if ((forme == null) || (Nom == null) || (Nom.Length == 0))
            {
                // The counter grows only when a name is generated, so names from loaded shapes are
                // preserved and not reused.
                Nom = "E" + imageIR.NbEllipse;
                imageIR.NbEllipse++;
            }

            //URL de l'icone de la forme : (barre d'outils + valeurs forme)
            urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Ellipse.png";
        }

        //Méthodes de création des formes sur le canvas
        public override void CreerVisuel()
        {
            // A new view is created on each call.
            FormeVue = new SurfaceContentControlView();
            FormeVue.DataContext = this;

            //Ajout sur le canvas

            ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);

            //On récupère les coordonnées et dimensions et de la forme
                double hauteur = ((EllipseModel)FormeModel).EllipseHeight;
                double largeur = ((EllipseModel)FormeModel).EllipseWidth;
                Canvas.SetLeft(FormeVue, ((EllipseModel)FormeModel).EllipsePointTopLeft.X);
                Canvas.SetTop(FormeVue, ((EllipseModel)FormeModel).EllipsePointTopLeft.Y);
                Canvas.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);

                // On positionne la forme
                CreerBindingEtStyleEllipse();

                // Size comes from values read before the bindings were created.
                FormeVue.Height = hauteur;
                FormeVue.Width = largeur;

            // Reopens the histogram that was open when the ellipse was saved.
            if (formeModel.GrapheAssocieOuvert)
            {
                DoGenererGraphique();
            }
        }
    }
}
