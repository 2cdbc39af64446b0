/*
 * ContentControl, not based on FormeContentControlView, that takes its Style from the application
 * resource keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class PointMaxContentControlView : ContentControl
    {
        public PointMaxContentControlView()
        {
            Style = Application.Current.Resources[typeof(PointMaxContentControlView)] as Style;
        }
    }
}
