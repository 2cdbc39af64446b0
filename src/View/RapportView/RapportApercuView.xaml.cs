/*
 * WPF user control code-behind whose only work is loading its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView
{
    public partial class RapportApercuView : UserControl
    {
        public RapportApercuView()
        {
            InitializeComponent();
        }
    }
}
