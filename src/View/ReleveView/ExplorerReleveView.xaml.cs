/*
 * Code-behind of a WPF user control that only loads its XAML-defined elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class ExplorerReleveView : UserControl
    {
        public ExplorerReleveView()
        {
            InitializeComponent();
        }
    }
}
