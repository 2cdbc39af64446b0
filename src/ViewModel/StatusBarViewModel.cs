using System;
using System.Windows;
using System.Windows.Threading;


namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Status bar text. After a temporary message it returns to the localized welcome message.
    /// </summary>
    class StatusBarViewModel : ViewModelBase
    {
        #region Attributs

        private MainViewModel mainViewModel;

        private string text1;

        private DispatcherTimer minuterieMessage; // minuterie du dernier message temporaire

        private string messageDefaut
        {
            get { return MainViewModel.RmReleve.GetString("BienvenueDansLeStudio"); }
        }

        #endregion

        #region Proprietes
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }
        public string Text1
        {
            get { return text1; }
            set
            {
                text1 = value;
                OnPropertyChanged("Text1");
            }
        }

        #endregion


        #region Constructeurs

        public StatusBarViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

            text1 = messageDefaut;

        }
        #endregion


        #region Méthodes

        /// <summary>
        /// The timer fires once after the given seconds, then stops itself. A later call stops the
        /// earlier timer, so the new message keeps its whole duration.
        /// </summary>
        public void AfficherMessageTemporaire(string message, int secondes)
        {
            Text1 = message;
            
            // The timer is created on the UI dispatcher, so it can be called from any thread; the
            // constructor starts it at once.
            minuterieMessage?.Stop();
            minuterieMessage = new DispatcherTimer(TimeSpan.FromSeconds(secondes), DispatcherPriority.Background, RestaurerMessageDefautText1, Application.Current.Dispatcher);
        }

        private void RestaurerMessageDefautText1(object sender, EventArgs e)
        {
            Text1 = messageDefaut;
            (sender as DispatcherTimer).Stop();
        }

        public void RestaurerMessageDefautText1()
        {
            Text1 = messageDefaut;
        }
        #endregion
    }
}
