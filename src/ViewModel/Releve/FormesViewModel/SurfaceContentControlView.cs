/*
 * Surface shape view whose only behaviour is switching hit testing on a move thumb inside its
 * control template.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class SurfaceContentControlView : FormeContentControlView
    {
        public void MoveThumbHitTestVisible(bool visible)
        {
            // With no template applied, the call does nothing.
            if(this.Template != null)
            {
                // The thumb is changed only when the template holds a Grid named grilleSurface and
                // a MoveThumbSurface named PART_MoveThumb. If either is missing, the call is
                // silently ignored.
                Grid grilleSurface = this.Template.FindName("grilleSurface", this) as Grid;

                if (grilleSurface != null)
                {
                    MoveThumbSurface move = this.Template.FindName("PART_MoveThumb", this) as MoveThumbSurface;
                    if (move != null)
                        move.IsHitTestVisible = visible;
                }
            }
        }
    }
}
