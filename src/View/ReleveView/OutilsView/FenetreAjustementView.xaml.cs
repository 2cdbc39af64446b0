/*
 * A window whose constructor only runs InitializeComponent, so its layout and behaviour come from
 * the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
namespace WeldaTix.View.ReleveView.OutilsView
{
    /// <summary>
    /// Interaction logic for FenetreAjustementView.xaml
    /// </summary>
    public partial class FenetreAjustementView : Window
    {
       
        public FenetreAjustementView()
        {
            InitializeComponent();
        }


    }
}
