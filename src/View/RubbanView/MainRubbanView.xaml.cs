/*
 * A user control whose constructor only calls InitializeComponent; everything it shows and every
 * binding it has are defined in the matching XAML file, not in this code.
 */
using System.Windows;
using System.Windows.Controls;
using WeldaTix.ViewModel;
using System.Windows.Threading;
using WeldaTix.Model;
using Microsoft.Win32;
namespace WeldaTix.View.RubbanView
{
    /// <summary>
    /// Logique d'interaction pour MainRubbanView.xaml
    /// </summary>
    public partial class MainRubbanView : UserControl
    {
        #region Constructeur
        public MainRubbanView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
