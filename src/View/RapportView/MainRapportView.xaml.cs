/*
 * Code-behind of a WPF user control whose constructor only loads its XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class MainRapportView : UserControl
    {
        public MainRapportView()
        {
            InitializeComponent();
        }
    }
}
