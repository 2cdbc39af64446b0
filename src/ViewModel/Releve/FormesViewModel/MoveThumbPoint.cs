/*
 * Drags a single point shape, keeps it inside the canvas and moves the thumb along with it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WeldaTix.Model;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class MoveThumbPoint: MoveThumb
    {

        // ------------------------------------------------------------------------
        // G E S T I O N   E V E N E M E N T S
        // ------------------------------------------------------------------------
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (suppression == false)
            {
                // Offset from the point to the thumb's top-left corner: the resource value times
                // the smaller side of the preview image, divided by 200. For example, 2 × 480 /
                // 200 = 4.8 for a 640×480 preview.
                double perimetreVisee = (double)Application.Current.Resources["HauteurLargeurPoint"] * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;

                PointViewModel pointVM = formeVM as PointViewModel;
                if (pointVM != null)
                {
                    FormeCanvasViewModel formeCanvas = pointVM.ImageIR.FormeCanvasViewModel;
                    if (formeCanvas != null)
                    {
                        //Deplacement du thumb
                        double newAbscisse = pointVM.Point.X + e.HorizontalChange;
                        double newOrdonnee = pointVM.Point.Y + e.VerticalChange;
                        Point position = pointVM.Point;

                        // Clamps to the range [0, size − 0.001] so the point stays strictly inside
                        // the canvas. On a canvas 300 wide, X 298 plus a change of 10 gives
                        // 299.999.
                        newAbscisse = Math.Min(Math.Max(newAbscisse, 0), formeCanvas.FormeCanvas.ActualWidth - 0.001);
                        newOrdonnee = Math.Min(Math.Max(newOrdonnee, 0), formeCanvas.FormeCanvas.ActualHeight - 0.001);

                        // Point is a value type, so the copy is edited here and then assigned back
                        // through the setter below.
                        position.X = newAbscisse;
                        position.Y = newOrdonnee;

                        Canvas.SetLeft(this, newAbscisse - perimetreVisee);
                        Canvas.SetTop(this, newOrdonnee - perimetreVisee);

                        pointVM.Point = position;
                    }
                }
            }
        }
    }
}
