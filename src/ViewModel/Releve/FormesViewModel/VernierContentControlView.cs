/*
 * Vernier shape view with a canvas created at construction and a MoveThumbVernier field left null
 * until set.
 */
using System.Windows.Controls;
using System.Windows;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class VernierContentControlView : FormeContentControlView
    {
        public VernierContentControlView()
        {
            this.CanvasVernier = new Canvas();
        }

        public MoveThumbVernier VernierControl;
        public Canvas CanvasVernier;
    }
}
