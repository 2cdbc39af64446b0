/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class ExplorerImageIR : UserControl
    {
        public ExplorerImageIR()
        {
            InitializeComponent();
        }
    }
}
