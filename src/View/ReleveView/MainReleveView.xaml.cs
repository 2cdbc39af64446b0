using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using WeldaTix.ViewModel;
using WeldaTix.Model;



namespace WeldaTix.View.ReleveView
{
    public partial class MainReleveView
    {
        #region Constructors
        /// <summary>
        /// InitializeComponent builds the layout from the XAML. The named elements (Container,
        /// ExplorerReleveView, TabBluetooth and the rest) stay null until it has run.
        /// </summary>
        public MainReleveView()
        {
            InitializeComponent();
        }
        #endregion

    }
}
