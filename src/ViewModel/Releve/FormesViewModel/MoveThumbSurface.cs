/*
 * Drags an ellipse or rectangle by moving its view on the canvas, clamped so it stays inside, then
 * writes the new top-left corner back to the matching view model.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WeldaTix.Model;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class MoveThumbSurface : MoveThumb
    {
        // ------------------------------------------------------------------------
        // G E S T I O N   E V E N E M E N T S
        // ------------------------------------------------------------------------
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (suppression == false)
            {
                if (formeVM != null)
                {
                    FormeCanvasViewModel formeCanvas = formeVM.ImageIR.FormeCanvasViewModel;
                    if (formeCanvas != null)
                    {
                        // With a margin of 0, the allowed left range is [0, canvas width − thumb
                        // width], and the same applies vertically.
                        int margeRC = 0;

                        //Deplacement du thumb
                        double newAbscisse = Math.Min(Math.Max(Canvas.GetLeft(formeVM.FormeVue) + e.HorizontalChange, -margeRC), formeCanvas.FormeCanvas.ActualWidth - margeRC - this.ActualWidth);
                        // Each event adds the reported change directly to the view's current
                        // position, without using xChange. The thumb's own size serves as the
                        // shape's size: with a canvas 400 wide and a thumb 50 wide, left 340 plus
                        // 30 is clamped to 350.
                        double newOrdonnee = Math.Min(Math.Max(Canvas.GetTop(formeVM.FormeVue) + e.VerticalChange, -margeRC), formeCanvas.FormeCanvas.ActualHeight - margeRC - this.ActualHeight);

                        Canvas.SetLeft(formeVM.FormeVue, newAbscisse);
                        Canvas.SetTop(formeVM.FormeVue, newOrdonnee);
                        SurfaceViewModel surfaceVM = formeVM as SurfaceViewModel;
                        if (surfaceVM != null)
                        {
                            // Only the ellipse and rectangle view models receive the new corner; a
                            // surface view model that is neither keeps only the moved view.
                            EllipseViewModel ellipseVM = surfaceVM as EllipseViewModel;
                            RectangleViewModel rectVM = surfaceVM as RectangleViewModel;
                            if (ellipseVM != null)
                            {
                                ellipseVM.EllipsePointTopLeft = new Point(newAbscisse, newOrdonnee);
                            }
                            else if (rectVM != null)
                            {
                                rectVM.RectanglePointTopLeft = new Point(newAbscisse, newOrdonnee);
                            }

                        }
                    }
                }
            }
        }
    }
}
