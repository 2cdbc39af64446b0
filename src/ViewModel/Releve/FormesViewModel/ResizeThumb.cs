/*
 * Two thumbs for resizing. ResizeThumb is the base for shape resize handles. At drag start it
 * focuses the window, brings the shape to the front and inserts an undo snapshot of the current
 * geometry. Subclasses change the shape in DragDelta, and drag end resets the change counters and
 * refreshes temperatures. ResizeThumbImageFusionnee resizes the IR image laid over the fused
 * image. The edge it moves depends on the thumb's alignment, a minimum size is kept, and the
 * rectangle is held within limits derived from the ImageNumVM image's pixel size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WeldaTix.Model;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.View.ReleveView;


namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    abstract class ResizeThumb : Thumb
    {
        /// <summary>
        /// Shape being resized, taken from DataContext at drag start and read by the subclasses and
        /// by DragCompleted.
        /// </summary>
        protected FormeViewModel formeVM
        {
            get;
            set;
        }

        /// <summary>
        /// Change reported by the previous DragDelta of the current drag, for subclasses that apply
        /// differences; zeroed at drag end.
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

        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
            DragStarted += new DragStartedEventHandler(ResizeThumb_DragStarted);
            DragCompleted += new DragCompletedEventHandler(ResizeThumb_DragCompleted);
        }

        protected void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            formeVM = this.DataContext as FormeViewModel;

            if (formeVM != null)
            {
                formeVM.ImageIR.MdiChild.Focus();
                FormeCanvasViewModel formeCanvas = formeVM.ImageIR.FormeCanvasViewModel;
                if (formeCanvas != null)
                {
                    // Gives the shape the highest z-index so far, then raises the counter for the
                    // next shape.
                    Canvas.SetZIndex(formeVM.FormeVue, formeCanvas.Zindexmax);
                    formeCanvas.Zindexmax++;

                    #region Inserer l object pour ctrl+Z et Ctrl+Y

                    // The snapshot is taken before any resize step so undo can restore the
                    // geometry from before the drag. Ellipse and rectangle records are tagged
                    // Resize.
                    EllipseViewModel historiqueEV = formeVM as EllipseViewModel;
                    if (historiqueEV != null)
                    {
                        ChangeRepresentationRectangleEllipse objectCRE = new ChangeRepresentationRectangleEllipse();
                        objectCRE.PointTopLeft = historiqueEV.EllipsePointTopLeft;
                        objectCRE.Height = historiqueEV.EllipseHeight;
                        objectCRE.Width = historiqueEV.EllipseWidth;
                        objectCRE.Action = HistoriqueActions.ActionType.Resize;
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
                        objectCRE.Action = HistoriqueActions.ActionType.Resize;
                        objectCRE.Forme = historiqueRV;
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(objectCRE);
                    }

                    PolygoneViewModel historiquePgoV = formeVM as PolygoneViewModel;
                    if (historiquePgoV != null)
                    {
                        HistoriqueActions.ChangeRepresentationPolylignePolygone historiquePgo = new HistoriqueActions.ChangeRepresentationPolylignePolygone();
                        historiquePgo.Action = HistoriqueActions.ActionType.Move;
                        historiquePgo.Forme = historiquePgoV;
                        // The points are copied into a new collection, so resizing the vertices in
                        // place leaves the snapshot unchanged.
                        historiquePgo.ListePoints = new System.Collections.ObjectModel.ObservableCollection<Point>(historiquePgoV.PolygonePoints);
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(historiquePgo);
                    }

                    PolylineViewModel historiquePlyV = formeVM as PolylineViewModel;
                    if (historiquePlyV != null)
                    {
                        HistoriqueActions.ChangeRepresentationPolylignePolygone historiquePlyo = new HistoriqueActions.ChangeRepresentationPolylignePolygone();
                        historiquePlyo.Action = HistoriqueActions.ActionType.Move;
                        historiquePlyo.Forme = historiquePlyV;
                        historiquePlyo.ListePoints = new System.Collections.ObjectModel.ObservableCollection<Point>(historiquePlyV.PolylinePoints);
                        formeVM.ImageIR.Historique.InsertObjectforUndoRedo(historiquePlyo);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Here the record inserted at drag start stays in the history even when the drag changed
        /// nothing.
        /// </summary>
        protected virtual void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            xChange = 0;
            yChange = 0;
            formeVM.ImageIR.MAJTemperaturesActuelles();
        }

        protected abstract void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e);
    }

    class ResizeThumbImageFusionnee : Thumb
    {
        /// <summary>
        /// View model read from DataContext again at every DragDelta.
        /// </summary>
        private ImageFusionneeViewModel imageFusionneeViewModel;

        public ResizeThumbImageFusionnee()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }
        //--------------------------------------------------------------------
        // Gestion évenements
        //--------------------------------------------------------------------

        protected void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            imageFusionneeViewModel = this.DataContext as ImageFusionneeViewModel;
            // The view's content control supplies the minimum width and height.
            FenetreImageFusionneeView imageFusionneeView = imageFusionneeViewModel.MdiChild.Content as FenetreImageFusionneeView;
            

            double heightChange = 0;
            double widthChange = 0;

            Point position = imageFusionneeViewModel.PositionImgIRTopLeft;

            // The thumb's vertical alignment chooses the edge: Bottom moves the bottom edge, and
            // Top moves the top edge and shifts the position. Any other alignment leaves the
            // height unchanged.
            switch (this.VerticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    // heightChange is the amount the height shrinks, so dragging down by 10 gives
                    // −10 and the height grows by 10. The cap keeps the height at or above
                    // MinHeight.
                    heightChange = Math.Min(-e.VerticalChange, imageFusionneeViewModel.HauteurImageIR - imageFusionneeView.MyImageFusionneeContentControl.MinHeight);
                    break;
                case VerticalAlignment.Top:
                    // Dragging the top edge down moves the top by dy and shrinks the height by the
                    // same amount, so the bottom edge stays put. Example: height 100, MinHeight
                    // 20, drag 90 gives a change of min(90, 80) = 80, so Y gains 80 and the height
                    // becomes 20.
                    heightChange = Math.Min(e.VerticalChange, imageFusionneeViewModel.HauteurImageIR - imageFusionneeView.MyImageFusionneeContentControl.MinHeight);
                    position.Y += heightChange;
                    imageFusionneeViewModel.PositionImgIRTopLeft = position;
                    break;
            }

            // Floors the height at 0.
            imageFusionneeViewModel.HauteurImageIR = (imageFusionneeViewModel.HauteurImageIR - heightChange) > 0 ? imageFusionneeViewModel.HauteurImageIR - heightChange : 0;

            switch (this.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // The left edge works like the top edge: X moves by the change and the width
                    // shrinks by it, so the right edge stays fixed.
                    widthChange = Math.Min(e.HorizontalChange, imageFusionneeViewModel.LargeurImageIR - imageFusionneeView.MyImageFusionneeContentControl.MinWidth);
                    position.X += widthChange;
                    imageFusionneeViewModel.PositionImgIRTopLeft = position;
                    break;
                case HorizontalAlignment.Right:
                    widthChange = Math.Min(-e.HorizontalChange, imageFusionneeViewModel.LargeurImageIR - imageFusionneeView.MyImageFusionneeContentControl.MinWidth);
                    break;
            }

            // Floors the width at 0.
            imageFusionneeViewModel.LargeurImageIR = (imageFusionneeViewModel.LargeurImageIR - widthChange) > 0 ? imageFusionneeViewModel.LargeurImageIR - widthChange : 0;

            // Bounds: the left edge may sit at most half the ImageNumVM pixel width to the left of
            // 0, and the right edge at most 1.5 times that width. The same rules apply vertically.
            if (position.X < -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 0.5)
            {
                // A left overshoot shrinks the width by the overshoot and pins X, so the right
                // edge stays fixed. Example: with pixel width 640 and X −350, the limit is −320,
                // so the width loses 30 and X becomes −320.
                imageFusionneeViewModel.LargeurImageIR += position.X + imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 0.5;
                position.X = -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 0.5;
                imageFusionneeViewModel.PositionImgIRTopLeft = position;
            }

            if (position.Y < -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 0.5)
            {
                imageFusionneeViewModel.HauteurImageIR += position.Y + imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 0.5;
                position.Y = -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 0.5;
                imageFusionneeViewModel.PositionImgIRTopLeft = position;
            }

            if (position.X + imageFusionneeViewModel.LargeurImageIR > imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 1.5)
            {
                // A right overshoot shrinks the width. X is then recomputed as 1.5 × pixel width −
                // new width, which equals the old X, so only the right edge moves back to the
                // limit. Example: X 400, width 600, limit 960: the width becomes 560 and X stays
                // 400.
                imageFusionneeViewModel.LargeurImageIR -= position.X + imageFusionneeViewModel.LargeurImageIR - imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 1.5;
                position.X = imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 1.5 - imageFusionneeViewModel.LargeurImageIR;
                imageFusionneeViewModel.PositionImgIRTopLeft = position;
            }

            if (position.Y + imageFusionneeViewModel.HauteurImageIR > imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 1.5)
            {
                // The bottom edge is pulled back to its limit in the same way, leaving Y
                // unchanged.
                imageFusionneeViewModel.HauteurImageIR -= position.Y + imageFusionneeViewModel.HauteurImageIR - imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 1.5;
                position.Y = imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 1.5 - imageFusionneeViewModel.HauteurImageIR;
                imageFusionneeViewModel.PositionImgIRTopLeft = position;
            }
        }
    }
}
