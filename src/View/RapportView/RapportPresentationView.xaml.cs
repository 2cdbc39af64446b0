/*
 * Code-behind of a WPF user control; its constructor only builds the XAML-declared visual tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class RapportPresentationView : UserControl
    {
        public RapportPresentationView()
        {
            InitializeComponent();
        }
    }
}
