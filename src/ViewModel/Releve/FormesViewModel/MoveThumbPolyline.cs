/*
 * Drags a whole polyline together with its vernier markers. Each DragDelta shifts every vertex by
 * the step since the previous event. If any vertex then leaves the canvas, all vertices are
 * shifted back together so the shape keeps its form. Each vernier control is moved by the same net
 * amount and re-anchored to the polyline's first two points. The vertex handles follow the
 * vertices, and the line's calculations run again after each event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class MoveThumbPolyline : MoveThumb
    {

        // ------------------------------------------------------------------------
        // G E S T I O N   E V E N E M E N T S
        // ------------------------------------------------------------------------
        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (suppression == false)
            {
                PolylineViewModel polylineVM = formeVM as PolylineViewModel;
                if (polylineVM != null)
                {
                    // Sentinel values: minX and minY hold the most negative coordinate, and maxX
                    // and maxY the largest overshoot past the right or bottom edge. A value left
                    // untouched means no vertex crossed that edge.
                    double minX = double.MaxValue;
                    double minY = double.MaxValue;
                    double maxX = double.MinValue;
                    double maxY = double.MinValue;
                    var maListe = polylineVM.PolylinePoints;
                    FormeCanvasViewModel formeCanvas = formeVM.ImageIR.FormeCanvasViewModel;

                    if (formeCanvas != null)
                    {
                        // Offset from a vertex to its handle's top-left corner, scaled by the
                        // smaller side of the preview image.
                        double decalageVisee = (double)Application.Current.Resources["HauteurLargeurThumbResize"] * Math.Min(formeVM.ImageIR.ApercuImage.Width, formeVM.ImageIR.ApercuImage.Height) / 200;
                        bool toucheX = true;
                        bool toucheY = true;

                        //recuperation de la valeur max et min en x et en y
                        for (int i = 0; i < maListe.Count; i++)
                        {
                            // The reported change minus the previous one gives the step since the
                            // last event.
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
                            (polylineVM.FormeVue as PolylineContentControl).ListePointControl[i].Margin = new Thickness(maListe[i].X - decalageVisee, maListe[i].Y - decalageVisee, 0, 0);
                        }

                        // Example: with a canvas 200 wide and vertices at X −3 and 150, minX is
                        // −3, so every X gains 3, giving 0 and 153.
                        if (!toucheX || !toucheY)
                        {
                            //Virer des points qui depassent
                            for (int i = 0; i < maListe.Count; i++)
                            {
                                // A sentinel counts as 0, so an axis with no overshoot is not
                                // shifted.
                                maListe[i] = new Point(maListe[i].X - (minX == double.MaxValue ? 0 : minX) - (maxX == double.MinValue ? 0 : maxX), maListe[i].Y - (maxY == double.MinValue ? 0 : maxY) - (minY == double.MaxValue ? 0 : minY));
                                (polylineVM.FormeVue as PolylineContentControl).ListePointControl[i].Margin = new Thickness(maListe[i].X - decalageVisee, maListe[i].Y - decalageVisee, 0, 0);
                            }
                        }

                        //déplacer le vernier avec la polyligne
                        for (int i = 0; i < polylineVM.VernierViewModels.Count;i++ )
                        {
                            // Each vernier control moves by the same net step as the vertices: the
                            // change since the last event plus any edge correction. For example, a
                            // step of 4 to the right with minX −3 shifts the control by 7.
                            Canvas.SetLeft(polylineVM.VernierViewModels[i].VernierVue.VernierControl, Canvas.GetLeft(polylineVM.VernierViewModels[i].VernierVue.VernierControl) + e.HorizontalChange - (minX == double.MaxValue ? 0 : minX) - (maxX == double.MinValue ? 0 : maxX) - xChange);
                            Canvas.SetTop(polylineVM.VernierViewModels[i].VernierVue.VernierControl, Canvas.GetTop(polylineVM.VernierViewModels[i].VernierVue.VernierControl) + e.VerticalChange - (maxY == double.MinValue ? 0 : maxY) - (minY == double.MaxValue ? 0 : minY) - yChange);
                            // Verniers take their ends from the first two points, so this needs at
                            // least two points whenever verniers exist.
                            polylineVM.VernierViewModels[i].P1 = maListe[0];
                            polylineVM.VernierViewModels[i].P2 = maListe[1];
                        }
                    }
                    // Runs after every DragDelta, whether or not the canvas view model exists.
                    polylineVM.LancerCalculs();
                }
                // The raw reported change is kept, so the next event's step excludes any edge
                // correction.
                xChange = e.HorizontalChange;
                yChange = e.VerticalChange;
            }
        }
    }
}
