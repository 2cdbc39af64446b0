/*
 * Keeps undo and redo histories of edits to shapes drawn over an ImageIRViewModel, as two stacks
 * of ChangeRepresentationObject records. A new edit enters through InsertObjectforUndoRedo, which
 * pushes it on the undo stack and empties the redo stack. Undo and Redo each pop a record and push
 * a matching record onto the opposite stack; for moves and resizes that record snapshots the
 * shape's present geometry. They then apply the popped record: insertions and deletions go through
 * the canvas view model's OpenOne or DeleteOne, and moves and resizes write the stored geometry to
 * the shape's view and view model.
 */
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.Model;

namespace WeldaTix.ViewModel.HistoriqueActions
{
    class UndoRedo : IUndoRedo
    {
        /// <summary>
        /// Image view model whose FormeCanvasViewModel reopens or removes shapes when an insertion
        /// or deletion is undone or redone.
        /// </summary>
        private ImageIRViewModel imageIRVM;

        /// <summary>
        /// Most recent edit on top; filled by InsertObjectforUndoRedo and by every redo step,
        /// emptied one record at a time by Undo.
        /// </summary>
        private Stack<ChangeRepresentationObject> undoActionsCollection = new Stack<ChangeRepresentationObject>();
        /// <summary>
        /// Filled only by undo steps, and cleared whenever a new edit is inserted, so a redo can
        /// only replay edits undone since the last new edit.
        /// </summary>
        private Stack<ChangeRepresentationObject> redoActionsCollection = new Stack<ChangeRepresentationObject>();

        public UndoRedo(ImageIRViewModel imageIRVM)
        {
            this.imageIRVM = imageIRVM;
        }

        /// <summary>
        /// Undoes up to level edits, newest first; a level of zero or less does nothing. With level
        /// 3 and two records stacked, two edits are undone and the method returns on the third
        /// pass.
        /// </summary>
        public void Undo(int level)
        {
                    for(int i = 1; i <= level; i++)
                    {
                        if (undoActionsCollection.Count == 0)
                            return;
                        ChangeRepresentationObject UndoActions = undoActionsCollection.Pop();
                        // Resize and Move share one handler because both are stored as a geometry
                        // snapshot. A record with any other action is dropped without a redo
                        // entry, though temperatures are still refreshed below.
                        if (UndoActions.Action == ActionType.Delete)
                            undoSuppression(UndoActions);
                        else if (UndoActions.Action == ActionType.Insert)
                            undoInsertion(UndoActions);
                        else if (UndoActions.Action == ActionType.Resize)
                            undoDeplacer(UndoActions);
                        else if (UndoActions.Action == ActionType.Move)
                            undoDeplacer(UndoActions);
                        // Runs after every step, so the shape's image refreshes its current
                        // temperatures once per undone edit.
                        UndoActions.Forme.ImageIR.MAJTemperaturesActuelles();
                    }
        }

        /// <summary>
        /// Mirror of Undo over the redo stack: replays up to level undone edits, most recently
        /// undone first, stopping early when the stack runs out.
        /// </summary>
        public void Redo(int level)
        {
                    for(int i = 1; i <= level; i++)
                    {
                        if (redoActionsCollection.Count == 0)
                            return;
                        ChangeRepresentationObject RedoActions = redoActionsCollection.Pop();
                        if (RedoActions.Action == ActionType.Delete)
                            redoSuppression(RedoActions);
                        else if (RedoActions.Action == ActionType.Insert)
                            redoInsertion(RedoActions);
                        else if (RedoActions.Action == ActionType.Resize)
                            redoDeplacer(RedoActions);
                        else if (RedoActions.Action == ActionType.Move)
                            redoDeplacer(RedoActions);
                        // Refreshes the shape's image temperatures after each replayed edit, as
                        // Undo does.
                        RedoActions.Forme.ImageIR.MAJTemperaturesActuelles();
                    }
        }

        /// <summary>
        /// True as soon as one record waits on the undo stack.
        /// </summary>
        public Boolean IsUndoPossible()
        {
            if (undoActionsCollection.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// True when at least one undone edit can be replayed.
        /// </summary>
        public Boolean IsRedoPossible()
        {
            if (redoActionsCollection.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Entry point for each new user edit. For moves and resizes the record must hold the
        /// geometry from before the edit, since undoing applies exactly what it stores.
        /// </summary>
        public void InsertObjectforUndoRedo(ChangeRepresentationObject dataobject)
        {
                    
                        undoActionsCollection.Push(dataobject);
                        // Clearing here stops Redo from replaying an undone edit on top of a newer
                        // one.
                        redoActionsCollection.Clear();
                    
        }

        /// <summary>
        /// Discards the newest undo record without touching the redo stack and without changing the
        /// shape. Stack.Pop throws InvalidOperationException when the undo stack is empty, so
        /// callers must have pushed a record first.
        /// </summary>
        public void RemoveLastInsertObject()
        {
                    
                        undoActionsCollection.Pop();
                    
        }

        /// <summary>
        /// A ChangeRepresentationPoint serves only as a carrier of Action and Forme here; its Point
        /// stays at its default. The Delete action is kept, so Redo sends the record to
        /// redoSuppression, which removes the shape again.
        /// </summary>
        private void undoSuppression(ChangeRepresentationObject dataobject)
        {
            ChangeRepresentationPoint redoObject = new ChangeRepresentationPoint();
            redoObject.Action = dataobject.Action;
            redoObject.Forme = dataobject.Forme;
            redoActionsCollection.Push(redoObject);
            ouvrirForme(dataobject);
        }

        /// <summary>
        /// Keeps the Insert action on the redo record so Redo reinserts the shape through
        /// redoInsertion; the shape itself is then removed with DeleteOne.
        /// </summary>
        private void undoInsertion(ChangeRepresentationObject dataobject)
        {
            ChangeRepresentationPoint redoObject = new ChangeRepresentationPoint();
            redoObject.Action = dataobject.Action;
            redoObject.Forme = dataobject.Forme;
            redoActionsCollection.Push(redoObject);
            fermerForme(dataobject);
        }

        /// <summary>
        /// For each shape kind, the present geometry is copied into a redo record before the stored
        /// geometry is applied. The order matters: taken afterwards, the snapshot would equal the
        /// restored state and Redo would change nothing.
        /// </summary>
        private void undoDeplacer(ChangeRepresentationObject dataobject)
        {
            if (dataobject.Forme is EllipseViewModel)
            {
                ChangeRepresentationRectangleEllipse redoObject = new ChangeRepresentationRectangleEllipse();
                redoObject.Action = dataobject.Action;
                redoObject.Forme = dataobject.Forme;
                redoObject.Height = ((EllipseViewModel)dataobject.Forme).EllipseHeight;
                redoObject.Width = ((EllipseViewModel)dataobject.Forme).EllipseWidth;
                redoObject.PointTopLeft = ((EllipseViewModel)dataobject.Forme).EllipsePointTopLeft;
                redoActionsCollection.Push(redoObject);
                deplacerEllipse(((EllipseViewModel)dataobject.Forme), dataobject);
            }
            // Same snapshot-then-apply sequence as the ellipse branch, using the rectangle's own
            // size and position properties.
            if (dataobject.Forme is RectangleViewModel)
            {
                ChangeRepresentationRectangleEllipse redoObject = new ChangeRepresentationRectangleEllipse();
                redoObject.Action = dataobject.Action;
                redoObject.Forme = dataobject.Forme;
                redoObject.Height = ((RectangleViewModel)dataobject.Forme).RectangleHeight;
                redoObject.Width = ((RectangleViewModel)dataobject.Forme).RectangleWidth;
                redoObject.PointTopLeft = ((RectangleViewModel)dataobject.Forme).RectanglePointTopLeft;
                redoActionsCollection.Push(redoObject);
                deplacerRectangle(((RectangleViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is PolygoneViewModel)
            {
                ChangeRepresentationPolylignePolygone redoObject = new ChangeRepresentationPolylignePolygone();
                redoObject.Action = dataobject.Action;
                redoObject.Forme = dataobject.Forme;
                // The points are copied into a new collection so later edits to the live
                // PolygonePoints collection do not change the snapshot.
                redoObject.ListePoints = new ObservableCollection<Point>(((PolygoneViewModel)dataobject.Forme).PolygonePoints);
                redoActionsCollection.Push(redoObject);
                deplacerPolygone(((PolygoneViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is PolylineViewModel)
            {
                ChangeRepresentationPolylignePolygone redoObject = new ChangeRepresentationPolylignePolygone();
                redoObject.Action = dataobject.Action;
                redoObject.Forme = dataobject.Forme;
                // The polyline points are copied into a new collection for the same reason as the
                // polygon branch.
                redoObject.ListePoints = new ObservableCollection<Point>(((PolylineViewModel)dataobject.Forme).PolylinePoints);
                redoActionsCollection.Push(redoObject);
                deplacerPolyligne(((PolylineViewModel)dataobject.Forme), dataobject);
            }
            // Only the point's position is captured; point shapes have no size to restore.
            if(dataobject.Forme is PointViewModel)
            {
                ChangeRepresentationPoint redoObject = new ChangeRepresentationPoint();
                redoObject.Action = dataobject.Action;
                redoObject.Forme = dataobject.Forme;
                redoObject.Point = ((PointViewModel)dataobject.Forme).Point;
                redoActionsCollection.Push(redoObject);
                deplacerPoint(((PointViewModel)dataobject.Forme), dataobject);
            }
        }

        /// <summary>
        /// Replays a deletion: the record goes back on the undo stack with its Delete action and
        /// the shape is removed again with DeleteOne.
        /// </summary>
        private void redoSuppression(ChangeRepresentationObject dataobject)
        {
            ChangeRepresentationPoint undoObject = new ChangeRepresentationPoint();
            undoObject.Action = dataobject.Action;
            undoObject.Forme = dataobject.Forme;
            undoActionsCollection.Push(undoObject);
            fermerForme(dataobject);
        }

        /// <summary>
        /// Replays an insertion by reopening the shape, keeping the Insert action so a later Undo
        /// removes it again.
        /// </summary>
        private void redoInsertion(ChangeRepresentationObject dataobject)
        {
            ChangeRepresentationPoint undoObject = new ChangeRepresentationPoint();
            undoObject.Action = dataobject.Action;
            undoObject.Forme = dataobject.Forme;
            undoActionsCollection.Push(undoObject);
            ouvrirForme(dataobject);
        }

        /// <summary>
        /// Mirror of undoDeplacer: the current geometry, which is the state restored by the last
        /// undo, goes onto the undo stack before the redo record's geometry is applied.
        /// </summary>
        private void redoDeplacer(ChangeRepresentationObject dataobject)
        {
            if (dataobject.Forme is EllipseViewModel)
            {
                ChangeRepresentationRectangleEllipse undoObject = new ChangeRepresentationRectangleEllipse();
                undoObject.Action = dataobject.Action;
                undoObject.Forme = dataobject.Forme;
                undoObject.Height = ((EllipseViewModel)dataobject.Forme).EllipseHeight;
                undoObject.Width = ((EllipseViewModel)dataobject.Forme).EllipseWidth;
                undoObject.PointTopLeft = ((EllipseViewModel)dataobject.Forme).EllipsePointTopLeft;
                undoActionsCollection.Push(undoObject);
                deplacerEllipse(((EllipseViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is RectangleViewModel)
            {
                ChangeRepresentationRectangleEllipse undoObject = new ChangeRepresentationRectangleEllipse();
                undoObject.Action = dataobject.Action;
                undoObject.Forme = dataobject.Forme;
                undoObject.Height = ((RectangleViewModel)dataobject.Forme).RectangleHeight;
                undoObject.Width = ((RectangleViewModel)dataobject.Forme).RectangleWidth;
                undoObject.PointTopLeft = ((RectangleViewModel)dataobject.Forme).RectanglePointTopLeft;
                undoActionsCollection.Push(undoObject);
                deplacerRectangle(((RectangleViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is PolygoneViewModel)
            {
                ChangeRepresentationPolylignePolygone undoObject = new ChangeRepresentationPolylignePolygone();
                undoObject.Action = dataobject.Action;
                undoObject.Forme = dataobject.Forme;
                undoObject.ListePoints = new ObservableCollection<Point>(((PolygoneViewModel)dataobject.Forme).PolygonePoints);
                undoActionsCollection.Push(undoObject);
                deplacerPolygone(((PolygoneViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is PolylineViewModel)
            {
                ChangeRepresentationPolylignePolygone undoObject = new ChangeRepresentationPolylignePolygone();
                undoObject.Action = dataobject.Action;
                undoObject.Forme = dataobject.Forme;
                undoObject.ListePoints = new ObservableCollection<Point>(((PolylineViewModel)dataobject.Forme).PolylinePoints);
                undoActionsCollection.Push(undoObject);
                deplacerPolyligne(((PolylineViewModel)dataobject.Forme), dataobject);
            }
            if (dataobject.Forme is PointViewModel)
            {
                ChangeRepresentationPoint undoObject = new ChangeRepresentationPoint();
                undoObject.Action = dataobject.Action;
                undoObject.Forme = dataobject.Forme;
                undoObject.Point = ((PointViewModel)dataobject.Forme).Point;
                undoActionsCollection.Push(undoObject);
                deplacerPoint(((PointViewModel)dataobject.Forme), dataobject);
            }
        }

        /// <summary>
        /// Places the view with Canvas.Top and Canvas.Left, sizes it, then copies the same values
        /// into the view model, so view and model agree after the step. The record must be a
        /// ChangeRepresentationRectangleEllipse or the cast throws.
        /// </summary>
        private void deplacerEllipse(EllipseViewModel ellipseVM, ChangeRepresentationObject dataobject)
        {
            Canvas.SetTop(ellipseVM.FormeVue, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.Y);
            Canvas.SetLeft(ellipseVM.FormeVue, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.X);
            ellipseVM.FormeVue.Width = ((ChangeRepresentationRectangleEllipse)dataobject).Width;
            ellipseVM.FormeVue.Height = ((ChangeRepresentationRectangleEllipse)dataobject).Height;
            ellipseVM.EllipseWidth = ((ChangeRepresentationRectangleEllipse)dataobject).Width;
            ellipseVM.EllipseHeight = ((ChangeRepresentationRectangleEllipse)dataobject).Height;
            // A fresh Point is built from the stored coordinates instead of assigning the record's
            // PointTopLeft.
            ellipseVM.EllipsePointTopLeft = new Point(((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.X, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.Y);
        }

        /// <summary>
        /// Same as deplacerEllipse, applied to a rectangle's view and its Rectangle properties.
        /// </summary>
        private void deplacerRectangle(RectangleViewModel rectangleVM, ChangeRepresentationObject dataobject)
        {
            Canvas.SetTop(rectangleVM.FormeVue, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.Y);
            Canvas.SetLeft(rectangleVM.FormeVue, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.X);
            rectangleVM.FormeVue.Width = ((ChangeRepresentationRectangleEllipse)dataobject).Width;
            rectangleVM.FormeVue.Height = ((ChangeRepresentationRectangleEllipse)dataobject).Height;
            rectangleVM.RectangleWidth = ((ChangeRepresentationRectangleEllipse)dataobject).Width;
            rectangleVM.RectangleHeight = ((ChangeRepresentationRectangleEllipse)dataobject).Height;
            rectangleVM.RectanglePointTopLeft = new Point(((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.X, ((ChangeRepresentationRectangleEllipse)dataobject).PointTopLeft.Y);
        }

        /// <summary>
        /// Restores each vertex from the snapshot and re-centres that vertex's handle control on
        /// it. The loop runs over the current point count and indexes the snapshot with the same
        /// index, so the snapshot must hold at least as many points.
        /// </summary>
        private void deplacerPolygone(PolygoneViewModel polygonVM, ChangeRepresentationObject dataobject)
        {
            ObservableCollection<Point> Points = polygonVM.PolygonePoints;
            ChangeRepresentationPolylignePolygone polygonObject = (ChangeRepresentationPolylignePolygone)dataobject;
            // Half the handle size, read from the application resources, so a handle's top-left
            // margin puts its centre on the vertex. With a resource of 10, a vertex at (50, 30)
            // gets margins 45 and 25.
            Double DemiLargeurPoint = (Double)Application.Current.Resources["HauteurLargeurThumbResize"] / 2;

            for (int i = 0; i < Points.Count; i++)
            {
                // Each vertex is replaced through the indexer, so the live collection raises a
                // change notification for every point.
                Points[i] = new Point(polygonObject.ListePoints[i].X, polygonObject.ListePoints[i].Y);
                ((PolygoneContentControlView)polygonVM.FormeVue).ListePointControl[i].Margin = new Thickness(Points[i].X - DemiLargeurPoint, Points[i].Y - DemiLargeurPoint, 0.0, 0.0);
            }
            // LancerCalculs is called once, after every vertex is in place.
            polygonVM.LancerCalculs();
        }

        /// <summary>
        /// Same vertex and handle restoration as deplacerPolygone, then repositioning of any
        /// verniers attached to the polyline.
        /// </summary>
        private void deplacerPolyligne(PolylineViewModel polylineVM, ChangeRepresentationObject dataobject)
        {
            ObservableCollection<Point> points = polylineVM.PolylinePoints;
            ChangeRepresentationPolylignePolygone polylineObject = (ChangeRepresentationPolylignePolygone)dataobject;
            Double DemiLargeurPoint = (Double)Application.Current.Resources["HauteurLargeurThumbResize"] / 2;

            for (int i = 0; i < points.Count; i++)
            {
                points[i] = new Point(polylineObject.ListePoints[i].X, polylineObject.ListePoints[i].Y);
                ((PolylineContentControl)polylineVM.FormeVue).ListePointControl[i].Margin = new Thickness(points[i].X - DemiLargeurPoint, points[i].Y - DemiLargeurPoint, 0.0, 0.0);
            }

            // Each vernier lies on the segment between the first two points at its stored
            // Pourcentage, so when verniers exist the polyline needs at least two points. The
            // vernier control is centred on its point by half the HauteurLargeurVernier resource,
            // and its P1 and P2 are updated to the restored segment ends.
            if (polylineVM.VernierViewModels != null)
            {
                Double margin = (Double)Application.Current.Resources["HauteurLargeurVernier"] / 2;
                for (int j = 0; j < polylineVM.VernierViewModels.Count; j++)
                {
                    Point Vernier = Mesures.GetVernierPoint(polylineVM.PolylinePoints[0], polylineVM.PolylinePoints[1], polylineVM.VernierViewModels[j].Pourcentage);
                    Canvas.SetLeft(polylineVM.VernierViewModels[j].VernierVue.VernierControl, Vernier.X - margin);
                    Canvas.SetTop(polylineVM.VernierViewModels[j].VernierVue.VernierControl, Vernier.Y - margin);
                    polylineVM.VernierViewModels[j].CoordoneVernier = Vernier;
                    polylineVM.VernierViewModels[j].P1 = polylineVM.PolylinePoints[0];
                    polylineVM.VernierViewModels[j].P2 = polylineVM.PolylinePoints[1];
                }
            }
            // As for polygons, LancerCalculs runs after all points and verniers have been moved.
            polylineVM.LancerCalculs();
        }
        /// <summary>
        /// Centres the point control on the stored point, offsetting by half the
        /// HauteurLargeurPoint resource. With a resource of 8, a point at (100, 40) gets
        /// Canvas.Left 96 and Canvas.Top 36.
        /// </summary>
        private void deplacerPoint(PointViewModel pointVM, ChangeRepresentationObject dataobject)
        {
            ChangeRepresentationPoint pointObject = (ChangeRepresentationPoint)dataobject;
            Double demiLargeur = (Double)Application.Current.Resources["HauteurLargeurPoint"] / 2;
            Double MarginLeft = pointObject.Point.X - demiLargeur;
            Double MarginTop = pointObject.Point.Y - demiLargeur;
            Canvas.SetLeft(((PointContentControlView)pointVM.FormeVue).PointContentControl, MarginLeft);
            Canvas.SetTop(((PointContentControlView)pointVM.FormeVue).PointContentControl, MarginTop);
            // The view model keeps the point's centre, not the control's top-left corner.
            pointVM.Point = pointObject.Point;
        }

        /// <summary>
        /// Reopens the record's shape through the image's canvas view model.
        /// </summary>
        private void ouvrirForme(ChangeRepresentationObject dataobject)
        {
            imageIRVM.FormeCanvasViewModel.OpenOne(dataobject.Forme);
        }

        private void fermerForme(ChangeRepresentationObject dataobject)
        {
            // The second argument is passed as false to DeleteOne.
            imageIRVM.FormeCanvasViewModel.DeleteOne(dataobject.Forme, false);
        }
    }
}
