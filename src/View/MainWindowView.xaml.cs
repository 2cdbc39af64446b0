using System.Windows;
using WeldaTix.ViewModel;

namespace WeldaTix.View
{
    /// <summary>
    /// Fenêtre principale : ruban, mode relevé ou rapport, barre d'état. Son ViewModel est créé
    /// une fois les contrôles construits, car les sous-ViewModels s'y abonnent dès leur création.
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            InitializeComponent();
            DataContext = new MainViewModel(this);
        }
    }
}
