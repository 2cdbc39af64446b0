/*
 * WPF user control code-behind; the constructor does nothing beyond loading its XAML-declared
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class GrandeurPhysiqueReleveView : UserControl
    {
        public GrandeurPhysiqueReleveView()
        {
            InitializeComponent();
        }
    }
}
