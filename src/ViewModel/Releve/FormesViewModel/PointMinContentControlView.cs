/*
 * Follows the same pattern as PointContentControlView's max counterpart, styling itself from
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class PointMinContentControlView : ContentControl
    {
        public PointMinContentControlView()
        {
            // Application.Current must exist or this throws, and a missing or non-Style resource
            // leaves Style null.
            Style = Application.Current.Resources[typeof(PointMinContentControlView)] as Style;
        }
    }
}
