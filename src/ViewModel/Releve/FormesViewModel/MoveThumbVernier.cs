/*
 * Drags a vernier marker along the segment between its two points, P1 and P2, and deletes the
 * marker when it is pressed in delete mode. Drag start runs the base behavior first and then the
 * deletion check. Each DragDelta projects the mouse movement onto the segment and clamps it to the
 * segment's extent. It then places the thumb and recomputes the marker's percentage along the
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class MoveThumbVernier : MoveThumb
    {
        // ------------------------------------------------------------------------
        // G E S T I O N   E V E N E M E N T S
        // ------------------------------------------------------------------------
        protected override void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            base.MoveThumb_DragStarted(sender, e);

            //Gestion suppression du verrnier
            VernierViewModel vernierVM=this.DataContext as VernierViewModel;

            if(vernierVM!=null)
            {
                Canvas myCanvasLigne=vernierVM.CanvasLigne;

                if(myCanvasLigne!=null)
                {
                    PolylineViewModel polyligneVM=vernierVM.PolyligneViewModel;

                    if(polyligneVM!=null)
                    {
                        FormeCanvasViewModel myFormecanvasVM=vernierVM.PolyligneViewModel.ImageIR.FormeCanvasViewModel;

                        if(myFormecanvasVM!=null)
                        {
                            // Deletion removes the vernier from the line canvas, from the polyline
                            // view model's list and from the model's Verniers. It then switches
                            // the tool back to none, so the next press does not delete again.
                            if(myFormecanvasVM.TypeForme==FormesTypes.DeleteType)
                            {
                                //suppresion de ce vernier
                                myCanvasLigne.Children.Remove(vernierVM.VernierVue);
                                myFormecanvasVM.TypeForme=FormesTypes.NoneType;
                                polyligneVM.VernierViewModels.Remove(vernierVM);
                                (polyligneVM.FormeModel as WeldaTix.Model.Formes.PolylineModel).Verniers.Remove(vernierVM.VernierModel);
                            }
                        }
                    }
                }

            }

        }

        protected override void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            VernierViewModel vernierVM=this.DataContext as VernierViewModel;

            if(vernierVM!=null)
            {
                Point P0,P1;
                Point P1Visee=vernierVM.P1;
                Point P2Visee=vernierVM.P2;
                // Offset between the thumb's top-left corner and the marked point on the line,
                // scaled by the smaller side of the preview image.
                double decalage=(double)Application.Current.Resources["HauteurLargeurVernier"]*Math.Min(vernierVM.PolyligneViewModel.ImageIR.ApercuImage.Width,vernierVM.PolyligneViewModel.ImageIR.ApercuImage.Height)/200;
                double currentLeft=0;
                double currentTop=0;

                // P0 becomes the leftmost end. A vertical segment (equal X) is flagged because its
                // slope cannot be computed.
                bool bEgaux=false;

                //Permet de connaitre le plus à gauche pour l'x0
                if(P1Visee.X==P2Visee.X)
                {
                    bEgaux=true;
                    P0=P1Visee;
                    P1=P2Visee;
                }
                else if(P1Visee.X<P2Visee.X)
                {
                    P0=P1Visee;
                    P1=P2Visee;
                }
                else
                {
                    P0=P2Visee;
                    P1=P1Visee;
                }


                //Calcul de la visée
                if(bEgaux==false)
                {
                    // The line through both ends is y = m·x + p, expressed in coordinates of the
                    // marked point, hence the ± decalage when converting to and from the thumb's
                    // corner.
                    double m=(P1.Y-P0.Y)/(P1.X-P0.X);
                    double p=P0.Y-m*P0.X;

                    // For a steep line the vertical mouse movement drives the thumb and X is
                    // derived from Y; otherwise the reverse. Either way, the derived coordinate
                    // changes by at most as much as the driving one. Example: with ends (0,0) and
                    // (100,50) and decalage 5, left 15 plus 10 gives 25 and top = 0.5 × 30 − 5 =
                    // 10, so the marked point is (30,15).
                    if(Math.Abs(m)>=1)
                    {
                        currentTop=Math.Max(Canvas.GetTop(this)+e.VerticalChange,Math.Min(P0.Y-decalage,P1.Y-decalage));
                        currentLeft=Math.Max(((currentTop+decalage-p)/m)-decalage,Math.Min(P0.X-decalage,P1.X-decalage));
                    }
                    else
                    {
                        currentLeft=Math.Max(Canvas.GetLeft(this)+e.HorizontalChange,Math.Min(P0.X-decalage,P1.X-decalage));
                        currentTop=Math.Max(m*(currentLeft+decalage)+p-decalage,Math.Min(P0.Y-decalage,P1.Y-decalage));
                    } 
                }
                else
                {
                    // A vertical segment keeps X fixed and moves only in Y.
                    currentTop=Math.Max(Canvas.GetTop(this)+e.VerticalChange,Math.Min(P0.Y-decalage,P1.Y-decalage));
                    currentLeft=Canvas.GetLeft(this);
                }


                // Upper bounds: together with the lower bounds above, these keep the thumb's
                // corner within the segment's bounding box shifted by decalage.
                currentLeft=Math.Min(currentLeft,Math.Max(P0.X-decalage,P1.X-decalage));
                currentTop=Math.Min(currentTop,Math.Max(P0.Y-decalage,P1.Y-decalage));

                //Déplacement du thumb
                Canvas.SetLeft(this, currentLeft);
                Canvas.SetTop(this, currentTop);

                //ici pourcentage sur la droite
                vernierVM.CoordoneVernier=new Point(currentLeft+decalage,currentTop+decalage);
                // The marked point is the thumb's corner plus decalage, and the percentage is
                // computed from that point.
                vernierVM.CalculPourcentage();

            }
        }
    }
}
