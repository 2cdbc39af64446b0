/*
 * Moves the infrared image over the fused image while the user drags the thumb. The constructor
 * subscribes the drag handler; on each drag step the handler reads the ImageFusionneeViewModel
 * from the DataContext, adds the drag change to the image's top-left position and clamps the
 * result to the bounds of the preview image. The view model's PositionImgIRTopLeft is then
 * replaced with the clamped point.
 */
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    // This custom control is derived from the Thumb control and lets the user
    // drag the infrared image over the fused image with the mouse.
    internal class MoveThumbImageFusionnee : Thumb
    {
        private ImageFusionneeViewModel imageFusionneeViewModel;

        public MoveThumbImageFusionnee()
        {
            DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);
        }

        protected void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            imageFusionneeViewModel = this.DataContext as ImageFusionneeViewModel;
            if (sender == this)
            {
                double positionHorizAbscisse = imageFusionneeViewModel.PositionImgIRTopLeft.X;
                // X is kept between minus half the preview width and one and a half widths minus
                // the IR image width. With a preview 800 pixels wide and an IR width of 320, the
                // range is -400 to 880, so 870 dragged by 30 stops at 880.
                Double newAbscisse = Math.Min(Math.Max(positionHorizAbscisse + e.HorizontalChange, -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 0.5), imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelWidth * 1.5- imageFusionneeViewModel.LargeurImageIR);
                Double newOrdonnee;
                Point newPosition;

                newOrdonnee = Math.Min(Math.Max(imageFusionneeViewModel.PositionImgIRTopLeft.Y + e.VerticalChange, -imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 0.5), imageFusionneeViewModel.ImageNumVM.ApercuImage.PixelHeight * 1.5 - imageFusionneeViewModel.HauteurImageIR);
                this.Cursor = Cursors.SizeAll;
                newPosition = new Point(newAbscisse, newOrdonnee);
                imageFusionneeViewModel.PositionImgIRTopLeft = newPosition;
            } 
        }
    }
}
