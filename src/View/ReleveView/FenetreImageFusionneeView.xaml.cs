/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class FenetreImageFusionneeView : UserControl
    {
        public FenetreImageFusionneeView()
        {
            InitializeComponent();
        }
    }
}
