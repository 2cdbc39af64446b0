/*
 * WPF user control code-behind: constructing it only loads the visual tree declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class InfoCampagneReleveView : UserControl
    {
        public InfoCampagneReleveView()
        {
            InitializeComponent();
        }
    }
}
