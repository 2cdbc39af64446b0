using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WPF.MDI;
using WeldaTix.Model;
using WeldaTix.View;
using System;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.Rapport;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Survey-mode view model: it owns the MDI image windows and the side panels, and handles
    /// closing windows, the physical-measurement target and the sensor indicators.
    /// </summary>
    internal class RelViewModel : ViewModelBase
    {

        #region Attributs

        /// <summary>
        /// Correspond au ViewModel principal
        /// </summary>
        MainViewModel mainViewModel;


        /// <summary>
        /// Correspond au ViewModel de la gestion des images (Fonctions complexes liées aux ImageIR)
        /// </summary>
        GestionImageViewModel gestionImageViewModel;
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
            set { mainViewModel = value; OnPropertyChanged("MainViewModel"); }
        }

        /// <summary>
        /// Liste des enfants 
        /// </summary>
        ObservableCollection<MdiChildViewModel> mdiChildren;

        /// <summary>
        /// Child actuel
        /// </summary>
        MdiChildViewModel mdiChildActive;

        /// <summary>
        /// ViewModel de l'explorer
        /// </summary>
        ExplorerViewModel explorerViewModel;
        
        /// <summary>
        /// ViewModel de la gestion des formes
        /// </summary>
        GestionFormesViewModel gestionFormesViewModel;

        /// <summary>
        /// ViewModel du tableau des températures
        /// </summary>
        TemperaturesViewModel temperaturesViewModel;

        /// <summary>
        /// ViewModel du tableau d'informations
        /// </summary>
        TableauInformationViewModel tableauInformationViewModel;

        /// <summary>
        /// ViewModel du tableau d'emissivité
        /// </summary>
        EmissiviteTableViewModel emissiviteTableViewModel;

        /// <summary>
        /// Commande fermant la fenetre active
        /// </summary>
        ICommand fermerActive;

        /// <summary>
        /// Commande fermant toutes les fenetres
        /// </summary>
        ICommand fermerTout;

        /// <summary>
        /// Permet l'utilisation du pointeur pour ajout des formes
        /// </summary>
        bool autorisePointeur;

        /// <summary>
        /// Commande fermant lorsque la tab des grandeurs physiques change
        /// </summary>
        ICommand grandeursPhysiquesSelectionChanged;

        /// <summary>
        /// ViewModel de la gestion des images dans le mode fusion
        /// </summary>
        GestionImageFusionneeViewModel gestionImageFusionneeViewModel;
        

        #endregion

        #region Propriétés

        /// <summary>
        /// Accesseur de la liste des enfants
        /// </summary>
        public ObservableCollection<MdiChildViewModel> MdiChildren { get { return mdiChildren; } set { mdiChildren = value; OnPropertyChanged("MdiChildren"); } }

        /// <summary>
        /// Accesseur du child actif
        /// </summary>
        public MdiChildViewModel MdiChildActive { get { return mdiChildActive; } set { mdiChildActive = value; OnPropertyChanged("MdiChildActive"); } }

        /// <summary>
        /// Accesseur du ViewModel de l'explorer
        /// </summary>
        public ExplorerViewModel ExplorerViewModel { get { return explorerViewModel; } set { explorerViewModel = value; OnPropertyChanged("ExplorerViewModel"); } }

        /// <summary>
        /// Accesseur du ViewModel de la gestion des images
        /// </summary>
        public GestionImageViewModel GestionImageViewModel { get { return gestionImageViewModel; } set { gestionImageViewModel = value; OnPropertyChanged("GestionImageViewModel"); } }

        /// <summary>
        /// Accesseur du ViewModel de la gestion des formes
        /// </summary>
        public GestionFormesViewModel GestionFormesViewModel { get { return gestionFormesViewModel; } set { gestionFormesViewModel = value; OnPropertyChanged("GestionFormesViewModel"); } }

        /// <summary>
        /// Accesseur du ViewModel de la gestion des températures
        /// </summary>
        public TemperaturesViewModel TemperaturesViewModel { get { return temperaturesViewModel; } set { temperaturesViewModel = value; OnPropertyChanged("TemperaturesViewModel"); } }

        /// <summary>
        /// Accesseur du ViewModel du tableau d'informations
        /// </summary>
        public TableauInformationViewModel TableauInformationViewModel { get { return tableauInformationViewModel; } set { tableauInformationViewModel = value; OnPropertyChanged("TableauInformationViewModel"); } }

        /// <summary>
        /// Accesseur du ViewModel de la gestion des images dans le mode fusion
        /// </summary>
        public GestionImageFusionneeViewModel GestionImageFusionneeViewModel { get { return gestionImageFusionneeViewModel; } }

        /// <summary>
        /// Accesseur du ViewModel du tableau d'emissivité
        /// </summary>
        public EmissiviteTableViewModel EmissiviteTableViewModel { get { return emissiviteTableViewModel; } set { emissiviteTableViewModel = value; OnPropertyChanged("EmissiviteTableViewModel"); } }

        /// <summary>
        /// Propriété de la visibilité de l'icone bluetooth de la température ambiante
        /// </summary>
        public Visibility ViewIconBlueTempAmb { get { return viewIconBlueTempAmb; } set { viewIconBlueTempAmb = value; OnPropertyChanged("ViewIconBlueTempAmb"); } }
        /// <summary>
        /// Sensor icons start hidden until a Bluetooth sensor reports a connection.
        /// </summary>
        private Visibility viewIconBlueTempAmb = Visibility.Collapsed;

        /// <summary>
        /// Propriété de la visibilité de l'icone bluetooth de l'humidité
        /// </summary>
        public Visibility ViewIconBlueHumidity { get { return viewIconBlueHumidity; } set { viewIconBlueHumidity = value; OnPropertyChanged("ViewIconBlueHumidity"); } }
        private Visibility viewIconBlueHumidity = Visibility.Collapsed;
        /// <summary>
        /// Propriété de la visibilité de l'icone bluetooth de la distance
        /// </summary>
        public Visibility ViewIconBlueDist { get { return viewIconBlueDist; } set { viewIconBlueDist = value; OnPropertyChanged("ViewIconBlueDist"); } }
        private Visibility viewIconBlueDist = Visibility.Collapsed;
        /// <summary>
        /// Accesseur de la commande permettant de fermer le child actif
        /// </summary>
        public ICommand FermerActive
        {
            get
            {
                if (fermerActive == null)
                {
                    // Commands are created lazily on first access and reused afterward, so the
                    // bindings always see the same instance.
                    fermerActive = new RelayCommand(() => DoFermerActive(),
                        () => CanDoFermerActive());
                }
                return fermerActive;
            }
        }

        /// <summary>
        /// Accesseur de la commande permettant de fermer tous les enfants
        /// </summary>
        public ICommand FermerTout
        {
            get
            {
                if (fermerTout == null)
                {
                    fermerTout = new RelayCommand(() => DoFermerTout(), () => CanDoFermerTout());
                }
                return fermerTout;
            }
        }

        /// <summary>
        /// Accesseur sur la valeur du pointeur permettant l'utilisation du pointeur pour ajout des formes
        /// </summary>
        public bool AutorisePointeur
        {
            get { return autorisePointeur; }
            // The cursor loop runs on every assignment, even when the value is unchanged, so
            // setting the same value again still refreshes the cursor on images opened since.
            set
            {
                if (autorisePointeur != value)
                {
                    autorisePointeur = value;
                    OnPropertyChanged("AutorisePointeur");
                }
                // Boucle sur toutes les images afin de modifier le pointeur
                foreach(MdiChildViewModel child in MdiChildren)
                {
                    // Only image children carry a shape canvas; other child types are left
                    // untouched.
                    ImageIRViewModel imageIR = child as ImageIRViewModel;
                    if (imageIR != null)
                    {
                        if (autorisePointeur)
                        {
                            imageIR.FormeCanvasViewModel.FormeCanvas.Cursor = Cursors.Cross;
                        }
                        else
                        {
                            imageIR.FormeCanvasViewModel.FormeCanvas.Cursor = Cursors.Arrow;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accesseur sur la commande qui à lieu quand la cible des grandeurs physique est modifié
        /// </summary>
        public ICommand GrandeursPhysiquesSelectionChanged
        {
            get
            {
                if (grandeursPhysiquesSelectionChanged == null)
                {
                    // The selection-change command is always executable;
                    // DoChangerCibleGrandeursPhysiques handles every parameter type itself.
                    grandeursPhysiquesSelectionChanged = new RelayCommand1Parameter((object param) => DoChangerCibleGrandeursPhysiques(param), (object param) => true);
                }
                return grandeursPhysiquesSelectionChanged;
            }
        }

        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur du ViewModel de création Releve
        /// </summary>
        /// <param name="mainViewModel">ViewModel principal</param>
        public RelViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            gestionImageViewModel = new GestionImageViewModel(mainViewModel);
            mdiChildren = new ObservableCollection<MdiChildViewModel>();
            explorerViewModel = new ExplorerViewModel(mainViewModel, TypeExplorer.ExplorerReleve);
            gestionFormesViewModel = new GestionFormesViewModel(mainViewModel);
            temperaturesViewModel = new TemperaturesViewModel(mainViewModel);
            tableauInformationViewModel = new TableauInformationViewModel(mainViewModel);
            emissiviteTableViewModel = new EmissiviteTableViewModel(mainViewModel);
            gestionImageFusionneeViewModel = new GestionImageFusionneeViewModel(mainViewModel);
            // Assigned through the property, not the field, so the cursor loop runs; MdiChildren
            // must already exist at this point or the loop would fail.
            AutorisePointeur = false;

            // The explorer show and hide buttons are wired once here and never unhooked, so the
            // view model lives as long as the main window's survey view.
            mainViewModel.MainWindow.Releve.GridSplitterButtonMaskExplorer.MouseDown += MasquerExplorer; // Gère le clic sur le bouton pour masquer l'explorer
            mainViewModel.MainWindow.Releve.GridSplitterButtonShowExplorer.MouseDown += AfficherExplorer; 
            // Changement de cible des grandeurs physiques : la commande reçoit la ComboBox
            mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.selectionCible.SelectionChanged += (sender, e) => GrandeursPhysiquesSelectionChanged.Execute(sender);

        }

        #endregion

        #region Méthodes

        #region Fonctions relatives au menu 

        /// <summary>
        /// Condition de fermeture de l'enfant actuel
        /// </summary>
        /// <returns>Retourne true si la fermeture peut avoir lieu sinon, retourne false</returns>
        bool CanDoFermerActive()
        {
            // Both close commands are available only while some child is active; closing all is
            // not offered when children exist but none is active.
            if (mainViewModel.RelViewModel.MdiChildActive != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Fonction appellée lors de la fermeture de l'enfant courant
        /// </summary>
        public void DoFermerActive(ClosingEventArgs evennement = null)
        {
            // DoFermerActive warns about lost work and report usage, then closes the active child;
            // a No answer leaves every window open.
            ImageIRViewModel imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIR != null)
            {
                string messageQuestionFermeture = this.MainViewModel.RmReleve.GetString("VoulezVousFermerLaFenetre") + " \"" + imageIR.NomImage + "\"  ?";
                // Any shape on the image counts as work that would be lost, even if nothing else
                // was edited.
                bool formeOuModificationSupprimee = (imageIR.ListeFormeViewModel.Count > 0);
                if (formeOuModificationSupprimee)
                {
                    messageQuestionFermeture += this.MainViewModel.RmReleve.GetString("ToutesFormesAjoutesEtDonneesModifieesSerontPerdus");
                }
                bool fenetreEditeModeRapport = false;

                // Recherche si l'image est en mode rapport = affichage d'un avertissemnt.
                foreach (InspectionViewModel inspectionViewModel in mainViewModel.RapViewModel.ListeInspectionViewModel)
                {
                    // The loop does not break on a match, so every inspection is scanned; the flag
                    // only ever goes from false to true.
                    if (inspectionViewModel.ImageIRViewModel == imageIR)
                        fenetreEditeModeRapport = true;
                }
                if (fenetreEditeModeRapport)
                {
                    messageQuestionFermeture += (this.MainViewModel.RmReleve.GetString("AvertissementImageEditeModeRapport"));
                }
                
                MessageBoxResult response;
                // The confirmation appears only when shapes would be lost or the image is used by
                // an inspection in report mode; otherwise the window closes without asking.
                if (formeOuModificationSupprimee || fenetreEditeModeRapport)
                {

                    response = MessageBox.Show(mainViewModel.MainWindow, messageQuestionFermeture,
                        this.MainViewModel.RmReleve.GetString("ConfirmationDeFermeture"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (response == MessageBoxResult.No)
                    {
                        // When called from a window's Closing event, setting Cancel keeps that
                        // window open; when called from the menu command the argument is null and
                        // a plain return is enough.
                        if (evennement != null)
                        {
                            evennement.Cancel = true;
                        }
                        return;
                    
                    }
                }
            }

            // Non-image children (anything not an ImageIRViewModel) skip the question entirely and
            // reach this point directly.
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                MdiChild enfant = mainViewModel.RelViewModel.MdiChildActive.MdiChild;
                // FermerFenetre runs before Close so the image bookkeeping is released while the
                // MdiChild is still alive; swapping the order would hand a closed window to it.
                gestionImageViewModel.FermerFenetre(enfant);
                enfant.Close();
            }
        }

        /// <summary>
        /// Fonction appellée l'orsque l'on ferme tous les enfants
        /// </summary>
        /// <param name="verbose">Si verbose est true, on affiche un message de confirmation de suppression des fenetres</param>
        public void DoFermerTout(bool verbose = true)
        {
            if (verbose)
            {
                MessageBoxResult response;
                response = MessageBox.Show(mainViewModel.MainWindow, this.MainViewModel.RmReleve.GetString("AvertissementFermetureToutesFenetres"),
                 this.MainViewModel.RmReleve.GetString("ConfirmationDeFermeture"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (response == MessageBoxResult.No)
                    return;
            }
            // Iterates from the last child down because each Close can remove an entry from
            // MdiChildren; walking forward would skip the window that slides into the freed index.
            for (int i = mainViewModel.RelViewModel.MdiChildren.Count - 1; i >= 0; i--)
            {
                // On utilise i < ... pour les cas où une fenetre fail la validation de fermeture
                if (i < mainViewModel.RelViewModel.MdiChildren.Count)
                {
                    MdiChild enfant = mainViewModel.RelViewModel.MdiChildren[i].MdiChild;
                    gestionImageViewModel.FermerFenetre(enfant);
                    enfant.Close();
                }
             }
            // The height offset is reset only after the whole loop, so new windows start again
            // from the top even when some children stayed open.
            gestionImageViewModel.OffsetHauteur = 0;
        }

        /// <summary>
        /// Vérifie la fermeture d'un enfant 
        /// </summary>
        /// <returns>Retourne true si la fermeture des enfants peut avoir lieu sinon, retourne false</returns>
        bool CanDoFermerTout()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                return true;
            }
            else
                return false;

        }

        #endregion

        /// <summary>
        /// Change les bindings pour la l'onglet des grandeurs physque lorsque la cible change
        /// </summary>
        public void DoChangerCibleGrandeursPhysiques(object param)
        {
            //Si il existe un object on change les bindings
            if (param != null)
            {
                //Création d'une forme
                FormeViewModel forme = null;
                ComboBox cb = param as ComboBox;
                //Si le param est une comboBox
                if (cb != null)
                {
                    // An empty combo selection or an item that is not a FormeViewModel yields null
                    // and falls back to the image target.
                    forme = cb.SelectedItem as FormeViewModel;
                }
                else
                {
                    forme = param as FormeViewModel;
                }
                // No shape selected means the image itself is the target: all four fields bind to
                // the active child and humidity and ambient temperature become editable again.
                if (forme == null)
                {
                    // Index 0 of the target combo box is taken to stand for the whole image, so
                    // the combo is reset to match the bindings below.
                    this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.selectionCible.SelectedIndex = 0;
                    // Bindings use LostFocus, so a typed value reaches the source only when the
                    // field loses focus, not on every keystroke.
                    Binding bindingReleve = new Binding("GrandeursPhysiquesActuelles.Emissivite")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.EmissiviteConverter)Application.Current.Resources["EmissiviteConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.SetBinding(TextBox.TextProperty, bindingReleve);
                    //Changement binding Humidite
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.Humidite")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.HumiditeConverter)Application.Current.Resources["HumiditeConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.SetBinding(TextBox.TextProperty, bindingReleve);
                    //Changement binding Température
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.TempAmbiante")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.TemperatureConverter)Application.Current.Resources["TemperatureConverter"],
                        ConverterParameter = 2
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.SetBinding(TextBox.TextProperty, bindingReleve);
                    //Changemlent binding Distance
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.DistanceEffective")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.DistanceConverter)Application.Current.Resources["DistanceConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampDistEff.SetBinding(TextBox.TextProperty, bindingReleve);
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.IsEnabled = true;
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.IsEnabled = true;
                    ImageIRViewModel actif = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                    if (actif != null)
                    {
                        // Reapplies the sensor state for the active image, since fields enabled
                        // just above may need to be disabled again if a sensor is connected.
                        actif.TabBluetooth.RefreshTabBluetooth();
                    }
                }
                else
                {
                    // A shape target binds emissivity and distance to the shape, while humidity
                    // and ambient temperature stay bound to the active image and are made
                    // read-only, as these are shared by all shapes of the image.
                    this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.selectionCible.SelectedItem = forme;
                    Binding bindingReleve = new Binding("GrandeursPhysiquesActuelles.Emissivite")
                    {
                        Source = forme,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.EmissiviteConverter)Application.Current.Resources["EmissiviteConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.SetBinding(TextBox.TextProperty, bindingReleve);
                    //Changemlent binding Distance
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.DistanceEffective")
                    {
                        Source = forme,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.DistanceConverter)Application.Current.Resources["DistanceConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampDistEff.SetBinding(TextBox.TextProperty, bindingReleve);
                    //Changement binding Humidite
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.Humidite")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.HumiditeConverter)Application.Current.Resources["HumiditeConverter"]
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.SetBinding(TextBox.TextProperty, bindingReleve);
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.IsEnabled = false;
                    //Changement binding Température
                    bindingReleve = new Binding("GrandeursPhysiquesActuelles.TempAmbiante")
                    {
                        Source = MdiChildActive,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
                        Converter = (Converter.TemperatureConverter)Application.Current.Resources["TemperatureConverter"],
                        ConverterParameter = 2
                    };
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.SetBinding(TextBox.TextProperty, bindingReleve);
                    mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// Change les icones lorsque l'humidité change
        /// <param name="value">true si connecté, false si non</param>
        /// </summary>
        public void BluetoothHumidity(bool value)
        {
            //Changements
            if (value)
            {
                ViewIconBlueHumidity = Visibility.Visible;
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.IsEnabled = false;
            }
            else
            {
                ViewIconBlueHumidity = Visibility.Collapsed;
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampHumidite.IsEnabled = true;
            }
        }

        /// <summary>
        /// Change les icones lorsque la tempartutare ambiante change
        /// <param name="value">true si connecté, false si non</param>
        /// </summary>
        public void BluetoothTempAmb(bool value)
        {
            // Same pattern as the humidity sensor: connected means read-only field and visible
            // icon.
            if (value)
            {
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.IsEnabled = false;
                ViewIconBlueTempAmb = Visibility.Visible;
            }
            else
            {
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampTempAmb.IsEnabled = true;
                ViewIconBlueTempAmb = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Change les icones lorsque la distance en mètres change
        /// <param name="value">true si connecté, false si non</param>
        /// </summary>
        public void BluetoothDist(bool value)
        {
            //Changements
            if (value)
            {
                ViewIconBlueDist = Visibility.Visible;
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampDistEff.IsEnabled = false;
            }
            else
            {
                ViewIconBlueDist = Visibility.Collapsed;
                mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampDistEff.IsEnabled = true;
            }
        }

        /// <summary>
        /// Change la visibilité de l'explorer à masqué
        /// </summary>
        /// <param name="sender">Objet correspond</param>
        /// <param name="e">Instance correspondant au paramètre de l'évènement du click souris</param>
        void MasquerExplorer(object sender, MouseButtonEventArgs e)
        {
            // A width of zero hides the explorer column without removing it, so AfficherExplorer
            // can restore it.
            mainViewModel.MainWindow.Releve.GridColumnExplorer.Width = new GridLength(0);
            mainViewModel.MainWindow.Releve.GridSplitterButtonMaskExplorer.Visibility = Visibility.Collapsed;
            mainViewModel.MainWindow.Releve.GridSplitterButtonShowExplorer.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Change la visibilité de l'explorer à affiché
        /// </summary>
        /// <param name="sender">Objet correspond</param>
        /// <param name="e">Instance correspondant au paramètre de l'évènement du click souris</param>
        void AfficherExplorer(object sender, MouseButtonEventArgs e)
         {
             // Showing the explorer restores a fixed width of 220, not any width the user set with
             // the splitter earlier.
             mainViewModel.MainWindow.Releve.GridColumnExplorer.Width = new GridLength(220);
             mainViewModel.MainWindow.Releve.GridSplitterButtonMaskExplorer.Visibility = Visibility.Visible;
             mainViewModel.MainWindow.Releve.GridSplitterButtonShowExplorer.Visibility = Visibility.Collapsed;
         }

        #endregion
    }
}
