/*
 * Resizes a shape's view from an edge or corner thumb, the thumb's own alignment choosing which
 * sides move: Top or Left move that edge and the position, Bottom or Right move only the size, and
 * any other alignment leaves that axis alone. Each step limits shrinking to the view's MinWidth
 * and MinHeight, then keeps the shape inside the canvas before writing width, height and position
 * to the view and the top-left point to an ellipse or rectangle view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class ResizeThumbSurface : ResizeThumb
    {

        protected override void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {

            if (formeVM != null)
            {
                var verticalChange = 0.0;
                var horizontalChange = 0.0;

                Point FormeTopLeft = new Point(Canvas.GetLeft(formeVM.FormeVue), Canvas.GetTop(formeVM.FormeVue));
                double hauteur = formeVM.FormeVue.Height;
                double largeur = formeVM.FormeVue.Width;

                switch (this.VerticalAlignment)
                {
                    case VerticalAlignment.Bottom:
                        // Bottom edge: a height of 100 with MinHeight 20 grows to 130 when dragged
                        // down 30; dragged up 90, the change is capped at 80 and the height stops
                        // at 20.
                        verticalChange = Math.Min(-e.VerticalChange, formeVM.FormeVue.Height - formeVM.FormeVue.MinHeight);
                        hauteur = formeVM.FormeVue.Height - verticalChange > 0 ? formeVM.FormeVue.Height - verticalChange : 0;
                        break;
                    case VerticalAlignment.Top:
                        // Top edge: the top moves by the same amount the height loses, keeping the
                        // bottom fixed; a negative change grows the shape upward.
                        verticalChange = Math.Min(e.VerticalChange, formeVM.FormeVue.Height - formeVM.FormeVue.MinHeight);
                        FormeTopLeft.Y += verticalChange;
                        hauteur = formeVM.FormeVue.Height - verticalChange > 0 ? formeVM.FormeVue.Height - verticalChange : 0;
                        break;
                    default:
                        break;
                }

                switch (this.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        horizontalChange = Math.Min(e.HorizontalChange, formeVM.FormeVue.Width - formeVM.FormeVue.MinWidth);
                        FormeTopLeft.X += horizontalChange;
                        largeur = formeVM.FormeVue.Width - horizontalChange > 0 ? formeVM.FormeVue.Width - horizontalChange : 0;
                        break;
                    case HorizontalAlignment.Right:
                        horizontalChange = Math.Min(-e.HorizontalChange, formeVM.FormeVue.Width - formeVM.FormeVue.MinWidth);
                        largeur = formeVM.FormeVue.Width - horizontalChange > 0 ? formeVM.FormeVue.Width - horizontalChange : 0;
                        break;
                    default:
                        break;
                }

                System.Diagnostics.Trace.WriteLine(" VErtical changed : " + verticalChange + " , horizontal : " + horizontalChange);
                
                var formeCanvas = formeVM.ImageIR.FormeCanvasViewModel.FormeCanvas;
                bool mauvaisVertical = false, mauvaisHorizontal = false;
                if (formeCanvas != null)
                {
                    // Crossing the left side: the width grows by the current left so the right
                    // edge stays put, and the left is pinned to 0; with left 10, width 50 and a
                    // left drag of 25, width becomes 60 at left 0.
                    if (FormeTopLeft.X < 0)
                    {
                        formeVM.FormeVue.Width += Canvas.GetLeft(formeVM.FormeVue);
                        Canvas.SetLeft(formeVM.FormeVue, 0);
                        mauvaisHorizontal = true;
                        System.Diagnostics.Trace.WriteLine("cas 1 ! ");
                    }
                    if (FormeTopLeft.Y < 0)
                    {
                        formeVM.FormeVue.Height += Canvas.GetTop(formeVM.FormeVue);
                        Canvas.SetTop(formeVM.FormeVue, 0);
                        mauvaisVertical = true;
                        System.Diagnostics.Trace.WriteLine("cas 2 ! ");
                    }
                    // Checked with the new left, or the left already reset to 0 by the correction
                    // above, so a left edge dragged outward does not count as crossing the right.
                    if (Math.Max(FormeTopLeft.X, 0) + largeur > formeCanvas.Width)
                    {
                        // Crossing the right side cuts the width to reach exactly the canvas edge:
                        // canvas 400, left 300 and a new width of 120 give 100.
                        formeVM.FormeVue.Width = formeCanvas.Width - Canvas.GetLeft(formeVM.FormeVue);
                        mauvaisHorizontal = true;
                        System.Diagnostics.Trace.WriteLine("cas 3 ! ");
                    }
                    if (Math.Max(FormeTopLeft.Y, 0) + hauteur > formeCanvas.Height)
                    {
                        formeVM.FormeVue.Height = formeCanvas.Height - Canvas.GetTop(formeVM.FormeVue);
                        mauvaisVertical = true;
                        System.Diagnostics.Trace.WriteLine("cas 4 ! ");
                    }
                }
                
                // On an axis corrected above, the computed size and position are discarded so the
                // correction stands; with no canvas, the computed values always apply.
                if (!mauvaisHorizontal)
                {
                    formeVM.FormeVue.Width = largeur;
                    Canvas.SetLeft(formeVM.FormeVue, FormeTopLeft.X);
                }

                if (!mauvaisVertical)
                {
                    formeVM.FormeVue.Height = hauteur;
                    Canvas.SetTop(formeVM.FormeVue, FormeTopLeft.Y);
                }
                System.Diagnostics.Trace.WriteLine("hauteur : " + formeVM.FormeVue.Height+ " , largeur : " + formeVM.FormeVue.Width );


                // Only ellipse and rectangle view models get their stored top-left point updated;
                // it is read back from the view after any correction.
                if (formeVM is SurfaceViewModel surfaceViewModel)
                {
                    if (surfaceViewModel is EllipseViewModel ellipseViewModel )
                    {
                        ellipseViewModel.EllipsePointTopLeft = new Point(Canvas.GetLeft(formeVM.FormeVue), Canvas.GetTop(formeVM.FormeVue));
                    }
                    else if (surfaceViewModel is RectangleViewModel rectangleViewModel)
                    {
                        rectangleViewModel.RectanglePointTopLeft = new Point(Canvas.GetLeft(formeVM.FormeVue), Canvas.GetTop(formeVM.FormeVue));
                    }
                }
            }
        }
    }
}
