using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.View
{
    public partial class InfoWindowView : Window
    {
        // Code behind minimal pour initialiser la vue 
        public InfoWindowView()
        {
            // Builds the window's controls from its XAML definition.
            InitializeComponent(); 
        }
    }
}
