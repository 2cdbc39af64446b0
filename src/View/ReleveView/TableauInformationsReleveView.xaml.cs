/*
 * Code-behind of a WPF user control; construction only calls InitializeComponent to build its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class TableauInformationsReleveView : UserControl
    {
        public TableauInformationsReleveView()
        {
            InitializeComponent();
        }
    }
}
