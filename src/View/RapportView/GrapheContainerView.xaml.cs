/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class GrapheContainerView : UserControl
	{
        public GrapheContainerView()
        {
            this.InitializeComponent();
        }
    }    
}
