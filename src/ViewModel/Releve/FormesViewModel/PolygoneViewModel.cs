/*
 * Builds a polygon region on an infrared image one vertex at a time. The first click on the canvas
 * creates a preview polyline whose trailing point follows the mouse, and each later click on that
 * trailing point fixes it and starts a new one. CreateFormeContentTemplate then drops the trailing
 * point, copies the vertices into the model, adds move and per-vertex resize thumbs, recomputes
 * temperatures and records an insert in the undo history. numeroPoint and nbLeftButtonPressed are
 * the state shared by the down and move handlers. CreerVisuel rebuilds the same visuals from a
 * model whose points are already filled.
 */
using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class PolygoneViewModel : SurfaceViewModel
    {
        #region Création de la forme

        /// <summary>
        /// Index of the trailing preview point that CreateFormeMove drags. It equals the preview
        /// polyline's point count minus one.
        /// </summary>
        public int numeroPoint = 0;
        /// <summary>
        /// Set to 1 when a vertex is fixed and reset to 0 by the next mouse move, so repeated
        /// clicks without moving add no further points.
        /// </summary>
        public int nbLeftButtonPressed = 0;

        #endregion

        public ObservableCollection<Point> PolygonePoints
        {
            get
            {
                return ((PolygoneModel)formeModel).PolygonePoints;
            }
        }

        /// <summary>
        /// When no model is passed, a new PolygoneModel is created and the base is told it is not
        /// yet built. A passed model is treated as already created.
        /// </summary>
        public PolygoneViewModel(ImageIRViewModel imageIR, FormeModel forme = null)
            : base(((forme == null) ? new PolygoneModel() : forme), imageIR, (forme == null ? false : true))
        {
            FormeVue = new PolygoneContentControlView();
            FormeVue.DataContext = this;
            // Unnamed shapes get "P" plus the image's polygon counter, which is then bumped. For
            // example, the counter at 3 gives "P3" and becomes 4.
            if (forme == null || Nom == null || Nom.Length==0)
            {
                Nom = "P" + imageIR.NbPolygone;
                imageIR.NbPolygone+=1;
            }
            urlIcon = "pack://application:,,,/WeldaTix;component/Ressources/Icones/Polygone.png";
        }

        /// <summary>
        /// The CalculPoints and TempMoy notifications are what SurfaceViewModel listens to in order
        /// to refresh an open histogram.
        /// </summary>
        public void LancerCalculs()
        {
            CalculPointsRecouvert();
            OnPropertyChanged("CalculPoints");
            OnPropertyChanged("PolygonePoints");
            OnPropertyChanged("TempMin");
            OnPropertyChanged("TempMax");
            OnPropertyChanged("TempMoy");
            // Flags the image so its screenshot with shapes is regenerated.
            ImageIR.ScreenshotImageFormesRefresh = true;
        }

        /// <summary>
        /// Création de la forme polygone.
        /// Pour créer cette forme, il faut cliquer puis déplacer la souris. Le polygone suit le mouvement de la souris. Si l'on
        /// clique ensuite le point reste. On continue à déplacer la souris mais le polygone reste point est réalisé lors du dernier
        /// clic. Cette forme fonctionne donc en MouseDown MouseMove MouseDown.
        /// </summary>
        /// <param name="e">Evenement de la souris.</param>
        /// <param name="typeForme">Type de la forme (Surface, quelque soit le type).</param>
        public override void CreateFormeDown(MouseButtonEventArgs e, FormesTypes typeForme)
        {
            ImageIR.FormeCanvasViewModel.UnSelectAll();
            Point position = e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas);
            // Only clicks landing on the bare shape canvas count, not clicks on an existing shape
            // or thumb.
            if (e.Source == ImageIR.FormeCanvasViewModel.FormeCanvas)
            {
                // First click: the polyline gets two identical points. The second one is the
                // trailing point that mouse moves will drag.
                if (((PolygoneContentControlView)FormeVue).Polyligne == null)
                {
                    Point newPoint = position;
                    ((PolygoneContentControlView)FormeVue).Polyligne = new Polyline();
                    ((PolygoneContentControlView)FormeVue).Polyligne.Points.Add(position);
                    ((PolygoneContentControlView)FormeVue).Polyligne.Points.Add(newPoint);
                    ((PolygoneContentControlView)FormeVue).Polyligne.Style=Application.Current.Resources["FormeCreationStyle"] as Style;
                    ((PolygoneContentControlView)FormeVue).CanvasForme.Children.Add(((PolygoneContentControlView)FormeVue).Polyligne);
                    // The name label is set up now, so it is shown while the polygon is still
                    // being drawn.
                    PositionnementFormeVue();
                    GestionNomForme();
                    // numeroPoint becomes 1, the index of the trailing point.
                    numeroPoint++;
                    e.Handled = true;
                    return;
                }
                else
                {
                    // A click fixes a vertex only at the trailing point's current spot and only
                    // once per move. For example, with points [A,B] and numeroPoint 1, a click at
                    // B gives [A,B,B] with numeroPoint 2.
                    if (position == ((PolygoneContentControlView)FormeVue).Polyligne.Points[numeroPoint] && nbLeftButtonPressed==0)
                    {
                        ((PolygoneContentControlView)FormeVue).Polyligne.Points.Add(position);
                        numeroPoint++;
                        nbLeftButtonPressed = 1;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The view covers the shape canvas from its origin, because the vertices are already in
        /// canvas coordinates. It is given the highest z-index so it draws on top of the other
        /// shapes.
        /// </summary>
        private void PositionnementFormeVue()
        {
            FormeVue.Content = ((PolygoneContentControlView)FormeVue).CanvasForme;
            Canvas.SetLeft(FormeVue, 0);
            Canvas.SetTop(FormeVue, 0);
            Panel.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);
            ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);
            ImageIR.FormeCanvasViewModel.Zindexmax++;
        }

        /// <summary>
        /// The name label's left and top are bound to the first model vertex, so the label follows
        /// vertex 0 when the polygon is moved or reshaped.
        /// </summary>
        private void GestionNomForme()
        {
            Border decorateur = AjoutDesignNomForme();
            Binding bind = new Binding("PolygonePoints[0].X") { Source = this };
            decorateur.SetBinding(Canvas.LeftProperty, bind);
            bind = new Binding("PolygonePoints[0].Y") { Source = this };
            decorateur.SetBinding(Canvas.TopProperty, bind);
            bind = new Binding("Nom") { Source = this };
            ((PolygoneContentControlView)FormeVue).NomForme.SetBinding(TextBlock.TextProperty, bind);
        }

        /// <summary>
        /// Wraps the view's name text block in a styled border, adds it to the shape's own canvas
        /// and returns it so its position can be bound.
        /// </summary>
        private Border AjoutDesignNomForme()
        {
            Border decorateur = new Border();
            decorateur.Style = Application.Current.Resources["ContourNomFormeStyle"] as Style;
            ((PolygoneContentControlView)FormeVue).NomForme.Style = Application.Current.Resources["TextBlockNomFormeStyle"] as Style;
            decorateur.Child = ((PolygoneContentControlView)FormeVue).NomForme;
            ((PolygoneContentControlView)FormeVue).CanvasForme.Children.Add(decorateur);
            return decorateur;
        }

        /// <summary>
        /// Création de la forme polygone.
        /// Le polygone suit le mouvement de la souris. Si l'on clique ensuite le point reste. On continue alors à
        /// déplacer la souris mais le polygone reste point est réalisé lors du dernier clic.
        /// Cette forme fonctionne donc en MouseDown MouseMove MouseDown.
        /// </summary>
        /// <param name="e">Evenement de la souris.</param>
        public override void CreateFormeMove(MouseEventArgs e)
        {
            // Moves before the first click are ignored.
            if (((PolygoneContentControlView)FormeVue).Polyligne == null)
            {
                return;
            }
            // Re-arms the click guard so the next click can fix a vertex.
            nbLeftButtonPressed = 0;
            ((PolygoneContentControlView)FormeVue).Polyligne.Points[numeroPoint] = e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas);
            e.Handled = true;
        }

        /// <summary>
        /// Génération de la forme terminée et des blocs de modifications associés.
        /// </summary>
        public override bool CreateFormeContentTemplate()
        {
            base.CreateFormeContentTemplate();
            // The last point is the trailing preview point. Keeping it requires more than three
            // points in total, so at least three remain after it is removed. For example, three
            // clicks give [A,B,C,C], and index 3 passes.
            int index = ((PolygoneContentControlView)FormeVue).Polyligne.Points.Count - 1;
            if (index > 2)
            {
                ((PolygoneContentControlView)FormeVue).Polyligne.Points.RemoveAt(index);
                ((PolygoneContentControlView)FormeVue).CanvasForme.Children.Remove(((PolygoneContentControlView)FormeVue).Polyligne);
                // With construction true the vertices are copied into the model's PolygonePoints,
                // so this runs before the recalculation and the history entry.
                AjoutResizeMoveThumb(true, ((PolygoneContentControlView)FormeVue).Polyligne.Points);
                LancerCalculs();
                DoGrandeursPhysiques(false);
                // Only a completed polygon is recorded in the undo history.
                SauvegarderEtat();
                return true;
            }
            else
            {
                // Returns false and leaves the preview in place so the caller can react.
                MessageBox.Show("Nombre de points insuffisant");
                return false;
            }
        }

        /// <summary>
        /// Génération des blocs de modification de la forme-re-dimensionnement et déplacement.
        /// </summary>
        private void AjoutResizeMoveThumb(Boolean construction, System.Windows.Media.PointCollection liste)
        {
            // Builds one move thumb for the whole shape and one resize thumb per vertex. Each of
            // these thumbs is added only when its style resource exists.
            int i;
            ResizeThumbPolygone resizeControl;
            ((PolygoneContentControlView)FormeVue).MoveControl = new MoveThumbPolygone();
            ((PolygoneContentControlView)FormeVue).MoveControl.DataContext = this;
            Style controlStyle = Application.Current.TryFindResource(typeof(MoveThumbPolygone)) as Style;
            if (controlStyle != null)
            {
                ((PolygoneContentControlView)FormeVue).MoveControl.Style = controlStyle;
                ((PolygoneContentControlView)FormeVue).MoveControl.Cursor = System.Windows.Input.Cursors.SizeAll;
                ((PolygoneContentControlView)FormeVue).CanvasForme.Children.Add(((PolygoneContentControlView)FormeVue).MoveControl);
            }
           
            // Parcours de tous les endroits où il faut mettre un ResizeThumb pour la forme
            i = 0;
            // The copy into the model happens inside this branch, so it depends on the resize
            // thumb style being found.
            Style resizeStyle = Application.Current.TryFindResource(typeof(ResizeThumbPolygone)) as Style;
            if (resizeStyle != null)
            {
                // The model's own collection is used, so the additions below update the bound name
                // label and the model directly.
                ObservableCollection<Point> pointsPolygone = this.PolygonePoints;
                foreach (Point p in liste)
                {
                    if (construction)
                    {
                        pointsPolygone.Add(p);
                    }
                    // Thumb size scales with the smaller image side. For example, a resource of 4
                    // on a 640×480 preview gives 4 × 480 / 200 = 9.6.
                    double tailleThumb = (double)Application.Current.Resources["HauteurLargeurThumbResize"] * Math.Min(ImageIR.ApercuImage.Width, ImageIR.ApercuImage.Height) / 200;
                    resizeControl = new ResizeThumbPolygone();
                    // The tag holds the vertex index, so a resize thumb can tell which point it
                    // controls.
                    resizeControl.Tag = i;
                    // The thumb is shifted up and left by tailleThumb from its vertex.
                    resizeControl.Margin = new Thickness(p.X - tailleThumb, p.Y - tailleThumb, 0, 0);
                    resizeControl.Style = resizeStyle;
                    ((PolygoneContentControlView)FormeVue).ListePointControl.Add(resizeControl);
                    ((PolygoneContentControlView)FormeVue).CanvasForme.Children.Add(resizeControl);
                    i++;
                }
            }
        }

        /// <summary>
        /// Sauvegarde de l'état de la forme dans l'historique.
        /// </summary>
        private void SauvegarderEtat()
        {
            // The history entry keeps a reference to this view model, not to a copy of its points.
            ChangeRepresentationPolylignePolygone historique = new ChangeRepresentationPolylignePolygone();
            historique.Action = HistoriqueActions.ActionType.Insert;
            historique.Forme = this;
            ImageIR.Historique.InsertObjectforUndoRedo(historique);
        }

        /// <summary>
        /// Left empty so that releasing the button does not run SurfaceViewModel's rectangle and
        /// ellipse finishing logic. A polygon is completed through CreateFormeContentTemplate
        /// instead.
        /// </summary>
        public override void CreateFormeUp(MouseEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the visuals of a polygon whose model already holds its vertices, for example a
        /// reloaded shape.
        /// </summary>
        public override void CreerVisuel()
        {
            PositionnementFormeVue();
            GestionNomForme();
            // The points are passed as a new collection and construction is false, so the model's
            // vertices are read but not added again.
            AjoutResizeMoveThumb(false, new System.Windows.Media.PointCollection(PolygonePoints));
            // Reopens the histogram window if it was open when the model was saved.
            if (formeModel.GrapheAssocieOuvert)
            {
                DoGenererGraphique();
            }
        }

    }
}
