/*
 * Code-behind for a WPF user control: the constructor only calls InitializeComponent to load its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class RapportAnalyseView : UserControl
    {
        public RapportAnalyseView()
        {
            InitializeComponent();
        }
    }
}
