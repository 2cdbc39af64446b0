/*
 * Code-behind for a WPF user control whose whole layout comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace WeldaTix.View.ReleveView
{
    /// <summary>
    /// Logique d'interaction pour FenetreReleveView.xaml
    /// </summary>
    public partial class FenetreReleveView : System.Windows.Controls.UserControl
    {

        public FenetreReleveView()
        {
            // InitializeComponent loads the XAML, so named elements exist only after it runs.
            this.InitializeComponent();
        }
    }

}
