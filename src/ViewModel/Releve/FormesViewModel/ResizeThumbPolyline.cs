/*
 * Lets the user drag one polyline point, chosen by the thumb's Tag as an index: each step moves
 * that point inside the canvas, re-places every vernier along the segment between the first two
 * points and reruns the polyline's calculations. The thumb is hidden during the drag and shown
 * again, centred on the point, when it ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using WeldaTix.Model;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class ResizeThumbPolyline : ThumbPointView
    {
        private int tag;
        private ObservableCollection<Point> pointsPolyligne;

        protected override void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Half-size used to centre each vernier control on its point, scaled to the smaller
            // image side: a resource value of 10 on a 400 by 300 image gives 15.
            var tailleVernier = ((double)Application.Current.Resources["HauteurLargeurVernier"]) * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;
            if (formeVM is PolylineViewModel polyline)
            {
                if (formeVM.ImageIR.FormeCanvasViewModel is FormeCanvasViewModel formeCanvasViewModel)
                {
                    pointsPolyligne = polyline.PolylinePoints;
                    tag = Int32.Parse(base.Tag.ToString());

                    var oldPoint = pointsPolyligne[tag];

                    // Subtracting the change kept from the previous step leaves only the movement
                    // since then, clamped inside the canvas.
                    var left = Math.Min(Math.Max(oldPoint.X + e.HorizontalChange - xChange, 0), formeCanvasViewModel.FormeCanvas.ActualWidth);
                    var top = Math.Min(Math.Max(pointsPolyligne[tag].Y + e.VerticalChange - yChange, 0), formeCanvasViewModel.FormeCanvas.ActualHeight);

                    pointsPolyligne[tag] = new Point(left, top);
                    this.Opacity = 0;
                }

                if (polyline.VernierViewModels != null)
                {
                    for (var i = 0; i < polyline.VernierViewModels.Count; i++)
                    {
                        // Only points 0 and 1 are used, so the polyline needs at least two points;
                        // each vernier keeps its percentage along that segment and gets its new
                        // coordinates and endpoints.
                        var newVernierPoint = Mesures.GetVernierPoint(polyline.PolylinePoints[0], polyline.PolylinePoints[1], polyline.VernierViewModels[i].Pourcentage);
                        Canvas.SetLeft(polyline.VernierViewModels[i].VernierVue.VernierControl, newVernierPoint.X - tailleVernier);
                        Canvas.SetTop(polyline.VernierViewModels[i].VernierVue.VernierControl, newVernierPoint.Y - tailleVernier);
                        polyline.VernierViewModels[i].CoordoneVernier = newVernierPoint;
                        polyline.VernierViewModels[i].P1 = polyline.PolylinePoints[0];
                        polyline.VernierViewModels[i].P2 = polyline.PolylinePoints[1];
                    }
                }
                polyline.LancerCalculs();
            }
            xChange = e.HorizontalChange;
            yChange = e.VerticalChange;
        }

        protected override void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            base.ResizeThumb_DragCompleted(sender, e);
            var tailleThumb = ((double)Application.Current.Resources["HauteurLargeurThumbResize"]) * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;
            this.Opacity = 1;
            // Opacity is restored even if no step ran, but the margin only moves when a point was
            // dragged.
            if (pointsPolyligne != null)
            {
                this.Margin = new Thickness(pointsPolyligne[tag].X - tailleThumb, pointsPolyligne[tag].Y - tailleThumb, 0, 0);
            }
        }
    }
}
