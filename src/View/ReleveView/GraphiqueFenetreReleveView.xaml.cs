/*
 * Code-behind for a WPF user control whose constructor only builds the elements from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class GraphiqueFenetreReleveView : UserControl
    {
        public GraphiqueFenetreReleveView()
        {
            InitializeComponent();
        }
    }
}
