/*
 * WPF user control code-behind whose constructor only loads its XAML-declared elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class TabBluetooth : UserControl
    {
        public TabBluetooth()
        {
            InitializeComponent();
        }
    }
}
