/*
 * Drags a whole polygon. Each DragDelta shifts every vertex by the step since the previous event.
 * If any vertex then lies outside the canvas, all vertices are shifted back together, so the shape
 * keeps its form and stops at the edge. The vertex handles are repositioned with the vertices, and
 * the shape's calculations run again after each event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class MoveThumbPolygone:MoveThumb
    {

        // ------------------------------------------------------------------------
        // G E S T I O N   E V E N E M E N T S
        // ------------------------------------------------------------------------
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (suppression == false)
            {
                PolygoneViewModel polygoneVM = formeVM as PolygoneViewModel;
                if (polygoneVM != null)
                {
                    // Sentinel values: minX and minY collect the most negative coordinate, and
                    // maxX and maxY the largest overshoot past the right or bottom edge. A
                    // sentinel still in place means no vertex crossed that edge.
                    double minX = double.MaxValue;
                    double minY = double.MaxValue;
                    double maxX = double.MinValue;
                    double maxY = double.MinValue;
                    var maListe = polygoneVM.PolygonePoints;
                    FormeCanvasViewModel formeCanvas = formeVM.ImageIR.FormeCanvasViewModel;

                    if (formeCanvas != null)
                    {
                        // Offset from a vertex to its handle's top-left corner, scaled by the
                        // smaller side of the preview image.
                        double decalageVisee = (double)Application.Current.Resources["HauteurLargeurThumbResize"] * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;
                        // Each flag becomes false as soon as any vertex is outside the canvas on
                        // that axis.
                        bool toucheX = true;
                        bool toucheY = true;

                        //recuperation de la valeur max et min en x et en y
                        for (int i = 0; i < maListe.Count; i++)
                        {
                            // Subtracting xChange and yChange turns the reported change into the
                            // step since the last event.
                            maListe[i] = new Point(maListe[i].X + e.HorizontalChange - xChange, maListe[i].Y + e.VerticalChange - yChange);

                            //ici test si ça dépasse 

                            if (maListe[i].X > formeCanvas.FormeCanvas.ActualWidth)
                            {
                                if (maListe[i].X - formeCanvas.FormeCanvas.ActualWidth > maxX)
                                {
                                    maxX = maListe[i].X - formeCanvas.FormeCanvas.ActualWidth;
                                }
                                toucheX = false;
                            }
                            else if (maListe[i].X < 0)
                            {
                                if (maListe[i].X < minX)
                                {
                                    minX = maListe[i].X;
                                }
                                toucheX = false;
                            }

                            if (maListe[i].Y > formeCanvas.FormeCanvas.ActualHeight)
                            {
                                if (maListe[i].Y - formeCanvas.FormeCanvas.ActualHeight > maxY)
                                {
                                    maxY = maListe[i].Y - formeCanvas.FormeCanvas.ActualHeight;
                                }
                                toucheY = false;
                            }
                            else if (maListe[i].Y < 0)
                            {
                                if (maListe[i].Y < minY)
                                {
                                    minY = maListe[i].Y;
                                }
                                toucheY = false;

                            }
                            (polygoneVM.FormeVue as PolygoneContentControlView).ListePointControl[i].Margin = new Thickness(maListe[i].X - decalageVisee, maListe[i].Y - decalageVisee, 0, 0);
                        }

                        // Second pass example: with a canvas 200 wide and vertices at X −3 and
                        // 150, minX is −3, so every X gains 3, giving 0 and 153. Overshoots past
                        // both edges on one axis are both subtracted.
                        if (!toucheX || !toucheY)
                        {
                            //Virer des points qui depassent
                            for (int i = 0; i < maListe.Count; i++)
                            {
                                // A sentinel counts as 0 here, so an axis with no overshoot is
                                // left unchanged.
                                maListe[i] = new Point(maListe[i].X - (minX == double.MaxValue ? 0 : minX) - (maxX == double.MinValue ? 0 : maxX), maListe[i].Y - (maxY == double.MinValue ? 0 : maxY) - (minY == double.MaxValue ? 0 : minY));
                                (polygoneVM.FormeVue as PolygoneContentControlView).ListePointControl[i].Margin = new Thickness(maListe[i].X - decalageVisee, maListe[i].Y - decalageVisee, 0, 0);
                            }
                        }
                    }
                    // Runs after every DragDelta, even when the canvas view model is missing.
                    polygoneVM.LancerCalculs();
                }
                // Stores the raw reported change, not the corrected one, as the base for the next
                // event's difference.
                xChange = e.HorizontalChange;
                yChange = e.VerticalChange;
            }
        }

    }
}
