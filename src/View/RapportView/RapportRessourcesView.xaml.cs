/*
 * WPF user control code-behind: construction only loads the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class RapportRessourcesView : UserControl
    {
        public RapportRessourcesView()
        {
            InitializeComponent();
        }
    }
}
