/*
 * View model for the report being edited. It wraps a RapportModel, owns the child view models
 * (inspections, explorer, open/save, preview, resources tab, templates) and hooks events on the
 * main window's report view. The selected author and company are view models whose models are
 * pushed into the report. The saved author, company and title lists are loaded from the data
 * folder in the constructor and written back when the main window closes. Commands are built
 * lazily, and most of them delegate to RessourceTabViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WeldaTix.Model.Rapport;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Input;
using System.ComponentModel;
using WeldaTix.Model.Images;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using WeldaTix.ViewModel.Rapport;
using WeldaTix.ViewModel.Rapport.Apercu;
using WeldaTix.Model;

namespace WeldaTix.ViewModel
{
    class RapViewModel : ViewModelBase
    {
        private RapportModel rapport;
        private MainViewModel mainViewModel;
        private InspectionViewModel inspectionActive;
        private GestionTemplatesViewModel gestionTemplatesViewModel;
        private ExplorerViewModel explorerViewModel;
        private OpenSaveRapViewModel openSaveRapViewModel;
        private GestionInspectionViewModel gestionInspectionViewModel;
        private ApercuViewModel apercuViewModel;
        private RessourceTabViewModel ressourceTabViewModel;

        private string explorerSelectedPath;
        private string inspectionSelectedPath;


        private ObservableCollection<InspectionViewModel> listeInspectionViewModel = new ObservableCollection<InspectionViewModel>();

        private SetCollection<AuteurViewModel> auteurs = new SetCollection<AuteurViewModel>();

        private SetCollection<SocieteViewModel> societes = new SetCollection<SocieteViewModel>();

        private SetCollection<string> titres = new SetCollection<string>();

        private string listeAuteursFilePath = "auteurs.sauv";

        private string listeSocietesFilePath = "societes.sauv";

        private string listeTitresFilePath = "titres.xml";

        private SocieteViewModel societe = new SocieteViewModel();

        private AuteurViewModel auteur = new AuteurViewModel();

        public RapViewModel(MainViewModel mainViewModel)
        {

            // The report must exist first, because the Societe and Auteur setters at the end of
            // the constructor write into it.
            rapport = new RapportModel();

            this.mainViewModel = mainViewModel;
            // Création des view model global

            gestionInspectionViewModel = new GestionInspectionViewModel(mainViewModel);
            explorerViewModel = new ExplorerViewModel(mainViewModel, TypeExplorer.ExplorerRapport);
            openSaveRapViewModel = new OpenSaveRapViewModel(mainViewModel);
            apercuViewModel = new ApercuViewModel(mainViewModel);
            ressourceTabViewModel = new RessourceTabViewModel(mainViewModel);
            gestionTemplatesViewModel = new GestionTemplatesViewModel(mainViewModel);


            // Handlers are attached directly to controls of the main window, so MainWindow and its
            // report views must already exist when this view model is built.
            mainViewModel.MainWindow.Rapport.RapportPresentation.ButtonSuivant.Click += new RoutedEventHandler(GoToOngletRessource);
            mainViewModel.MainWindow.Rapport.RapportPresentation.LogoEntreprise.Drop += new DragEventHandler(doOuvrirDrop);
            mainViewModel.MainWindow.Rapport.RapportPresentation.LogoEntreprise.MouseLeftButtonDown += new MouseButtonEventHandler(ouvrirImage);

            // The lists are loaded before Closing is hooked, so the save on close writes back the
            // loaded entries plus any that were added.
            rempliListesAutoCompletion();

            GestionTemplatesViewModel.RemplirListeTemplatesWord(false);

            // The first Word template becomes the default only when at least one exists. Otherwise
            // the report keeps the TemplateWord its model started with.
            if (GestionTemplatesViewModel.TemplatesWordFile.Count > 0)
                TemplateWord = GestionTemplatesViewModel.TemplatesWordFile[0];

            mainViewModel.MainWindow.Closing += new CancelEventHandler(sauvegardeListesAutoCompletion);

            // Going through the setters keeps the report pointing at the same company and author
            // objects that the view models edit.
            Societe = new SocieteViewModel(rapport.Societe);
            Auteur = new AuteurViewModel(rapport.Auteur);
        }

        public RapportModel Rapport
        {
            get
            {
                return rapport;
            }
            set
            {
                // Replacing the report rebuilds the author and company view models from it. The
                // fields are written directly, so the report's own objects are kept. A null report
                // leaves the previous view models in place.
                rapport = value;

                if (rapport != null)
                {
                    this.auteur = new AuteurViewModel(rapport.Auteur);
                    this.societe = new SocieteViewModel(rapport.Societe);
                }
                // An empty property name tells WPF that every property changed. That matters
                // because Titre, Commentaire, TemplateWord and others read through the report.
                OnPropertyChanged(String.Empty);
            }
        }
        public MainViewModel MainViewModel
        {
            get
            {
                return mainViewModel;
            }
        }

        public ObservableCollection<InspectionViewModel> ListeInspectionViewModel
        {
            get
            {
                return listeInspectionViewModel;
            }
            set
            {
                listeInspectionViewModel = value;
                OnPropertyChanged("ListeInspectionViewModel");
            }
        }

        public InspectionViewModel InspectionActive
        {
            get
            {
                return inspectionActive;
            }
            set
            {
                inspectionActive = value;
                OnPropertyChanged("InspectionActive");
                // Each change of the active inspection resets the analysis table combo box to its
                // first entry.
                this.mainViewModel.MainWindow.Rapport.RapportAnalyse.comboBoxTableau.SelectedIndex = 0;
            }
        }

        public SocieteViewModel Societe
        {
            get
            {
                return this.societe;
            }
            set
            {
                // A null value is replaced by a fresh empty view model. Societe is therefore never
                // null after a set, and the report always receives a company object.
                if (value != null)
                {
                    this.societe = value;
                    this.rapport.Societe = value.Societe;
                }
                else
                {
                    this.societe = new SocieteViewModel();
                    this.rapport.Societe = this.societe.Societe;
                }

                OnPropertyChanged("Societe");
            }
        }

        public AuteurViewModel Auteur
        {
            get
            {
                return this.auteur;
            }
            set
            {
                // Same null handling as Societe: a null value yields a new empty author that is
                // also pushed into the report.
                if (value != null)
                {
                    this.auteur = value;
                    this.rapport.Auteur = value.Auteur;
                }
                else
                {
                    this.auteur = new AuteurViewModel();
                    this.rapport.Auteur = this.auteur.Auteur;
                }

                OnPropertyChanged("Auteur");
            }

        }

        public GestionTemplatesViewModel GestionTemplatesViewModel
        {
            get
            {
                return gestionTemplatesViewModel;
            }
        }

        /// <summary>
        /// These setters raise no change notification, so replacing a whole list does not refresh
        /// bindings to it.
        /// </summary>
        public SetCollection<string> Titres
        {
            set
            {
                this.titres = value;
            }
            get
            {
                return this.titres;
            }
        }

        public SetCollection<SocieteViewModel> Societes
        {
            set
            {
                this.societes = value;
            }
            get
            {
                return this.societes;
            }
        }

        public SetCollection<AuteurViewModel> Auteurs
        {
            set
            {
                this.auteurs = value;
            }
            get
            {
                return this.auteurs;
            }
        }

        /// <summary>
        /// Titre and Commentaire have no backing field; they read and write the report directly, so
        /// both need a non-null Rapport.
        /// </summary>
        public string Titre
        {
            set
            {
                rapport.Titre = value;
                OnPropertyChanged("Titre");
            }
            get
            {
                return rapport.Titre;
            }
        }

        public string Commentaire
        {
            set
            {
                rapport.Commentaire = value;
                OnPropertyChanged("Commentaire");
            }
            get
            {
                return rapport.Commentaire;
            }
        }

        public ExplorerViewModel ExplorerViewModel
        {
            get
            {
                return explorerViewModel;
            }
        }
        public string ExplorerSelectedPath
        {
            get
            {
                return explorerSelectedPath;
            }
            set
            {
                explorerSelectedPath = value;
                OnPropertyChanged("ExplorerSelectedPath");
            }
        }

        public string InspectionSelectedPath
        {
            get
            {
                return inspectionSelectedPath;
            }
            set
            {
                inspectionSelectedPath = value;
                OnPropertyChanged("InspectionSelectedPath");
                // Selecting an inspection also refreshes the preview on the resources tab.
                RessourceTabViewModel.MiseAJoursApercu();
            }
        }

        public GestionInspectionViewModel GestionInspectionViewModel
        {
            get
            {
                return gestionInspectionViewModel;
            }
        }

        public OpenSaveRapViewModel OpenSaveRapViewModel
        {
            get
            {
                return openSaveRapViewModel;
            }
        }
        public ApercuViewModel ApercuViewModel
        {
            get
            {
                return apercuViewModel;
            }
        }

        public RessourceTabViewModel RessourceTabViewModel
        {
            get
            {
                return ressourceTabViewModel;
            }
        }

        private ICommand ajouterInspection;
        /// <summary>
        /// The command is built on first access and cached, so every binding gets the same
        /// instance. ExplorerSelectedPath is read when the command runs, not when it is built.
        /// </summary>
        public ICommand AjouterInspection
        {
            get
            {
                if (this.ajouterInspection == null)
                {
                    this.ajouterInspection = new RelayCommand(() => RessourceTabViewModel.DoAjouterInspection(ExplorerSelectedPath),
                        () => RessourceTabViewModel.CanDoAjouterInspection());
                }
                return this.ajouterInspection;
            }
        }


        private ICommand supprimerInspection;
        public ICommand SupprimerInspection
        {
            get
            {
                if (this.supprimerInspection == null)
                {
                    // The path passed is InspectionSelectedPath as it stands when the command
                    // executes.
                    this.supprimerInspection = new RelayCommand(() => RessourceTabViewModel.DoSupprimerInspection(InspectionSelectedPath),
                        () => RessourceTabViewModel.CanDoSupprimerInspection());
                }
                return this.supprimerInspection;
            }
        }

        private ICommand editerReleve;
        public ICommand EditerReleve
        {
            get
            {
                if (this.editerReleve == null)
                {
                    this.editerReleve = new RelayCommand(() => RessourceTabViewModel.DoEditerReleve(),
                        () => RessourceTabViewModel.CanDoEditerReleve());
                }
                return this.editerReleve;
            }
        }

        private ICommand passerOngletAnalyse;
        public ICommand PasserOngletAnalyse
        {
            get
            {
                if (this.passerOngletAnalyse == null)
                {
                    this.passerOngletAnalyse = new RelayCommand(() => RessourceTabViewModel.DoPasserOngletAnalyse(),
                        () => RessourceTabViewModel.CanDoPasserOngletAnalyse());
                }
                return this.passerOngletAnalyse;
            }
        }

        private ICommand passerOngletAnalyseSpeficique;
        public ICommand PasserOngletAnalyseSpeficique
        {
            get
            {
                if (this.passerOngletAnalyseSpeficique == null)
                {
                    // Its can-execute test is CanDoEditerReleve, so this command is enabled
                    // exactly when EditerReleve is.
                    this.passerOngletAnalyseSpeficique = new RelayCommand(() => RessourceTabViewModel.DoPasserOngletAnalyseSpeficique(),
                        () => RessourceTabViewModel.CanDoEditerReleve());
                }
                return this.passerOngletAnalyseSpeficique;
            }
        }

        private ICommand enregistrerSociete;
        public ICommand EnregistrerSociete
        {
            get
            {
                if (this.enregistrerSociete == null)
                {
                    this.enregistrerSociete = new RelayCommand(() => DoEnregistrerSociete(),
                        () => CanDoEnregistrerSociete());
                }
                return this.enregistrerSociete;
            }
        }

        private ICommand enregistrerAuteur;
        public ICommand EnregistrerAuteur
        {
            get
            {
                if (this.enregistrerAuteur == null)
                {
                    this.enregistrerAuteur = new RelayCommand(() => DoEnregistrerAuteur(),
                        () => CanDoEnregistrerAuteur());
                }
                return this.enregistrerAuteur;
            }
        }

        private ICommand supprimerAuteur;
        public ICommand SupprimerAuteur
        {
            get
            {
                if (this.supprimerAuteur == null)
                {
                    this.supprimerAuteur = new RelayCommand(() => DoSupprimerAuteur(),
                        () => CanDoSupprimerAuteur());
                }
                return this.supprimerAuteur;
            }
        }


        private ICommand supprimerSociete;
        public ICommand SupprimerSociete
        {
            get
            {
                if (this.supprimerSociete == null)
                {
                    this.supprimerSociete = new RelayCommand(() => DoSupprimerSociete(),
                        () => CanDoSupprimerSociete());
                }
                return this.supprimerSociete;
            }
        }

        private void DoEnregistrerSociete()
        {
            // Selecting the last combo entry relies on Add having appended Societe.
            // CanDoEnregistrerSociete has already ruled out an existing equal entry, which
            // SetCollection would otherwise skip.
            Societes.Add(Societe);
            this.mainViewModel.MainWindow.Rapport.RapportPresentation.comboBoxSociete.SelectedIndex = Societes.Count - 1;
        }

        private void DoEnregistrerAuteur()
        {
            Auteurs.Add(Auteur);
            this.mainViewModel.MainWindow.Rapport.RapportPresentation.comboBoxAuteur.SelectedIndex = Auteurs.Count - 1;
        }

        /// <summary>
        /// Requires a name of at least two characters, a non-empty phone and a non-empty mail, with
        /// no equal entry already in Auteurs. For example, a name of "A" fails and "Al" passes.
        /// </summary>
        private bool CanDoEnregistrerAuteur()
        {
            if (Auteur != null && Auteur.NomAuteur != null && Auteur.NomAuteur.Length > 1 && 
                Auteur.Tel != null && Auteur.Tel.Length > 0 && 
                Auteur.Mail != null && Auteur.Mail.Length > 0 && !Auteurs.Contains(Auteur))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same rule as for authors, with the company address taking the place of the mail.
        /// </summary>
        private bool CanDoEnregistrerSociete()
        {
            if (Societe != null && Societe.NomSociete != null && Societe.NomSociete.Length > 1 && 
                Societe.Tel != null && Societe.Tel.Length > 0 && 
                Societe.Adresse != null && Societe.Adresse.Length > 0 && !Societes.Contains(Societe))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removal is offered only when the currently selected Auteur is present in the list.
        /// </summary>
        private bool CanDoSupprimerAuteur()
        {
            if(Auteurs.Contains(Auteur))
                return true;
            else
                return false;
        }

        private void DoSupprimerAuteur()
        {
            Auteurs.Remove(Auteur);
        }

        private bool CanDoSupprimerSociete()
        {
            if (Societes.Contains(Societe))
                return true;
            else
                return false;
        }

        private void DoSupprimerSociete()    
        {
            Societes.Remove(Societe);
        }

        /// <summary>
        /// Wired to the presentation's Next button. Index 1 selects the second tab of the report's
        /// tab control.
        /// </summary>
        public void GoToOngletRessource(Object sender, RoutedEventArgs e)
        {         
            this.mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex = 1;
        }

        private void doOuvrirDrop(Object sender, DragEventArgs e)
        {
            // Only a DataObject that carries a file-drop list is handled; any other drag data is
            // ignored.
            if (e.Data is DataObject && (e.Data as DataObject) != null && (e.Data as DataObject).ContainsFileDropList())
            {
                StringCollection fileNames = (e.Data as DataObject).GetFileDropList();
                if (fileNames.Count > 0)
                {
                    // Only the first dropped file is used as the logo.
                    setLogoEntreprise(new Uri(fileNames[0]));
                }
            }
        }

        private void setLogoEntreprise(Uri uri)
        {
            // Non-file URIs and files that ImageModel does not accept as images are ignored. A
            // load failure is swallowed, so the current logo stays unchanged.
            if (uri.IsFile && ImageModel.IsImageFile(uri))
            {
                try
                {
                    Societe.LogoSociete = ImageModel.LoadImage(uri.LocalPath, false);
                }
                catch { }
                
            }
        }

        private void ouvrirImage(Object sender, MouseButtonEventArgs e)
        {
            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".bmp"; // Default file extension
            // The filter pairs a localized label from the report resources with ImageModel's
            // extension pattern, in the "label|patterns" form the dialog expects.
            dlg.Filter = MainViewModel.RmRapport.GetString("Images") + "|" + ImageModel.extensionConcatenation(); // Filter files by extension 

            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                // Open document 
                setLogoEntreprise(new Uri(dlg.FileName));
            }
        }

        private void rempliListesAutoCompletion()
        {
            // chargement de la liste des titres de rapport
            XmlSerializer serializer = new XmlSerializer(typeof(SetCollection<string>));
            // A missing or unreadable titles file is skipped silently, and the empty list created
            // with the field is kept.
            try
            {
                using (StreamReader reader = new StreamReader(App.DataDirectory.LocalPath + this.listeTitresFilePath))
                {
                    SetCollection<string> xmlTitres = serializer.Deserialize(reader) as SetCollection<string>;

                    // The loaded list replaces the field only when deserialization yields a
                    // SetCollection of strings.
                    if (xmlTitres != null)
                        this.titres = xmlTitres;
                }
            }
            catch { }

            // chargement de la liste des auteurs
            SetCollection<AuteurModel> listeAuteurs = Serialization.Charger<SetCollection<AuteurModel>>(App.DataDirectory.LocalPath + this.listeAuteursFilePath);

            // Authors and companies are stored as model lists and wrapped into view models here. A
            // null result from Charger leaves the list empty.
            if (listeAuteurs != null)
            {
                foreach (AuteurModel elem in listeAuteurs)
                {
                    this.auteurs.Add(new AuteurViewModel(elem));
                }
            }

            // chargement de la liste des societes
            SetCollection<SocieteModel> listeSocietes = Serialization.Charger<SetCollection<SocieteModel>>(App.DataDirectory.LocalPath + this.listeSocietesFilePath);

            if (listeSocietes != null)
            {
                foreach (SocieteModel elem in listeSocietes)
                {
                    this.societes.Add(new SocieteViewModel(elem));
                }
            }
        }

        private void sauvegardeListesAutoCompletion(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The title typed in the presentation view is added only when it has at least two
            // characters. SetCollection drops it if it is already listed.
            if (this.mainViewModel.MainWindow.Rapport.RapportPresentation.Titre.Text != null && 
                this.mainViewModel.MainWindow.Rapport.RapportPresentation.Titre.Text.Length > 1)
            {
                // Ajoute le titre
                this.titres.Add(this.mainViewModel.MainWindow.Rapport.RapportPresentation.Titre.Text);
            }

            // Each of the three saves has its own try, so a failure writing one file does not stop
            // the others. The handler never sets Cancel, so closing always proceeds.
            XmlSerializer serializer = new XmlSerializer(typeof(SetCollection<string>));
            try
            {
                using (StreamWriter writer = new StreamWriter(App.DataDirectory.LocalPath + this.listeTitresFilePath))
                {
                    serializer.Serialize(writer, this.titres);
                }
            }
            catch { }

            // sauvegarde de la liste des auteurs
            SetCollection<AuteurModel> listeAuteurs = new SetCollection<AuteurModel>();
            // The models are unwrapped from their view models before saving, mirroring how they
            // were wrapped when loaded.
            foreach (AuteurViewModel elem in this.auteurs)
            {
                listeAuteurs.Add(elem.Auteur);
            }
            try
            {
                Serialization.Enregistrer(listeAuteurs, App.DataDirectory.LocalPath + this.listeAuteursFilePath);
            }
            catch { }

            // sauvegarde de la liste des societes
            SetCollection<SocieteModel> listeSocietes = new SetCollection<SocieteModel>();
            foreach (SocieteViewModel elem in this.societes)
            {
                listeSocietes.Add(elem.Societe);
            }
            try
            {
                Serialization.Enregistrer(listeSocietes, App.DataDirectory.LocalPath + this.listeSocietesFilePath);
            }
            catch { }
        }

        /// <summary>
        /// Reads and writes Rapport directly, so the value follows whichever report is current.
        /// </summary>
        public TripletTemplateWord TemplateWord
        {
            get
            {
                return Rapport.TemplateWord;
            }
            set
            {
                Rapport.TemplateWord = value;
                OnPropertyChanged("TemplateWord");
            }
        }
    }
}
