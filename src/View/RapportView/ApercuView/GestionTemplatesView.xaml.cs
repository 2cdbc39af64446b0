/*
 * Code-behind for a window that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.RapportView.ApercuView
{
    public partial class GestionTemplatesView : Window
    {
        public GestionTemplatesView()
        {
            InitializeComponent();   
        }
    }
}
