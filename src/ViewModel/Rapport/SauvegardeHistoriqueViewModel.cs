/*
 * Keeps the list of recently opened or saved report paths. The list is read from
 * HistoriqueSauvegarde.xml in the data directory at construction, OpenSaveRapViewModel inserts
 * paths into it as reports are opened or saved, and it is written back when the main window
 * closes. The Ouvrir command reopens the path selected in the ribbon through
 * OpenSaveRapViewModel.OpenRapport.
 */
using WeldaTix.Model.Rapport;
using System;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.Win32;

namespace WeldaTix.ViewModel.Rapport
{
    /// <summary>Classe gérant les sauvegardes précédentes</summary>
    class SauvegardeHistoriqueViewModel:ViewModelBase
    {
        #region Attributs

        MainViewModel mainViewModel;
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }

        /// <summary>
        /// Stays empty when no history file can be read.
        /// </summary>
        ObservableNoDoublonWithRemplacementCollection<string> historiqueSauvegardes = new ObservableNoDoublonWithRemplacementCollection<string>();

        /// <summary>Pour remonter les sauvegardes déjà utilisées</summary>
        public ObservableNoDoublonWithRemplacementCollection<string> HistoriqueSauvegardes
        {
            get { return historiqueSauvegardes; }
        }

        private ICommand ouvrir;
        public ICommand Ouvrir
        {
            get
            {
                if (ouvrir == null) ouvrir = new RelayCommand(() => DoOuvrir(), () => true);
                return ouvrir;
            }
        }

        #endregion

        /// <summary>Constructeur de SauvegardeHistoriqueViewModel</summary>
        public SauvegardeHistoriqueViewModel(MainViewModel mainViewModel)
        {
            // MainWindow must already exist, because the Closing handler is attached to it here.
            this.mainViewModel = mainViewModel;
            initialiserHistoriqueSauvegardes();

            // Permet d'enregistrer l'historique et les liste d'auto complétion dans la méthode Main_Window_closing
            mainViewModel.MainWindow.Closing += new CancelEventHandler(MainWindows_Closing);
        }
        private void initialiserHistoriqueSauvegardes()
        {
            ObservableNoDoublonWithRemplacementCollection<string> historiqueLu = new ObservableNoDoublonWithRemplacementCollection<string>();
            XmlSerializer formatter = new XmlSerializer(
                typeof(ObservableNoDoublonWithRemplacementCollection<string>));
            try
            {
                using (StreamReader str = new StreamReader(
                                            App.DataDirectory.LocalPath + "HistoriqueSauvegarde.xml"))
                {
                    // XmlSerializer fills the collection through Add, so the duplicate rule and
                    // six-entry limit also apply to what is read.
                    historiqueLu = formatter.Deserialize(str)
                                    as ObservableNoDoublonWithRemplacementCollection<string>;
                }
                // The list is replaced only after a successful read. A missing or malformed file
                // is ignored and the empty list is kept.
                historiqueSauvegardes = historiqueLu;
            }
            catch
            {
            }
        }
        private void sauvegardeListesAutoCompletion()
        {
            XmlSerializer formatter = new XmlSerializer(
                typeof(ObservableNoDoublonWithRemplacementCollection<string>));
            try
            {
                // The file is rewritten in full on each close. Write errors are swallowed, so
                // closing never fails because of the history.
                using (StreamWriter str = new StreamWriter(
                                            App.DataDirectory.LocalPath + "HistoriqueSauvegarde.xml"))
                {
                    formatter.Serialize(str, historiqueSauvegardes);
                }
            }
            catch
            {
            }
        }

        private void MainWindows_Closing(object sender, CancelEventArgs e)
        {
            sauvegardeListesAutoCompletion();
        }

        #region Méthodes

        /// <summary>Ouvre la sauvegarde passée en param avec la fonction d'ouverture déjà existante</summary>
        private void DoOuvrir()
        {
            // Opens whatever path is selected in the ribbon's history control. If nothing is
            // selected, SelectedValue is null and there is nothing to open.
            if (mainViewModel.MainWindow.Rubban.SauvegardeHistorique.SelectedValue == null)
                return;
            // The stored string is an absolute path, which Uri accepts. OpenRapport then asks for
            // confirmation if windows are open.
            this.MainViewModel.RapViewModel.OpenSaveRapViewModel.OpenRapport(new Uri(mainViewModel.MainWindow.Rubban.SauvegardeHistorique.SelectedValue.ToString()));
        }

        #endregion
    }
}
