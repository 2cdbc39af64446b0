using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View.ReleveView
{
    public partial class ExporerReleveView : UserControl
    {
        public ExporerReleveView()
        {
            InitializeComponent();
        }
    }
}
