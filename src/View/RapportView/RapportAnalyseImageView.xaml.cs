/*
 * WPF user control code-behind; constructing it just builds the elements declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class RapportAnalyseImageView : UserControl
    {
        public RapportAnalyseImageView()
        {
            InitializeComponent();
        }
    }
}
