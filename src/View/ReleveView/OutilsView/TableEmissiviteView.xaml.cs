/*
 * Code-behind of a WPF window, not a user control; its constructor only loads the XAML-declared
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView.OutilsView
{
    public partial class TableEmissiviteView : Window
    {
        public TableEmissiviteView()
        {
            InitializeComponent();
        }
    }
}
