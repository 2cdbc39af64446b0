using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View
{
    /// <summary>
    /// Logique d'interaction pour StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the status text block and the progress bar that this view
        /// exposes.
        /// </summary>
        public StatusBarView()
        {
            InitializeComponent();
        }
    }
}
