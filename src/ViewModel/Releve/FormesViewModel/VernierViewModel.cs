using System;
using System.Linq;

using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.Model;
using WeldaTix.Model.Formes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// A cursor that slides along a line segment from P1 to P2. Its position is kept as a
    /// percentage in VernierModel, and the owning polyline is notified on every change.
    /// </summary>
    class VernierViewModel : ViewModelBase
    {
        #region Parametres
        private VernierContentControlView vernierVue;
        public Point P1;
        public Point P2;
        public Point CoordoneVernier;

        public Canvas CanvasLigne;
        public PolylineViewModel PolyligneViewModel { get; set; }

        public VernierContentControlView VernierVue
        {
            get { return vernierVue; }
            set
            {
                vernierVue = value;
                OnPropertyChanged("VernierVue");
            }
        }
        /// <summary>
        /// Every assignment, including the one made by CreateFormeDown, calls back into the
        /// polyline. PolyligneViewModel must therefore be set first.
        /// </summary>
        public double Pourcentage
        {
            get { return vernierModel.Pourcentage; }
            set {
                vernierModel.Pourcentage = value;
                OnPropertyChanged("Pourcentage");
                PolyligneViewModel.OnCollectionChangedVernier(null,null);
            }
        }
        public VernierModel VernierModel
        {
            get { return vernierModel; }
            set
            {
                vernierModel = value;
                OnPropertyChanged("VernierModel");
            }
        }

        private VernierModel vernierModel = new VernierModel(0);
        #endregion
        

        #region Constructors
        public VernierViewModel(Point pointVernier, Point p1, Point p2, Canvas canvasLigne, PolylineViewModel polyligneViewModel, VernierModel vernierModel = null)
        {
            //Vernier sauvegardé : on garde son modèle (celui de la liste Verniers de la polyligne)
            if (vernierModel != null)
                this.vernierModel = vernierModel;

            //On recupere la polyligne model
            PolyligneViewModel = polyligneViewModel;

            //On recupere les commande commune
            CoordoneVernier = pointVernier;
            CanvasLigne = canvasLigne;

            //On déduit les parametres
            P1 = p1;
            P2 = p2;

            // The view is created here; CreateFormeDown computes the percentage once the point is
            // snapped onto the line.
            VernierVue = new VernierContentControlView();
            VernierVue.DataContext = this;
           
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Snaps the clicked point onto the segment with Mesures.CorrectionVernier (the percentage
        /// is computed from the snapped point), then places a
        /// styled thumb centred on it. If the style is missing, no thumb is added, but the empty
        /// view is still placed on the line's canvas.
        /// </summary>
        public void CreateFormeDown(Point p)
        {
            CoordoneVernier = Mesures.CorrectionVernier(P1, P2, p);
            CalculPourcentage();
            
            VernierVue.VernierControl = new MoveThumbVernier();
            VernierVue.VernierControl.DataContext = this;

            Style style = Application.Current.TryFindResource(typeof(MoveThumbVernier)) as Style; //On trouve le style a appliquer pour notre curseur
            if (style != null)
            {
                
                //taille du point par rapport à l'image affichée
                double size = (double)Application.Current.Resources["HauteurLargeurVernier"] * Math.Min(PolyligneViewModel.ImageIR.ApercuImage.Width, PolyligneViewModel.ImageIR.ApercuImage.Height) / 200;

                VernierVue.VernierControl.Style = style;
                VernierVue.VernierControl.Cursor = Cursors.Hand;
                Canvas.SetLeft(VernierVue.VernierControl, CoordoneVernier.X - size);//permet de placer le marqueur (curseur de souris sur croix)
                Canvas.SetTop(VernierVue.VernierControl, CoordoneVernier.Y - size);//permet de placer le marqueur (curseur de souris sur croix)
                // Uses the highest z-index from the canvas view model so the cursor is drawn above
                // the shapes.
                Canvas.SetZIndex(VernierVue.VernierControl, PolyligneViewModel.ImageIR.FormeCanvasViewModel.Zindexmax);
                VernierVue.CanvasVernier.Children.Add(VernierVue.VernierControl);//permet d'ajouter le Thumb en le stylisant en "Marqueur"
            }// ajout des parametres pour le vernierView

            VernierVue.Content = VernierVue.CanvasVernier;
            Canvas.SetLeft(VernierVue, 0);
            Canvas.SetTop(VernierVue, 0);
            Canvas.SetZIndex(VernierVue, PolyligneViewModel.ImageIR.FormeCanvasViewModel.Zindexmax);
            CanvasLigne.Children.Add(VernierVue);
            
            
        }

        /// <summary>
        /// Derives the percentage from where CoordoneVernier falls between P1 and P2. The setter
        /// then notifies the polyline.
        /// </summary>
        public void CalculPourcentage()
        {
            Pourcentage = Mesures.GetPourcentageVernierByPoint(P1, P2, CoordoneVernier); 
        }

        #endregion



    }
}
