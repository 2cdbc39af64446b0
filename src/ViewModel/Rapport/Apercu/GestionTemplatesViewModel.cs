/*
 * Manages Word report templates stored as pairs of .docx files named "<model>-Inspection.docx" and
 * "<model>-PageDeGarde.docx" in a language folder under the application's Ressources\TemplateWord
 * directory. RemplirListeTemplatesWord scans that folder and keeps only models that have both
 * files, filling TemplatesWordFile, which the view binds to. The commands delete the selected
 * pair, copy in a new pair picked through file dialogs, or rebuild the language folder from
 * Ressources\TemplateWordReset, and the last two reload the list afterwards. Deleting and
 * resetting are refused while the preview view model reports UpdateEncours.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WeldaTix.View.RapportView.ApercuView;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Win32;

namespace WeldaTix.ViewModel.Rapport.Apercu
{
    /// <summary>
    /// Shares its paths, its list and its selected item between the commands below, and reaches the
    /// report and preview view models through mainViewModel.
    /// </summary>
    class GestionTemplatesViewModel : ViewModelBase
    {
        #region Variables et Propriétés
        private MainViewModel mainViewModel;
        /// <summary>
        /// Null while no management window is open; set by DoOuvrirGestionTemplates and cleared
        /// when the window closes, so at most one window exists at a time.
        /// </summary>
        private GestionTemplatesView fenetreGestionTemplate;
        /// <summary>
        /// Holds only complete pairs: a model with just one of its two files never gets an entry.
        /// </summary>
        private ObservableCollection<TripletTemplateWord> templatesWordFile = new ObservableCollection<TripletTemplateWord>();
        private ICommand ouvrirGestionTemplates;
        private ICommand supprimerTemplateSelectionne;
        private ICommand ajouterPageDeGarde;
        private ICommand ajouterInspection;
        private ICommand ajouterNouveauTemplate;
        private ICommand resetTemplates;
        
        /// <summary>
        /// Always ends with a backslash, so file names are appended to it without a separator.
        /// </summary>
        private string cheminTemplate;
        /// <summary>
        /// Full paths picked in the file dialogs; nothing is copied until DoAjouterNouveauTemplate
        /// runs.
        /// </summary>
        private string urlInspectionNouveauModele;
        private string urlPageDeGardeNouveauModele;
        private string nomNouveauModel;
        /// <summary>
        /// Parent of the language folders; the reset deletes and recreates one of its subfolders.
        /// </summary>
        private string cheminLangueTemplate;
        private string cheminResetTemplate;
        /// <summary>
        /// Null means no model is selected; the commands read .Value only after checking for null.
        /// </summary>
        private TripletTemplateWord? itemModeleSelectionne = null;

        public MainViewModel MainViewModel
        {
            get
            {
                return mainViewModel;
            }
        }
        #region Commandes
        public ICommand SupprimerTemplateSelectionne
        {
            get
            {
                if (supprimerTemplateSelectionne == null)
                {
                    // Each command is created on the first read of its property and reused
                    // afterwards, the same pattern as the commands below.
                    supprimerTemplateSelectionne = new RelayCommand(() => DoSupprimerTemplateSelectionne(), () => CanDoSupprimerTemplateSelectionne());
                }
                return supprimerTemplateSelectionne;


            }
        }
        public ICommand ResetTemplates
        {
            get
            {
                if (resetTemplates == null)
                {
                    resetTemplates = new RelayCommand(() => DoResetTemplates(), () => CanDoResetTemplates());
                }
                return resetTemplates;


            }
        }
        public ICommand OuvrirGestionTemplates
        {
            get
            {
                if (ouvrirGestionTemplates == null)
                {
                    ouvrirGestionTemplates = new RelayCommand(() => DoOuvrirGestionTemplates(), () => CanDoOuvrirGestionTemplates());
                }
                return ouvrirGestionTemplates;


            }
        }

        public ICommand AjouterPageDeGarde
        {
            get
            {
                if (ajouterPageDeGarde == null)
                {
                    // Both file-picking commands are always enabled and share one method; the flag
                    // picks which path is filled.
                    ajouterPageDeGarde = new RelayCommand(() => DoAjouterFichierTemplate(true), () => true);
                }
                return ajouterPageDeGarde;


            }
        }

        public ICommand AjouterInspection
        {
            get
            {
                if (ajouterInspection == null)
                {
                    ajouterInspection = new RelayCommand(() => DoAjouterFichierTemplate(false), () => true);
                }
                return ajouterInspection;


            }
        }
        public ICommand AjouterNouveauTemplate
        {
            get
            {
                if (ajouterNouveauTemplate == null)
                {
                    ajouterNouveauTemplate = new RelayCommand(() => DoAjouterNouveauTemplate(), () => CanDoAjouterNouveauTemplate());
                }
                return ajouterNouveauTemplate;


            }
        }

        #endregion

        #region ObservableCollection
        public ObservableCollection<TripletTemplateWord> TemplatesWordFile
        {
            get { return templatesWordFile; }
            // Replacing the collection raises a notification, whereas RemplirListeTemplatesWord
            // empties and refills the existing instance.
            set
            {
                templatesWordFile = value;
                OnPropertyChanged("TemplatesWordFile");
            }
        }
        #endregion
        #region proprietes
        public string CheminTemplate
        {
            get
            {
                return cheminTemplate;
            }
            set
            {
                cheminTemplate = value;
                OnPropertyChanged("CheminTemplate");
            }
        }
        public string UrlInspectionNouveauModele
        {
            get
            {
                return urlInspectionNouveauModele;
            }
            set
            {
                urlInspectionNouveauModele = value;
                OnPropertyChanged("UrlInspectionNouveauModele");
            }
        }
        public string UrlPageDeGardeNouveauModele
        {
            get
            {
                return urlPageDeGardeNouveauModele;
            }
            set
            {
                urlPageDeGardeNouveauModele = value;
                OnPropertyChanged("UrlPageDeGardeNouveauModele");
            }
        }
        public string NomNouveauModel
        {
            get
            {
                return nomNouveauModel;
            }
            set
            {
                nomNouveauModel = value;
                OnPropertyChanged("NomNouveauModel");
            }
        }
        public string CheminLangueTemplate
        {
            get
            {
                return cheminLangueTemplate;
            }
        }
        /// <summary>
        /// Unlike the other settable properties, this setter raises no PropertyChanged.
        /// </summary>
        public string CheminResetTemplate
        {
            get
            {
                return cheminResetTemplate;
            }
            set
            {
                cheminResetTemplate = value;
            }
        }
        public TripletTemplateWord? ItemModeleSelectionne
        {
            get
            {
                return itemModeleSelectionne;
            }
            set
            {
                // DoSupprimerTemplateSelectionne moves the selection to the first remaining model
                // through this setter.
                itemModeleSelectionne = value;
                OnPropertyChanged("ItemModeleSelectionne");
            }
        }

        #endregion
        #endregion

        #region Constructeurs
        public GestionTemplatesViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            
            // For a resource value X the result is BaseDirectory + "Ressources\TemplateWord\X\".
            this.CheminTemplate = AppDomain.CurrentDomain.BaseDirectory + @"Ressources\TemplateWord\" + this.MainViewModel.RmRapport.GetString("localisationTemplate")+@"\";
            cheminLangueTemplate = AppDomain.CurrentDomain.BaseDirectory + @"Ressources\TemplateWord\";
            cheminResetTemplate = AppDomain.CurrentDomain.BaseDirectory + @"Ressources\TemplateWordReset\";
        }
        #endregion

       
        #region Fonctions de chargement des templates
        /// <summary>
        /// With resetTemplatesSiVide true, an empty result triggers a reset from the reset folder.
        /// </summary>
        public void RemplirListeTemplatesWord(bool resetTemplatesSiVide = false)
        {
            //Declaration des variable
            string nomSansExtensionDocX;
            if (this.MainViewModel.RapViewModel != null)
            {
                // Detaches the preview's combobox handler so clearing and refilling the list do
                // not start a preview update per change; the matching reattachment is at the end.
                mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectionChanged -= this.MainViewModel.RapViewModel.ApercuViewModel.UpdateApercuFromCombobox;
            }
            // Clears in place so bindings to the existing collection stay valid.
            this.TemplatesWordFile.Clear();
            Dictionary<string, TripletTemplateWord> ModelesInspection = new Dictionary<string, TripletTemplateWord>();

                // Recomputed here so a language change since construction points the scan at the
                // new folder.
                this.CheminTemplate = AppDomain.CurrentDomain.BaseDirectory + @"Ressources\TemplateWord\" +this.MainViewModel.RmRapport.GetString("localisationTemplate") + @"\";
                string cheminTempNoDefault = this.CheminTemplate;
                List<FileInfo> inspectionTemplates = ExplorerViewModel.ListerFichiers(cheminTempNoDefault, "*-Inspection.docx");
                List<FileInfo> gardeTemplates = ExplorerViewModel.ListerFichiers(cheminTempNoDefault, "*-PageDeGarde.docx");
                
                foreach (FileInfo fichier in inspectionTemplates)
                {
                    // Keeps the text before the last '-' segment. For "Mon-Modele-Inspection.docx"
                    // the last segment "Inspection.docx" starts at index 11, so Substring(0, 10)
                    // gives "Mon-Modele".
                    nomSansExtensionDocX = fichier.Name.Substring(0, fichier.Name.IndexOf(fichier.Name.Split(new char[] { '-' })[fichier.Name.Split(new char[] { '-' }).Length - 1]) - 1);

                    // Inspection files are indexed by model name so each cover page below can look
                    // up its partner.
                    ModelesInspection.Add(nomSansExtensionDocX, new TripletTemplateWord() { NomModele = nomSansExtensionDocX, Inspection = fichier.Name });
                }

                // A model enters the list only when its cover page finds an inspection file of the
                // same name, so entries follow the order of the cover-page listing.
                foreach (FileInfo fichier in gardeTemplates)
                {
                    nomSansExtensionDocX = fichier.Name.Substring(0, fichier.Name.IndexOf(fichier.Name.Split(new char[] { '-' })[fichier.Name.Split(new char[] { '-' }).Length - 1]) - 1);
                    if (ModelesInspection.ContainsKey(nomSansExtensionDocX))
                    {
                        this.TemplatesWordFile.Add(new TripletTemplateWord() { NomModele = nomSansExtensionDocX, Inspection = ModelesInspection[nomSansExtensionDocX].Inspection, PageDeGarde = fichier.Name });
                    }
                }
 
            // DoResetTemplates reloads the list with the default argument false, so this reset
            // cannot call itself again.
            if (resetTemplatesSiVide && TemplatesWordFile.Count == 0)
            {
                if (CanDoResetTemplates())
                {
                    DoResetTemplates();
         
                }
            }
            if (this.MainViewModel.RapViewModel != null)
            {
                // Reattaches the handler only under the same non-null check, so the detach and
                // reattach always come as a pair.
                mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectionChanged += this.MainViewModel.RapViewModel.ApercuViewModel.UpdateApercuFromCombobox;
            }
          
        }
        #endregion

        #region Fonctions Commandes

        private bool CanDoSupprimerTemplateSelectionne()
        {
            // Also requires a non-empty list, and is disabled while the preview is being updated.
            if (ItemModeleSelectionne != null && TemplatesWordFile.Count > 0 && !this.MainViewModel.RapViewModel.ApercuViewModel.UpdateEncours)
            {
                return true;
            }
            return false;
        }
        private void DoSupprimerTemplateSelectionne()
        {

            if (TemplatesWordFile.Count > 0 && ItemModeleSelectionne != null)
            {
                try
                {
                    // Both files are built from the selected model's name in the current language
                    // folder; File.Delete does not throw when a file is already gone.
                    File.Delete(CheminTemplate + ItemModeleSelectionne.Value.NomModele + "-Inspection.docx");
                    File.Delete(CheminTemplate + ItemModeleSelectionne.Value.NomModele + "-PageDeGarde.docx");

                }
                catch
                {
                    // On failure the list and the selection are left unchanged.
                    MessageBox.Show(this.MainViewModel.RmRapport.GetString("ImpossibleDeSupprimerLeFichier"));
                    return;
                }


                // Removes the entry equal to the selected value.
                this.TemplatesWordFile.Remove(ItemModeleSelectionne.Value);
                if (TemplatesWordFile.Count > 0)
                {
                    // The first remaining model becomes both the selection and the template used
                    // by the report.
                    ItemModeleSelectionne = TemplatesWordFile[0];
                    mainViewModel.RapViewModel.TemplateWord = TemplatesWordFile[0];
                }

                return;
            }

        }

        private bool CanDoResetTemplates()
        {
            if (!this.MainViewModel.RapViewModel.ApercuViewModel.UpdateEncours)
            {
                return true;
            }
            return false;
        }
        private void DoResetTemplates()
        {


            // Repeats the UpdateEncours check because the method is also called directly from
            // RemplirListeTemplatesWord, not only through the command.
            if (!this.MainViewModel.RapViewModel.ApercuViewModel.UpdateEncours)
            {
                try
                {
                    // Deletes the language folder with all its content and then copies the reset
                    // folder in its place. The folder is named by GetCurrentInvariantCulture, so
                    // it must match the "localisationTemplate" folder used for CheminTemplate for
                    // the reset to affect the listed templates.
                    Directory.Delete(CheminLangueTemplate + MainViewModel.GetCurrentInvariantCulture(), true);
                    DirectoryCopy(CheminResetTemplate + MainViewModel.GetCurrentInvariantCulture(), CheminLangueTemplate + MainViewModel.GetCurrentInvariantCulture(), true);
                }
                catch {
                    MessageBox.Show(this.MainViewModel.RmRapport.GetString("ImpossibleDeResetLeRepertoire"));
                }
                // Reloads even after a failed reset so the list matches whatever is left on disk.
                RemplirListeTemplatesWord();
                if (TemplatesWordFile.Count > 0)
                {

                    mainViewModel.RapViewModel.TemplateWord = TemplatesWordFile[0];
                }
            }


        }
        private void DoOuvrirGestionTemplates()
        {

            // A second request only focuses the existing window instead of opening another.
            if (this.fenetreGestionTemplate != null)
            {

                this.fenetreGestionTemplate.Focus();
                return;
            }

            this.fenetreGestionTemplate = new GestionTemplatesView();

            // The window binds straight to this view model's properties and commands.
            this.fenetreGestionTemplate.DataContext = this;

            this.fenetreGestionTemplate.Owner = this.MainViewModel.MainWindow;
            // Clearing the field on Closing lets the next request create a fresh window.
            this.fenetreGestionTemplate.Closing += (s, e) => this.fenetreGestionTemplate = null;



            // Show is non-modal, so the main window stays usable while templates are managed.
            this.fenetreGestionTemplate.Show();

        }

     
        private bool CanDoOuvrirGestionTemplates()
        {
            return true;
        }


        /// <summary>
        /// Cette fonction permet d'ajouter à l'application un fichier template
        /// </summary>
        /// <param name="pagedegarde">Indique si l'utilisateur veut ajouter une page de garde</param>
        private void DoAjouterFichierTemplate(bool pagedegarde)
        {
            // The dialog only records the chosen path in one of the two properties; copying
            // happens later.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".docx";
            openFileDialog.Filter = this.MainViewModel.RmRapport.GetString("TemplateDocx") + "(.docx)|*.docx";

            Nullable<bool> result = openFileDialog.ShowDialog();
            string FileName;
            // ShowDialog returns bool?; cancelling leaves the path chosen earlier untouched.
            if (result == true)
            {
                FileName = openFileDialog.FileName;
                if (pagedegarde)
                {
                    UrlPageDeGardeNouveauModele = FileName;

                }
                else
                {
                    UrlInspectionNouveauModele = FileName;

                }
            }
        }

        /// <summary>
        /// Cette fonction permet d'ajouter à l'application un nouveau template
        /// </summary>
        private void DoAjouterNouveauTemplate()
        {
            // The same three conditions as CanDoAjouterNouveauTemplate, checked again at run time.
            if (!String.IsNullOrEmpty(NomNouveauModel) && !String.IsNullOrEmpty(UrlInspectionNouveauModele) && !String.IsNullOrEmpty(UrlPageDeGardeNouveauModele))
            {
                bool modeleExiste = false;
                // The name check is exact and case-sensitive and only covers models already in the
                // list.
                foreach (TripletTemplateWord template in this.TemplatesWordFile)
                {
                    if (template.NomModele == NomNouveauModel)
                    {
                        modeleExiste = true;
                    }
                }
                if (modeleExiste)
                {
                    MessageBox.Show(this.MainViewModel.MainWindow, this.MainViewModel.RmRapport.GetString("ErreurTemplateExisteDeja"));
                    return;
                }
                // Records whether the first copy succeeded so the catch block can remove it.
                bool inspectionCopiee = false;
                try
                {
                    
                    // File.Copy without the overwrite flag throws if the target file already
                    // exists, which ends up in the catch block below.
                    File.Copy(UrlInspectionNouveauModele, CheminTemplate + NomNouveauModel + "-Inspection.docx");
                    inspectionCopiee = true;
                    File.Copy(UrlPageDeGardeNouveauModele, CheminTemplate + NomNouveauModel + "-PageDeGarde.docx");
                    // The entry is added only after both copies succeed; clearing the three inputs
                    // then disables the command.
                    TemplatesWordFile.Add(new TripletTemplateWord() { NomModele = NomNouveauModel, Inspection=NomNouveauModel + "-Inspection.docx", PageDeGarde = NomNouveauModel + "-PageDeGarde.docx" });
                    NomNouveauModel = null;
                    UrlInspectionNouveauModele = null;
                    UrlPageDeGardeNouveauModele = null;
                }
                catch (Exception)
                {
                    // Sans page de garde, la page d'inspection copiée est retirée pour qu'un nouvel
                    // essai sous ce nom ne bute pas sur elle.
                    if (inspectionCopiee)
                        File.Delete(CheminTemplate + NomNouveauModel + "-Inspection.docx");
                    MessageBox.Show(this.MainViewModel.MainWindow, this.MainViewModel.RmRapport.GetString("ErreurLorsAjoutTemplate"));
                }
            }
        }
        /// <summary>
        /// Cette fonction permet de savoir si l'utilisateur peut ajouter un nouveau template
        /// </summary>
        /// <returns>True si l'utilisateur peut ajouter un nouveau template, false sinon</returns>
        private bool CanDoAjouterNouveauTemplate()
        {
            // Whitespace-only text counts as filled here.
            return !String.IsNullOrEmpty(NomNouveauModel) && !String.IsNullOrEmpty(UrlInspectionNouveauModele) && !String.IsNullOrEmpty(UrlPageDeGardeNouveauModele);
        }

        /// <summary>
        /// Cette fonction permet de copier un repertoire
        /// </summary>
        /// <param name="sourceDirName">Chemin du repertoire à copier</param>
        /// <param name="destDirName">Chemin du repertoire de destination</param>
        /// <param name="copySubDirs">Indique si l'ont doit copier les sous repertoire du repertoire à copier</param>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {

            // For a missing source folder, GetDirectories already throws
            // DirectoryNotFoundException before the Exists check is reached.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                // Creates the destination, which the reset has just deleted.
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = System.IO.Path.Combine(destDirName, file.Name);
                // Copies without overwriting; an existing file of the same name makes CopyTo
                // throw.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                // Recurses with the same flag, so the whole tree under the source is copied.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        #endregion

        
    }
}
