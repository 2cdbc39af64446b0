/*
 * Base class for the thumbs that drag a shape on the drawing canvas. Its constructor ties the
 * three Thumb drag events to its handlers. Drag start takes the shape from DataContext and brings
 * it to the front. Depending on the canvas tool, it then either deletes the shape or saves a
 * snapshot of its geometry in the undo history. Each subclass moves its kind of shape in
 * DragDelta. Drag end resets the change counters, refreshes temperatures and drops the snapshot if
 * the shape never moved. The properties formeVM, xChange, yChange and suppression carry state from
 * one event to the next within a drag.
 */
using WeldaTix.Model;
using WeldaTix.ViewModel.HistoriqueActions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    abstract class MoveThumb : Thumb
    {
        /// <summary>
        /// Shape being dragged. It is set from DataContext at each drag start and read by the
        /// subclasses' DragDelta handlers; it is null when the DataContext is not a FormeViewModel.
        /// </summary>
        protected FormeViewModel formeVM
        {
            get;
            set;
        }

        /// <summary>
        /// Change reported by the previous DragDelta of the current drag, for subclasses that apply
        /// only the difference between two events: reports of 5 then 8 give moves of 5 and then 3.
        /// Reset to 0 at drag end so the next drag starts from zero.
        /// </summary>
        protected double xChange
        {
            get;
            set;
        }
        protected double yChange
        {
            get;
            set;
        }

        /// <summary>
        /// True when the drag start deleted the shape; the Point, Polygone, Polyline and Surface
        /// DragDelta handlers then do nothing. It is written only when the canvas view model
        /// exists, so otherwise it keeps the value from the previous drag.
        /// </summary>
        protected bool suppression
        {
            get;
            set;
        }

        public MoveThumb()
        {
            DragStarted += new DragStartedEventHandler(MoveThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(MoveThumb_DragCompleted);
        }

        protected virtual void MoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            formeVM = this.DataContext as FormeViewModel;

            if (formeVM != null)
            {
                //--- forcer focus pour gerer clavier
                formeVM.ImageIR.MdiChild.Focus();

                formeVM.ImageIR.ScreenshotImageFormesRefresh = true;

                FormeCanvasViewModel formeCanvas = formeVM.ImageIR.FormeCanvasViewModel;
                if (formeCanvas != null)
                {
                    // Each drag gives the shape the current highest z-index and then raises the
                    // counter, so the shape touched last draws above all others.
                    Canvas.SetZIndex(formeVM.FormeVue, formeCanvas.Zindexmax);
                    formeCanvas.Zindexmax++;

                    // In delete mode a press on the shape removes it instead of starting a move.
                    if (formeCanvas.TypeForme == FormesTypes.DeleteType)
                    {
                        formeCanvas.DeleteOne(formeVM, true);
                        suppression = true;
                    }
                    else
                    {
                    // Only the dragged shape stays selected, with its edit handles visible.
                    formeCanvas.UnSelectAll();
                    formeVM.EditableVisible = Visibility.Visible;
                    formeVM.DoGrandeursPhysiques(false);

                    #region Inserer l object pour ctrl+Z et Ctrl+Y

                    // The snapshot must be inserted here, before any DragDelta changes the
                    // geometry, so that undo can restore the position before the drag. Each
                    // matching shape type gets its own record, holding the fields that type needs.
                    EllipseViewModel historiqueEV = formeVM as EllipseViewModel;
                    if (historiqueEV != null)
                    {
                        ChangeRepresentationRectangleEllipse objectCRE = new ChangeRepresentationRectangleEllipse();
                        objectCRE.PointTopLeft = historiqueEV.EllipsePointTopLeft;
                        objectCRE.Height = historiqueEV.EllipseHeight;
                        objectCRE.Width = historiqueEV.EllipseWidth;
                        objectCRE.Action = ActionType.Move;
                        objectCRE.Forme = historiqueEV;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(objectCRE);
                    }

                    RectangleViewModel historiqueRV = formeVM as RectangleViewModel;
                    if (historiqueRV != null)
                    {
                        ChangeRepresentationRectangleEllipse objectCRE = new ChangeRepresentationRectangleEllipse();
                        objectCRE.PointTopLeft = historiqueRV.RectanglePointTopLeft;
                        objectCRE.Height = historiqueRV.RectangleHeight;
                        objectCRE.Width = historiqueRV.RectangleWidth;
                        objectCRE.Action = ActionType.Move;
                        objectCRE.Forme = historiqueRV;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(objectCRE);
                    }

                    PolygoneViewModel historiquePgoV = formeVM as PolygoneViewModel;
                    if (historiquePgoV != null)
                    {
                        ChangeRepresentationPolylignePolygone historiquePgo = new ChangeRepresentationPolylignePolygone();
                        historiquePgo.Action = ActionType.Move;
                        historiquePgo.Forme = historiquePgoV;
                        // The points are copied into a new collection of Point values, so moving
                        // the vertices in place later leaves the snapshot unchanged.
                        historiquePgo.ListePoints = new System.Collections.ObjectModel.ObservableCollection<Point>(historiquePgoV.PolygonePoints);
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(historiquePgo);
                    }

                    PolylineViewModel historiquePlyV = formeVM as PolylineViewModel;
                    if (historiquePlyV != null)
                    {
                        ChangeRepresentationPolylignePolygone historiquePlyo = new ChangeRepresentationPolylignePolygone();
                        historiquePlyo.Action = ActionType.Move;
                        historiquePlyo.Forme = historiquePlyV;
                        historiquePlyo.ListePoints = new System.Collections.ObjectModel.ObservableCollection<Point>(historiquePlyV.PolylinePoints);
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(historiquePlyo);
                    }

                    PointViewModel historiquePV = formeVM as PointViewModel;
                    if (historiquePV != null)
                    {
                        ChangeRepresentationPoint historiquePo = new ChangeRepresentationPoint();
                        historiquePo.Action = ActionType.Move;
                        historiquePo.Forme = historiquePV;
                        historiquePo.Point = historiquePV.Point;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(historiquePo);
                    }
                    #endregion

                        suppression = false;
                    }
                }
            }
        }

        protected virtual void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Cleared first so the next drag's first DragDelta is not offset by this drag's last
            // change.
            xChange = 0;
            yChange = 0;
            if (formeVM != null)
            {
                // Runs once per drag, after the final position has been set.
                formeVM.ImageIR.MAJTemperaturesActuelles();

                // A total change of zero in both directions means the shape never moved. The
                // record inserted at drag start is removed, so undo does not hold a step that
                // changes nothing. After a delete-mode click the last record is the Delete one: it is kept.
                if (e.VerticalChange == 0 && e.HorizontalChange == 0 && !suppression)
                {// deplacement pas vraiment fait on retire l historique de l action (grandeurpyhsique inchangée)
                    formeVM.ImageIR.Historique.RemoveLastInsertObject();
                }
            }

        }

        /// <summary>
        /// Subclasses move their kind of shape here, reading formeVM and the change counters set by
        /// the other handlers.
        /// </summary>
        protected abstract void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e);
    }
}
