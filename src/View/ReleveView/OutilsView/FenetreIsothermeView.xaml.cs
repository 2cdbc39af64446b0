/*
 * A window whose code-behind only calls InitializeComponent in its constructor; its elements and
 * bindings are defined in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;

using OxyPlot.Axes;
using WeldaTix.Model.Images;

namespace WeldaTix.View.ReleveView.OutilsView
{
    /// <summary>
    /// Logique d'interaction pour FenetreIsothermeView.xaml
    /// </summary>
    public partial class FenetreIsothermeView : Window
    {

        public FenetreIsothermeView()
        {
            InitializeComponent();
        }
    }
}
