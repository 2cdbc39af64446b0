/*
 * Opens and saves report workspaces packed as zip archives. A save serializes the report and the
 * list of open images into a staging folder next to the target file, copies each infrared image's
 * .wav there, and zips the folder into the target. An open empties and refills an extraction
 * folder in the data directory, deserializes both lists, closes the current windows, rebuilds one
 * inspection per saved inspection, reopens the other images, then links .wav files by image base
 * name. Each successful open or save puts its path at the head of the shared save history, and a
 * background timer saves the same workspace to a fixed autosave file that manual saves refuse to
 * overwrite.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Win32;
using WeldaTix.Model;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.View;
using WeldaTix.ViewModel.Rapport;
using WeldaTix.Model.Rapport;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.Model.Formes;
using Ionic.Zip;
using System.Windows.Threading;


namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Tracks the name shown for the current report and the path a plain save writes over. All of
    /// its work runs on the UI thread, including the timer callback.
    /// </summary>
    class OpenSaveRapViewModel : ViewModelBase
    {
        #region Attributs, Accesseurs/Mutateurs, Constructeur

        MainViewModel mainViewModel;
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }

        private SauvegardeHistoriqueViewModel sauvegardeHistoriqueViewModel;
        public SauvegardeHistoriqueViewModel SauvegardeHistoriqueViewModel
        {
            get { return sauvegardeHistoriqueViewModel; }
        }

        /// <summary>
        /// Display name of the current report. The constructor replaces this literal with the
        /// localized NouveauRapport string, and it becomes a full path only after a successful open
        /// or save-as.
        /// </summary>
        string actuelRAPFileName = "Nouveau Rapport";
        public string ActuelRAPFileName
        {
            get { return actuelRAPFileName; }
            set
            {
                actuelRAPFileName = value;
                OnPropertyChanged("ActuelRAPFileName");
            }
        }

        private ICommand enregistrerRapport;
        public ICommand EnregistrerRapport
        {
            get
            {
                // Plain save overwrites ancienRAPFileName when that path is usable and otherwise
                // falls back to the dialog. The command is created once and then reused.
                if (enregistrerRapport == null) enregistrerRapport =
                    new RelayCommand(() => DoEnregistrerRapport(false), () => CanDoEnregistrerRapport());
                return enregistrerRapport;
            }
        }

        private ICommand enregistrerRapportSous;
        public ICommand EnregistrerRapportSous
        {
            get
            {
                // Save as always shows the dialog, even when a previous file is known.
                if (enregistrerRapportSous == null) enregistrerRapportSous =
                    new RelayCommand(() => DoEnregistrerRapport(true), () => CanDoEnregistrerRapport());
                return enregistrerRapportSous;
            }
        }

        /// <summary>
        /// Target of a plain save, set by a successful open or save-as. It stays null until then,
        /// so the first plain save shows the dialog.
        /// </summary>
        private string ancienRAPFileName;

        /// <summary>
        /// Entry names inside the archive. Both files sit at the archive root, which is where the
        /// open reads them back after extraction.
        /// </summary>
        string rapportSerialisationNom = "rapport.fab";
        string imagesOuvertesSerialisationNom = "imagesOuvertes.fab";
        /// <summary>
        /// Extraction folder under the data directory, used when opening. It is deleted and
        /// refilled on each open, and the .wav paths set on images point into it.
        /// </summary>
        string repertoireExtractionDeSerialisationNom = "ExtRepeNormevex74D";
        /// <summary>
        /// Staging folder created next to the target file while saving. It is deleted once the
        /// archive has been written.
        /// </summary>
        string repertoireExtractionSerialisationNom = "ExtRepNormevex74S";
        private string autoSave;
        /// <summary>
        /// Autosave period in seconds.
        /// </summary>
        private int autoSaveDuree = 90;

        /// <summary>
        /// The history view model is built here, so it loads the saved history as soon as this
        /// object is created; the autosave timer starts at the end of construction.
        /// </summary>
        public OpenSaveRapViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            this.actuelRAPFileName = mainViewModel.RmRapport.GetString("NouveauRapport");

            sauvegardeHistoriqueViewModel = new SauvegardeHistoriqueViewModel(mainViewModel);

            InitialiserAutoSave();
        }

        private void InitialiserAutoSave()
        {
            // Example: with a data directory of C:\Data\ and an extension of .rap, the path is
            // C:\Data\autoSave.rap. The plain concatenation relies on LocalPath ending with a
            // separator.
            autoSave = App.DataDirectory.LocalPath + "autoSave" + RapportModel.ExtensionRap;

            // This constructor overload starts the timer immediately, so DoAutoSave runs every
            // autoSaveDuree seconds (90) on the application dispatcher at Background priority. The
            // dispatcher keeps the running timer alive even though no field refers to it.
            DispatcherTimer autoSaveTimer = new DispatcherTimer(TimeSpan.FromSeconds(autoSaveDuree), DispatcherPriority.Background,
                new EventHandler(DoAutoSave), Application.Current.Dispatcher);
        }

        /// <summary>
        /// Every failure is only traced, so a failed autosave never shows a dialog. A successful
        /// one also pushes the autosave path into the save history.
        /// </summary>
        private void DoAutoSave(object sender, EventArgs e)
        {
            try
            {
                EnregistrerWorkspace(autoSave);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        #endregion Attributs, Accesseurs/Mutateurs, Constructeur

        #region Méthodes

        /// <summary>
        /// Confirmation is asked only when child windows are open, and answering No leaves
        /// everything untouched. A URI that is not a file is ignored without any message.
        /// </summary>
        public void OpenRapport(Uri uri)
        {
            if (mainViewModel.RelViewModel.MdiChildren.Count > 0)
            {
                MessageBoxResult result =
                    MessageBox.Show(mainViewModel.MainWindow, this.MainViewModel.RmRapport.GetString("CONFIRMATIONMESSAEGERAPPORT"),
                    this.MainViewModel.RmRapport.GetString("ConfirmationDOuvertureDUnRapport"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.No) return;
            }
            if (uri.IsFile)
            {
                List<ImageModel> liste = null;
                // The workspace is read before anything is closed. An unreadable or incomplete
                // archive therefore shows an error and keeps the current report and windows, and
                // Rapport and the name change only on success.
                try
                {
                    mainViewModel.RapViewModel.Rapport = OuvrirEspaceDeTravail(uri, out liste);
                    ActuelRAPFileName = uri.LocalPath;
                }
                catch
                {
                    MessageBox.Show(this.MainViewModel.RmRapport.GetString("ErreurDansLOuvertureDuFichierRap"));
                    return;
                }
                // Existing windows close only at this point. The inspections are then rebuilt
                // before the remaining open images, and the first inspection and first chart entry
                // are selected only when at least one inspection exists.
                mainViewModel.RelViewModel.DoFermerTout(false);
                mainViewModel.RapViewModel.ListeInspectionViewModel = CreeListeInspection(mainViewModel.RapViewModel.Rapport);
                if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0)
                {
                    mainViewModel.RapViewModel.InspectionActive = mainViewModel.RapViewModel.ListeInspectionViewModel[0];
                    mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedIndex = 0;
                }
                // OuvrirEspaceDeTravail throws rather than returning a null list, so liste is
                // non-null here.
                ouvrirImagesOuvertes(liste);
                // A later plain save writes back to the file just opened, unless that file is the
                // autosave.
                ancienRAPFileName = uri.LocalPath;

                int hauteurMaxWav = 0;
                // .wav files were extracted along with the rest of the archive, so they are looked
                // up in the extraction folder.
                Uri uriBase = new Uri(App.DataDirectory.LocalPath + repertoireExtractionDeSerialisationNom + "/");
                //Gère l'ouverture des fichiers .wav
                foreach (MdiChildViewModel vm in mainViewModel.RelViewModel.MdiChildren)
                {
                    if (vm is ImageIRViewModel)
                    {
                        ImageIRViewModel imageIRVM = (ImageIRViewModel)vm;
                        hauteurMaxWav = Math.Max(hauteurMaxWav, imageIRVM.ListeFormeViewModel.Count);

                        string imageName = Path.GetFileName(imageIRVM.Uri.LocalPath);
                        // The .wav takes the image's base name: an image at C:\img\IR_001.jpg
                        // gives IR_001.wav in the extraction folder. An image with no such file
                        // gets a null WavPath, which clears any earlier link.
                        Uri wavUri = new Uri(uriBase, imageName.Substring(0, imageName.Length - Path.GetExtension(imageName).Length) +
                                                    ".wav");
                        if (File.Exists(wavUri.LocalPath))
                        {
                            imageIRVM.WavPath = wavUri.LocalPath;
                        }
                        else
                        {
                            imageIRVM.WavPath = null;
                        }
                    }
                }
                mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(this.MainViewModel.RmRapport.GetString("OuvertureDuRapportEffectuéeDepuis") + uri.LocalPath, 2);
            }
        }

        /// <summary>Extrait l'espace de travail de rapport à partir du fichier .rap</summary>
        /// <returns>Le rapportModel contenu dans le .rap</returns>
        private RapportModel OuvrirEspaceDeTravail(Uri uri, out List<ImageModel> listeImagesOuvertes)
        {
            RapportModel rapport;
            // Emptying the folder first keeps files from an earlier archive from mixing with this
            // one.
            Uri extractionDir = new Uri(App.DataDirectory.LocalPath + repertoireExtractionDeSerialisationNom + "/");
            // Si le répertoire d'extraction existe on le supprime
            if (Directory.Exists(extractionDir.LocalPath))
            {
                DirectoryInfo di = new DirectoryInfo(extractionDir.LocalPath);
                di.Delete(true);
            }
            // Écriture sur la sortie standard fréquente, pour ne pas être trompé en cas de blocage d'application
            ReadOptions options = new ReadOptions { StatusMessageWriter = Console.Out };
            using (ZipFile zip = ZipFile.Read(uri.LocalPath, options))
            {
                // The root is made absolute and given a trailing separator, so the prefix test
                // below cannot match a sibling folder whose name merely starts with the same text.
                string racineExtraction = Path.GetFullPath(extractionDir.LocalPath);
                if (!racineExtraction.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    racineExtraction += Path.DirectorySeparatorChar;
                // Chaque entrée doit rester dans le répertoire d'extraction
                foreach (ZipEntry entree in zip)
                {
                    // Example: an entry named ../x.txt resolves outside the root and fails the
                    // prefix test, which aborts the open before anything is extracted;
                    // OpenRapport's catch turns this into its error message.
                    string cible = Path.GetFullPath(Path.Combine(racineExtraction, entree.FileName));
                    if (!cible.StartsWith(racineExtraction, StringComparison.OrdinalIgnoreCase))
                        throw new IOException("Entrée d'archive invalide : " + entree.FileName);
                }
                // Extraction runs only after every entry has passed the check.
                zip.ExtractAll(extractionDir.LocalPath);
            }
            // A null result is turned into an exception, so OpenRapport's catch-all treats a bad
            // report the same way as a bad archive.
            rapport = Serialization.Charger<RapportModel>(extractionDir.LocalPath + "/" + rapportSerialisationNom);
            // En cas d'échec d'ouverture du fichier
            if (rapport == null) throw new NullReferenceException();
            listeImagesOuvertes = Serialization.Charger<List<ImageModel>>(extractionDir.LocalPath + "/" + imagesOuvertesSerialisationNom);
            // En cas d'échec d'ouverture du fichier
            if (listeImagesOuvertes == null) throw new NullReferenceException();
            // Insert(0, ...) on this history collection moves an already listed path to the front
            // instead of duplicating it, and drops a seventh entry, so at most six paths are kept.
            // It runs only after both files have loaded.
            SauvegardeHistoriqueViewModel.HistoriqueSauvegardes.Insert(0, uri.LocalPath);
            return rapport;
        }

        /// <summary>S'occupe d'ouvrir les image ouvertes de la sauvegarde</summary>
        private void ouvrirImagesOuvertes(List<ImageModel> listeImagesOuvertes)
        {
            // Digital images attached to infrared images are collected here so that the second
            // pass does not open them again. Removing them changes the caller's list as well.
            List<ImageModel> imageIRToRemove = new List<ImageModel>();
            // les liste sont stockées dans des observableCollection pour entrainer une modification immédiate
            // des sources pour l'affichage en cas de changement d'une source, cependant lors du chargement d'un .rap
            // cette opération est inbuvable, donc une forme de chargement plus rapide a dû être mise en place
            if (listeImagesOuvertes != null)
            {
                foreach (ImageModel im in listeImagesOuvertes)
                {         
                    ImageIR imageIR = im as ImageIR;
                    // créer les imageIR
                    if (imageIR != null)
                    {
                        ImageIRViewModel vm =
                            new ImageIRViewModel(imageIR, mainViewModel);
                        // The infrared view model is opened first. OuvrirImageNumAssociee must run
                        // before OuvrirImageFusionnee, because the fused view model takes
                        // ImageNumVM, which the former sets.
                        mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(vm);

                        // Changé dans les méthodes car le chargement est fait à deux endroits
                        // Créer les imageModel des imageIR
                        OuvrirImageNumAssociee(vm);

                        imageIRToRemove.Add(imageIR.ImageNum);

                        // Créer les imagesfusionnee des imageIR
                        OuvrirImageFusionnee(vm);

                        mainViewModel.RapViewModel.RessourceTabViewModel.GenererExplorerImageIR(vm, false);
                    }
                }
                foreach (ImageModel im in imageIRToRemove)
                {
                    listeImagesOuvertes.Remove(im);
                }
                // The second pass opens only the non-infrared images that remain after the
                // removal.
                foreach (ImageModel im in listeImagesOuvertes)
                {
                    if (!im.IsImageIR)
                    {
                        ImageModelViewModel vm = new ImageModelViewModel(im, mainViewModel);
                        mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(vm);
                    }
                }
            }
        }

        /// <summary>
        /// A fused view is rebuilt only when the infrared image has both a fused image and a
        /// digital image. It is linked back to the infrared view model before it is opened.
        /// </summary>
        private void OuvrirImageFusionnee(ImageIRViewModel imageIRVM)
        {
            if (imageIRVM.ImageIR != null && imageIRVM.ImageIR.ImageFusionnee != null && imageIRVM.ImageIR.ImageNum != null)
            {
                ImageFusionneeViewModel vm =
                    new ImageFusionneeViewModel(mainViewModel, imageIRVM.ImageIR.ImageFusionnee, imageIRVM, imageIRVM.ImageNumVM);
                imageIRVM.ImageFusionneeViewModel = vm;
                mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(vm);
            }
        }

        /// <summary>
        /// A new view model is always created, but it is opened as a child only if MdiChildren
        /// holds no equal entry. ImageNumVM is set to the new instance in both cases.
        /// </summary>
        private void OuvrirImageNumAssociee(ImageIRViewModel imageIRVM)
        {
            if (imageIRVM.ImageIR != null && imageIRVM.ImageIR.ImageNum != null)
            {
                ImageModelViewModel vm =
                    new ImageModelViewModel(imageIRVM.ImageIR.ImageNum, mainViewModel);
                if (!mainViewModel.RelViewModel.MdiChildren.Contains(vm))
                {
                    mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(vm);
                }
                imageIRVM.ImageNumVM = vm;
            }
        }

        /// <summary>
        /// Each inspection opens its infrared image with the digital and fused views and gets an
        /// explorer entry created with true. Its ImageNumerique gets its own view model, which is
        /// handed to the inspection but not opened as a child. An empty inspection list returns an
        /// empty collection, which OpenRapport checks before selecting anything.
        /// </summary>
        private ObservableCollection<InspectionViewModel> CreeListeInspection(RapportModel rapportModel)
        {
            ObservableCollection<InspectionViewModel> retour = new ObservableCollection<InspectionViewModel>();
            foreach (InspectionModel im in rapportModel.ListeInspectionModel)
            {
                ImageIRViewModel vm = new ImageIRViewModel(im.ImageIR, mainViewModel);
                ImageModelViewModel nimVM = null;
                mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(vm);

                // Créer les imageModel des imageIR
                OuvrirImageNumAssociee(vm);

                // Créer les imagesfusionnee des imageIR
                OuvrirImageFusionnee(vm);

                // Créer les nom des imageModel des imageIR
                if (im.ImageNumerique != null)
                {
                    nimVM = new ImageModelViewModel(im.ImageNumerique, mainViewModel);
                }

                InspectionViewModel inspectionViewModel = new InspectionViewModel(mainViewModel, im, vm, nimVM);

                retour.Add(inspectionViewModel);

                mainViewModel.RapViewModel.RessourceTabViewModel.GenererExplorerImageIR(inspectionViewModel.ImageIRViewModel, true);

                OuvertureGraphesInspection(inspectionViewModel);
            }
            return retour;
        }

        /// <summary>
        /// Saved graphs are matched to the image's shape view models by reference to the same
        /// FormeModel, and a graph with no match is skipped. A view model already in Graphes is not
        /// added again, so its graph model is generated only once.
        /// </summary>
        private void OuvertureGraphesInspection(InspectionViewModel inspectionVM)
        {
            foreach (FormeModel model in inspectionVM.InspectionModel.Graphes)
            {
                FormeViewModel vm = GetFormeViewModelByModel(model, inspectionVM.ImageIRViewModel.ListeFormeViewModel);
                if (vm != null)
                {
                    if (!inspectionVM.Graphes.Contains(vm))
                    {
                        vm.GenerateGrapheModel();
                        inspectionVM.Graphes.Add(vm);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by reference identity rather than Equals. It returns null when nothing
        /// matches.
        /// </summary>
        private FormeViewModel GetFormeViewModelByModel(FormeModel forme, ObservableCollection<FormeViewModel> ListeFormeViewModel)
        {
            foreach(FormeViewModel compare in ListeFormeViewModel)
            {
                if (object.ReferenceEquals(compare.FormeModel, forme))
                {
                    return compare;
                }
            }
            return null;
        }

        /// <summary>
        /// Both save commands are always enabled.
        /// </summary>
        private bool CanDoEnregistrerRapport()
        {
            return true;
        }

        private void DoEnregistrerRapport(bool enregistrersous)
        {
            // A plain save writes over the last file opened or saved; when there is none, that
            // file no longer exists, or it is the autosave (reserved for the timer), the save
            // dialog is shown.
            if (!enregistrersous && ancienRAPFileName != null && File.Exists(ancienRAPFileName) && ancienRAPFileName != autoSave)
            {
                try
                {
                    // A plain save leaves ActuelRAPFileName unchanged, since after an open or a
                    // save-as it already names this file.
                    EnregistrerWorkspace(ancienRAPFileName);
                }
                catch
                {
                    MessageBox.Show(this.MainViewModel.RmRapport.GetString("UneErreurSEstProduiteLorsDeLEnregistrementDuRapport"));
                } 
            }
            else
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = RapportModel.ExtensionRap;
                // Example: an extension of .rap gives the filter Fichier Rapport (.rap)|*.rap.
                sfd.Filter = "Fichier Rapport (" + RapportModel.ExtensionRap + ")|*" + RapportModel.ExtensionRap;
                if (sfd.ShowDialog() == true)
                {
                    string saveName = sfd.FileName;
                    // Choosing the autosave file only shows a message and leaves both names
                    // unchanged.
                    if (saveName != autoSave)
                    {
                        try
                        {
                            EnregistrerWorkspace(saveName);
                            // Names are updated only after a successful write, so a failed save-as
                            // keeps plain saves pointed at the previous file.
                            ActuelRAPFileName = saveName;
                            ancienRAPFileName = saveName;
                        }
                        catch
                        {
                            MessageBox.Show(this.MainViewModel.RmRapport.GetString("UneErreurSEstProduiteLorsDeLEnregistrementDuRapport"));
                        }
                    }
                    else
                    {
                        MessageBox.Show(this.MainViewModel.RmRapport.GetString("EMPLACEMENTRESERVEAUTOSAVE"));
                    }
                }
            }
        }

        private void EnregistrerWorkspace(string fileName)
        {
            Uri fileURI = new Uri(fileName);
            // Extraire le Uri du fichier
            Uri fileDir = new Uri(fileURI, ".");
            // Extraire le nom du fichier
            string nomFichier = Path.GetFileName(fileURI.LocalPath);
            // Extraire le dossier du fichier
            string nomDossier = fileDir.OriginalString;
            //CreerUri du fichier
            Uri fileDirUri = new Uri(nomDossier);
            // Crée le dossier Normevex dans le dossier du fichier
            fileDirUri = new Uri(fileDirUri, repertoireExtractionSerialisationNom + "/");
            // Crée le dossier si il n'existe pas
            DirectoryInfo di = Directory.CreateDirectory(fileDirUri.LocalPath);
            // Création d'un fichier contenant tout les fichiers qui ont un lien avec l'espace de travail de rapport
            Serialization.Enregistrer(mainViewModel.RapViewModel.Rapport, new Uri(fileDirUri, rapportSerialisationNom).LocalPath);
            // The open-image list is built from the current windows and the explorer panel at the
            // moment of saving.
            Serialization.Enregistrer(creeListeImageOuvertesRapport(), new Uri(fileDirUri, imagesOuvertesSerialisationNom).LocalPath);

            // Ajoute au workspace les .wav s'il en existe (audio seulement sans image preview)
            foreach (MdiChildViewModel vm in mainViewModel.RelViewModel.MdiChildren)
            {
                // Only infrared children whose audio player is usable contribute a .wav. File.Copy
                // overwrites a file of the same name, so images sharing a base name keep only the
                // last copy.
                if ((vm is ImageIRViewModel) && ((ImageIRViewModel)vm).CanDoLecteurAudio())
                {
                    // The copy takes the image's base name. Its source is the .wav the player
                    // reads: next to the image's source file, or extracted from the opened report.
                    Uri wavUri = new Uri(fileDirUri, ((ImageIRViewModel)vm).Uri.LocalPath.Substring(0, ((ImageIRViewModel)vm).Uri.LocalPath.Length -
                        Path.GetExtension(((ImageIRViewModel)vm).Uri.LocalPath).Length) + ".wav");
                    string wavScrPath = ((ImageIRViewModel)vm).WavPath;
                    string wavDstPath = new Uri(fileDirUri, Path.GetFileName(wavUri.LocalPath)).LocalPath;
                    File.Copy(wavScrPath, wavDstPath, true);
                }
            }

            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    Directory.GetFiles(fileDirUri.LocalPath);
                    // Ajoute le dossier à l'archive
                    zip.AddDirectory(fileDirUri.LocalPath);
                    zip.Save(fileName);
                }
                // The history is updated only once the archive has been written, and the autosave
                // path is recorded too.
                SauvegardeHistoriqueViewModel.HistoriqueSauvegardes.Insert(0, new Uri(fileName).LocalPath);
            }
            catch (Exception ex)
            {
                // The exception is traced and rethrown so that callers can show their own message,
                // while finally still removes the staging folder.
                System.Diagnostics.Trace.WriteLine("exception: " + ex);
                throw;
            }
            finally
            {
                // Supprime le dossier
                di.Delete(true);
            }
            // The status text distinguishes a manual save from the autosave by comparing the name
            // with the autosave path.
            if (fileName != autoSave)
                mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(this.MainViewModel.RmRapport.GetString("SauvegardeEffectuéeALEmplacement")+ fileName, 2);
            else
                mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(this.MainViewModel.RmRapport.GetString("SauvegardeAutomatiqueEffectuée"), 2);
        }

        /// <summary>
        /// Collects the non-infrared images from the child windows, then the infrared image behind
        /// each item of the explorer panel. It then drops the digital images of inspection images,
        /// since CreeListeInspection reopens those from the report. Every panel item must be an
        /// ExplorerImageIR whose DataContext is an ImageIRViewModel.
        /// </summary>
        private List<ImageModel> creeListeImageOuvertesRapport()
        {
            List<ImageModel> liste = new List<ImageModel>();
            foreach (MdiChildViewModel mdichild in mainViewModel.RelViewModel.MdiChildren)
            {
                ImageModelViewModel vm = mdichild as ImageModelViewModel;
                if (vm != null)
                    if (!vm.ImageModel.IsImageIR)
                        liste.Add(vm.ImageModel);
            }
            foreach (object item in mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items)
            {
                ImageIRViewModel vm = ((View.RapportView.ExplorerImageIR)item).DataContext as ImageIRViewModel;
                liste.Add(vm.ImageIR);
            }

            foreach (InspectionViewModel im in mainViewModel.RapViewModel.ListeInspectionViewModel)
            {
                if (im.ImageIRViewModel.ImageIR.ImageNum != null)
                    liste.Remove(im.ImageIRViewModel.ImageIR.ImageNum);
            }
            return liste;
        }

        #endregion Méthodes        
    }
}
