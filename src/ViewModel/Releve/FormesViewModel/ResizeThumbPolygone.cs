/*
 * Lets the user drag one polygon vertex, chosen by the thumb's Tag as an index: each drag step
 * moves that vertex inside the canvas, hides the thumb and reruns the polygon's calculations, and
 * the end of the drag shows the thumb again centred on the vertex.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class ResizeThumbPolygone : ThumbPointView
    {
        private int tag;
        private ObservableCollection<Point> pointsPolygone;

        protected override void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (formeVM is PolygoneViewModel polygone)
            {
                if (formeVM.ImageIR.FormeCanvasViewModel is FormeCanvasViewModel formeCanvasViewModel )
                {
                    pointsPolygone = polygone.PolygonePoints;
                    tag = Int32.Parse(base.Tag.ToString());

                    var oldPoint = pointsPolygone[tag];

                    // The event change minus the one kept from the previous step gives only the
                    // movement since then: 14 now after 10 before moves the vertex 4 pixels,
                    // clamped to 0..ActualWidth.
                    var left = Math.Min(Math.Max(oldPoint.X + e.HorizontalChange - xChange, 0), formeCanvasViewModel.FormeCanvas.ActualWidth);
                    var top = Math.Min(Math.Max(pointsPolygone[tag].Y + e.VerticalChange - yChange, 0), formeCanvasViewModel.FormeCanvas.ActualHeight);

                    pointsPolygone[tag] = new Point(left, top);
                    this.Opacity = 0;
                }
                polygone.LancerCalculs();
            }
            xChange = e.HorizontalChange;
            yChange = e.VerticalChange;
        }

        protected override void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Only set once a drag step found a polygon inside a FormeCanvasViewModel; until then,
            // completing a drag does nothing here.
            if (pointsPolygone != null)
            {
                base.ResizeThumb_DragCompleted(sender, e);
                var tailleThumb = ((double)Application.Current.Resources["HauteurLargeurThumbResize"]) * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;
                this.Opacity = 1;
                this.Margin = new Thickness(pointsPolygone[tag].X - tailleThumb, pointsPolygone[tag].Y - tailleThumb, 0, 0);
            }
        }
    }
}
