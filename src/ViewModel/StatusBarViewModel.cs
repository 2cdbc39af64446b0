/*
 * Holds the status bar text. It starts with the localized welcome message, can show a temporary
 * message that a DispatcherTimer later swaps back to the default, and can restore the default
 * directly.
 */
using System;
using System.Windows;
using System.Windows.Threading;


namespace WeldaTix.ViewModel
{
    class StatusBarViewModel : ViewModelBase
    {
        #region Attributs

        private MainViewModel mainViewModel;

        private string texte;

        private DispatcherTimer minuterieMessage; // minuterie du dernier message temporaire

        /// <summary>
        /// Looked up in the resources on each read, so each restore fetches the string again.
        /// </summary>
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
        public string Texte
        {
            get { return texte; }
            set
            {
                texte = value;
                OnPropertyChanged("Texte");
            }
        }

        #endregion


        #region Constructeurs

        public StatusBarViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

            texte = messageDefaut;

        }
        #endregion


        #region Méthodes

        /// <summary>
        /// The timer fires once after the given seconds, then stops itself. A later call stops the
        /// earlier timer, so the new message keeps its whole duration.
        /// </summary>
        public void AfficherMessageTemporaire(string message, int secondes)
        {
            Texte = message;
            
            minuterieMessage?.Stop();
            // This constructor starts the timer at once on the application dispatcher, so the
            // restore runs on the UI thread; with 0 seconds, it runs at the next background
            // dispatch.
            minuterieMessage = new DispatcherTimer(TimeSpan.FromSeconds(secondes), DispatcherPriority.Background, RestaurerMessageDefaut, Application.Current.Dispatcher);
        }

        private void RestaurerMessageDefaut(object sender, EventArgs e)
        {
            // The timer stops itself after this first tick, so the default is restored only once.
            Texte = messageDefaut;
            (sender as DispatcherTimer).Stop();
        }

        /// <summary>
        /// A timer that is still pending is not stopped, so its tick sets the default again later.
        /// </summary>
        public void RestaurerMessageDefaut()
        {
            Texte = messageDefaut;
        }
        #endregion
    }
}
