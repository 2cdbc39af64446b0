using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Xps.Packaging;
using System.Threading;
using System.Reflection;
using OxyPlot;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Rapport;
using WeldaTix.View.ReleveView;
using DocX = Novacode.DocX;

using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;

using OxyPlot.Wpf;


namespace WeldaTix.ViewModel
{
    /**
     * Gère différents aspect du ViewModel de la vue et seulement ceux-ci.
     * */
    class ApercuViewModel : ViewModelBase
    {
        //Le view model principal de l'application
        private MainViewModel mainViewModel;
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }

        private string cheminRapport;
        public string CheminRapport
        {
            get { return cheminRapport;  }
        }

        private bool updateEncours;
        public bool UpdateEncours
        {
            get { return updateEncours; }
            set
            {
                updateEncours = value;
                OnPropertyChanged("UpdateEncours");
            }
        }
        
        private int oldIndexCombobox;

        private ICommand enregistrerDocxSous;
        private ICommand enregistrerPdfSous;
        private ICommand imprimerRapport;
        private ICommand actualiserApercu;
        private ICommand lancerManuelInformationTemplate;

        private PageDeGardeThread pageDeGarde;
        public PageDeGardeThread PageDeGarde
        {
            get { return pageDeGarde;  }
            set { pageDeGarde = value; }
        }
        
        private List<PageInspectionThread> listeInspection;
        public List<PageInspectionThread> ListeInspection
        {
            get { return listeInspection;  }
            set { listeInspection = value; }
        }
        
        private CreationEtApercuThread creationEtApercuThread;
        public CreationEtApercuThread CreationEtApercuThread
        {
            get { return creationEtApercuThread;  }
            set { creationEtApercuThread = value; }
        }

        public int NumTemplate;
        private XpsDocument xpsDoc;
        public XpsDocument XpsDoc
        {
            get { return xpsDoc; }
            set { xpsDoc = value; OnPropertyChanged("XpsDoc"); }
        }

        public ICommand EnregistrerDocxSous
        {
            get
            {
                if (enregistrerDocxSous == null)
                    enregistrerDocxSous = new RelayCommand(() => DoEnregistrerDocx(), () => CanDoEnregistrerDocx());

                return enregistrerDocxSous;
            }
        }

        public ICommand LancerManuelInformationTemplate
        {
            get
            {
                if (lancerManuelInformationTemplate == null)
                {
                    lancerManuelInformationTemplate = new RelayCommand(() => DoLancerManuelInformationTemplate(), () => true);
                }
                return lancerManuelInformationTemplate;
            }
        }

        public ICommand EnregistrerPdfSous
        {
            get
            {
                if (enregistrerPdfSous == null)
                    enregistrerPdfSous = new RelayCommand(() => DoEnregistrerPdf(), () => CanDoEnregistrerPdf());

                return enregistrerPdfSous;
            }
        }

        public ICommand ImprimerRapport
        {
            get
            {
                if (imprimerRapport == null)
                    imprimerRapport = new RelayCommand(() => DoImprimerRapport(), () => CanDoImprimerRapport());

                return imprimerRapport;
            }
        }

        public ICommand ActualiserApercu
        {
            get
            {
                if (actualiserApercu == null)
                    actualiserApercu = new RelayCommand(() => DoActualiserApercu(), () => CanDoActualiserApercu());

                return actualiserApercu;
            }
        }

        /**
         * Vrai si Word est installé sur machine, Faux sinon ou si le programme ne peut le détecter
         * */
        private bool interopPresent = true;

        /**
         * la dernière tab sélectionnée
         * */
        private int oldTabSelected = 1;

        public ApercuViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

            //On met par défaut la première tab comme étant sélectionnée. La première étant Gestion Modèle Word
            mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex = 0;

            //Initialisation de l'apercu lors du changement d'onglets ou de template Word
            mainViewModel.MainWindow.Rapport.Onglets.SelectionChanged += UpdateApercu;
            mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectionChanged += UpdateApercuFromCombobox;

            //On handle la fermeture du programme
            mainViewModel.MainWindow.Closing += ClosingMainWindow;

            /*
             * Vérifier si Word est installé et/ou une version compatible pour afficher l'aperçu.
             * */
            object missing = System.Reflection.Missing.Value;

            try
            {
                // Starts a Word instance only to read its version and build; it is closed again
                // below so no Word process stays open after the check.
                _Application app = (Word.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                if (app != null)
                {
                    // The major version is the text before the first dot; a version string without
                    // a dot throws here and the catch turns it into "no preview".
                    int version = int.Parse(app.Version.Substring(0, app.Version.IndexOf(".")));
                    if (version > 12)
                    {
                        interopPresent = true;
                    }
                    else if (version == 12)
                    {
                        string build = app.Build;
                        string[] splitBuild = build.Split('.');
                        int intBuild = int.Parse(splitBuild[2]);
                        // For major version 12 the preview is allowed only when the third part of
                        // the build is above 6608; a build with fewer than three parts throws and
                        // also disables the preview.
                        if (intBuild > 6608)
                        {
                            interopPresent = true;
                        }
                        else
                        {
                            interopPresent = false;
                        }
                    }
                    else
                    {
                        interopPresent = false;
                    }

                    app.Quit(ref missing, ref missing, ref missing);
                    app = null;
                }
                else
                {
                    interopPresent = false;
                }
            }
            catch (Exception)
            {
                // Any failure while creating or querying Word, including a missing COM
                // registration, leaves the preview unavailable instead of stopping construction.
                interopPresent = false;
            }

            NumTemplate = 0;

            // Without a usable Word the replacement panel is shown and the wait indicator hidden,
            // so the preview tab never looks like it is loading.
            if (interopPresent)
            {
                mainViewModel.MainWindow.Rapport.RapportApercu.remplaceApercuRapport.Visibility = Visibility.Hidden;
                mainViewModel.MainWindow.Rapport.RapportApercu.waitApercuRapport.Visibility = Visibility.Visible;
            }
            else
            {
                mainViewModel.MainWindow.Rapport.RapportApercu.remplaceApercuRapport.Visibility = Visibility.Visible;
                mainViewModel.MainWindow.Rapport.RapportApercu.waitApercuRapport.Visibility = Visibility.Hidden;
            }

            //Chemin des fichiers du rapport seront à ces endroits précis dans le dossier APPDATA de l'utilisateur.
            cheminRapport = App.DataDirectory.LocalPath + "TemplateRempli.docx";
        }

        void DoLancerManuelInformationTemplate()
        {
            MainViewModel.LancerManuelPDF("manuelTemplate");
        }

        private void DoActualiserApercu()
        {
            // Same conditions as CanDoActualiserApercu (LancerGenerationRapport checks the inspection
            // count), checked again so a direct call cannot start a second generation while one is
            // running or from another tab.
            if (interopPresent && !UpdateEncours && mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex == 3) {     
                LancerGenerationRapport();
            }
        }

        private bool CanDoActualiserApercu()
        {
            return interopPresent && !UpdateEncours && mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex == 3
                && mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0;
        }

        /**
         * Lors de la fermeture du programme principale, on ferme FileXPS peu importe l'état du document
         * Sinon le fichier Section.xps bloquera le programme en cours d'exécution jusqu'à la fermeture de 
         * la procéssus de façon manuelle
         * */
        private void ClosingMainWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The preview thread may never have been created, so a null reference or an already
            // closed file is ignored to let the window close.
            try { creationEtApercuThread.FermerFichierXPS(NumTemplate); }
            catch { }
        }

        public void UpdateApercuFromCombobox(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from child controls, so only events raised by the
            // template combobox itself are handled.
            if (e.Source.Equals(mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele))
            {
                // Regenerates only when the combobox really moved to a valid entry; an index of -1
                // during clearing or a repeated selection is skipped.
                if (interopPresent && !UpdateEncours &&
                    mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex == 3 &&
                    oldIndexCombobox != mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectedIndex &&
                    mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectedIndex >= 0)
                {
                    LancerGenerationRapport();
                }

                // The last index is recorded even when no generation ran, so returning to the same
                // template later is not taken for a change.
                oldIndexCombobox = 
                    mainViewModel.MainWindow.Rapport.RapportApercu.ComboboxModele.SelectedIndex;
            }
        }

        /**
         * Initialise l'initialisation de l'aperçu lors du changement d'onglets.
         * 
         * On passe à true updateEncours dans un but de porter une attention particulière à réaliser des sauvegarde rapport lors de la génération de l'aperçu
         * */
        private void UpdateApercu(object sender, SelectionChangedEventArgs e)
        {
            if (interopPresent && !UpdateEncours)
            {
                TabControl tabControl = sender as TabControl;
                // Generates only when arriving on tab 3 from another tab, so repeated
                // SelectionChanged events bubbling from inner controls do not restart it.
                if (tabControl != null && tabControl.SelectedIndex == 3 && oldTabSelected != 3)
                {
                        LancerGenerationRapport();
                }

                // The null check covers only the line above; a sender that is not a TabControl
                // throws here.
                oldTabSelected = tabControl.SelectedIndex;
            }
        }

        /**
         * Crée un Thread pour l'affichage de l'aperçu
         * */
        private void LancerGenerationRapport()
        {
            // La page de garde lit la première inspection : pas d'aperçu d'un rapport vide,
            // comme pour le DOCX, le PDF et l'impression.
            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count == 0)
                return;
            try
            {
                // Set before the thread starts so the commands and event handlers refuse a new
                // generation until the thread clears the flag.
                UpdateEncours = true;

                InitTemplate();

                // The field keeps the worker object so ClosingMainWindow can still close its XPS
                // file; the local Thread variable only shadows it by name.
                this.creationEtApercuThread = new CreationEtApercuThread(this);

                Thread creationEtApercuThread = new Thread(this.creationEtApercuThread.Remplir);
                // The worker runs with the application culture so the resource strings it reads
                // come out in the user's language.
                creationEtApercuThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(((App)App.Current).CultureCurrent);
                creationEtApercuThread.Start();

                mainViewModel.MainWindow.Rapport.RapportApercu.waitApercuRapport.Visibility = Visibility.Visible;
                mainViewModel.MainWindow.Rapport.RapportApercu.apercuRapport.Visibility = Visibility.Hidden;

                // NumTemplate is passed to FermerFichierXPS when the window closes; it only goes
                // up after the thread has started, so a failed start does not count.
                NumTemplate++;
            }
            catch
            {
                // Clears the busy flag after a failed start; otherwise every command guarded by
                // UpdateEncours would stay disabled.
                UpdateEncours = false;
                MessageBox.Show(MainViewModel.RmRapport.GetString("ProblemeOuvertureTemplate"));
            }
        }

        /**
         * Charge les templates en mémoire
         * */
        private void InitTemplate()
        {
            // The template folder depends on the localized "localisationTemplate" resource, so
            // each language reads its own copy of the Word templates.
            MainViewModel.RapViewModel.GestionTemplatesViewModel.CheminTemplate = AppDomain.CurrentDomain.BaseDirectory + "Ressources\\TemplateWord\\" + MainViewModel.RmRapport.GetString("localisationTemplate") + "\\";

            PreThreadingRapport(MainViewModel.RapViewModel.GestionTemplatesViewModel.CheminTemplate + mainViewModel.RapViewModel.TemplateWord.PageDeGarde, MainViewModel.RapViewModel.GestionTemplatesViewModel.CheminTemplate + mainViewModel.RapViewModel.TemplateWord.Inspection);
        }

        /**
         * Préparation à la création du thread de génération du rapport
         * 
         * On Charge les template word pour la page de garde et l'inspection. 
         * On charge le logo de la société en mémoire.
         * On crée une pagde de garde thread.
         * On crée une page inspection thread pour chaque inspection.
         * 
         * Les différents thread doivent travailler avec du object gelé (Freeze) puisque impossible de travailler sur un object provenant d'un autre thread.
         * 
         * */
        private void PreThreadingRapport(string templatePageDeGarde, string templateInspection)
        {
            // Both templates are loaded once only so that a missing or damaged file throws here on
            // the UI thread, where LancerGenerationRapport shows the error.
            DocX.Load(templatePageDeGarde);
            DocX.Load(templateInspection);

            // Frozen so the worker threads can read the logo; an unfrozen WPF bitmap can only be
            // used on the thread that created it.
            mainViewModel.RapViewModel.Societe.LogoSociete.Freeze();

            pageDeGarde = new PageDeGardeThread(mainViewModel.RapViewModel, templatePageDeGarde);

            listeInspection = new List<PageInspectionThread>();

            Canvas ctemoin;
            int hauteur;
            int largeur;
            double hauteurFusion, largeurFusion;
            double echelleFusionHauteur, echelleFusionLargeur;
            List<BitmapSource> bitmapSourceGraphList;
            foreach (InspectionViewModel insp in mainViewModel.RapViewModel.ListeInspectionViewModel)
            {
                insp.ImageIRViewModel.ScreenshotImageFormes.Freeze();
                if (insp.ImageNumeriqueViewModel != null)
                    insp.ImageNumeriqueViewModel.ApercuImage.Freeze();

                if (insp.ImageFusionneeViewModel != null && insp.ImageFusionneeViewModel.MdiChild != null)
                {
                    // The fused-image canvas is captured from the open child window, so this runs
                    // only when that window exists.
                    ctemoin = ((FenetreImageFusionneeView)insp.ImageFusionneeViewModel.MdiChild.Content).ApercuFusion;

                    hauteur = insp.ImageIRViewModel.ImageIR.ApercuImage.PixelHeight;
                    largeur = insp.ImageIRViewModel.ImageIR.ApercuImage.PixelWidth;

                    hauteurFusion = ctemoin.RenderSize.Height;
                    largeurFusion = ctemoin.RenderSize.Width;

                    // A canvas that has not been laid out has a size of 0; using 1 instead keeps
                    // the ratios below from dividing by zero.
                    if (hauteurFusion == 0) hauteurFusion = 1;
                    if (largeurFusion == 0) largeurFusion = 1;

                    // Ratio of IR pixels to on-screen canvas size, e.g. 320 px on a 160 px tall
                    // canvas gives 2, times 5 gives a capture scale of 10.
                    echelleFusionHauteur = hauteur / hauteurFusion;
                    echelleFusionLargeur = largeur / largeurFusion;

                    echelleFusionHauteur *= 5; //Represente le scale, plus il est grand, plus l'image sera grande.
                    echelleFusionLargeur *= 5; //Represente le scale, plus il est grand, plus l'image sera grande.

                    // Made visible for the capture only, then given back its visibility; a hidden
                    // canvas does not render into the bitmap.
                    Visibility visibiliteAvant = ctemoin.Visibility;
                    ctemoin.Visibility = Visibility.Visible;
                    insp.ImageFusionneeViewModel.ScreenshotImageFusionnee = Screenshot.SnapShotToBitmap(ctemoin, echelleFusionLargeur, echelleFusionHauteur);
                    ctemoin.Visibility = visibiliteAvant;
                    insp.ImageFusionneeViewModel.ScreenshotImageFusionnee.Freeze();
                }

                //On créé un ss de la page graphique des analyses.
                Screenshot.SnapShotToBitmap(mainViewModel.MainWindow.Rapport.RapportAnalyse.graphesInspection, 1, 1);

                bitmapSourceGraphList = new List<BitmapSource>();

                // Each graph becomes a 400x300 bitmap at 96 dpi on a transparent background,
                // frozen so the inspection thread can place it in the page.
                if (insp.Graphes.Count > 0)
                {
                    for (int i = 0; i < insp.Graphes.Count; i++)
                    {
                        // La fenêtre du graphique fermée a rendu son modèle : il est refait.
                        if (insp.Graphes[i].ModelGraphiqueForme == null)
                            insp.Graphes[i].GenerateGrapheModel();
                        BitmapSource screenshot = OxyPlot.Wpf.PngExporter.ExportToBitmap(insp.Graphes[i].ModelGraphiqueForme, 400, 300, OxyColor.FromArgb(0, 255, 255, 255), 96);
                        screenshot.Freeze();
                        bitmapSourceGraphList.Add(screenshot);
                    }
                }

                listeInspection.Add(new PageInspectionThread(insp, templateInspection, bitmapSourceGraphList));
            }
        }

        /**
         * Sauvegarde dans XPS le contenu du Template avec les informations de la base de données.
         * */
        private void RemplirTemplate()
        {
            // Runs the same preparation as the preview, but fills the template synchronously so
            // the file exists before the caller copies, prints or exports it.
            InitTemplate();

            creationEtApercuThread = new CreationEtApercuThread(this);

            creationEtApercuThread.RemplirTemplate();
        }

#region Enregistrer / Exporter
        /**
         * On peut sauvegarder si la liste des inspections est > 0
         * */
        private bool CanDoEnregistrerDocx()
        {
            // Saving is refused while a preview is being generated, since both write the same
            // filled template at cheminRapport.
            return mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0 && !updateEncours;
        }

        /**
         * Enregistrer au format DOCX.
         * 
         * Permet à l'utilisateur de sauvegarder son rapport.
         * 
         * Ouvre une boîte de dialog pour donner le choix de l'endroit.
         * Un aperçu est généré avec les dernière information de la base de données.
         * Le rapport généré à l'endroit de l'aperçu est copié à l'endroit spécifier par l'utilisateur.
         * */
        private void DoEnregistrerDocx()
        {
            //**********************************  Choix du nom du fichier exporter *******************************************
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = ".docx";
            saveDialog.Filter = MainViewModel.RmRapport.GetString("FichierRapport") + " (.docx)|*.docx";
            //**************************************************************************************************************

            bool? result = saveDialog.ShowDialog();
            if (result == true && result != null)//si un chemin a été choisie pour sauvegarder
            {
                string destination = saveDialog.FileName;

                try
                {
                    RemplirTemplate();
                    // Overwrites the destination; the report is always produced at cheminRapport
                    // first and then copied.
                    File.Copy(cheminRapport, destination, true);
                    mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(MainViewModel.RmRapport.GetString("RapportEnregistréALEmplacement") + destination, 2);
                }
                catch
                {
                    MessageBox.Show(MainViewModel.RmRapport.GetString("UneErreurSEstProduiteLorsDeLEnregistrementDuRapport"));
                }
            }
        }

        private bool CanDoEnregistrerPdf()
        {
            return interopPresent && mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0 && !updateEncours;
        }

        private void DoEnregistrerPdf()
        {
            //********************   On demande à l'utilisateur le nom du fichier  ***********************
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = ".pdf";
            saveDialog.Filter = MainViewModel.RmRapport.GetString("FichierRapport") + "(.pdf)|*.pdf";
            //******************************************************************************************

            bool? result = saveDialog.ShowDialog();

            //Si le nom est valide (ni null ni chaine vide)
            if (result == true && result != null)
            {
                string destination = saveDialog.FileName;

                try
                {
                    // The template is filled again (Word is needed for the PDF), so the export does
                    // not read the file left by the last preview.
                    if (interopPresent)
                    {
                        RemplirTemplate();
                    }

                    CreerPDF(destination);

                    mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(MainViewModel.RmRapport.GetString("RapportEnregistréALEmplacement") + destination, 2);
                }
                catch
                {
                    MessageBox.Show(MainViewModel.RmRapport.GetString("UneErreurSEstProduiteLorsDeLEnregistrementDuRapport"));
                }
            }
        }

        private void CreerPDF(string destination)
        {
            _Application objWord = (Word.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
            Documents docs = objWord.Documents;
            object missing = System.Reflection.Missing.Value;
            object filename = cheminRapport;
            Word.Document doc = null;

            try
            {
                // Opened inside the try, so Word is quit in finally even when the report file
                // cannot be opened.
                doc = docs.Open(ref filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                var ext = ".pdf";
                switch (ext)
                {
                    case ".pdf":
                        // An export error is traced and passed on, so the caller shows its error
                        // message and Process.Start does not run.
                        doc.ExportAsFixedFormat(destination, WdExportFormat.wdExportFormatPDF);
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Exception attrapée  : " + ex);
                throw;
            }
            finally
            {
                if (doc != null)
                {
                    // Document and Word are closed in finally so a failed export does not leave a
                    // hidden Word process holding the file.
                    doc.Close(ref missing, ref missing, ref missing);
                    doc = null;
                }
                if (objWord != null)
                {
                    objWord.Quit(ref missing, ref missing, ref missing);
                    objWord = null;
                }
                // Forces the release of the COM proxies so the Word process can exit right away.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            // Opens the PDF with the default viewer associated with the file type.
            Process.Start(destination);
        }
#endregion

#region Imprimer
        private bool CanDoImprimerRapport()
        {
            return interopPresent && mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0 && !updateEncours;
        }

        private void DoImprimerRapport()
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;

                // Fills the template and converts it to XPS before the dialog opens, so xpsDoc
                // holds the current report when the user confirms.
                RemplirTemplate();
                creationEtApercuThread.ApercuDocumentXPS(cheminRapport);
                NumTemplate++; // as for a preview, so FermerFichierXPS closes this XPS file

                Nullable<bool> result = printDialog.ShowDialog();

                if (result == true)
                {
                        // xpsDoc is set by ApercuDocumentXPS; if it is still null this throws and the
                        // generic error message is shown.
                        var fds = xpsDoc.GetFixedDocumentSequence();

                        printDialog.PrintDocument(fds.DocumentPaginator, MainViewModel.RmRapport.GetString("Rapport"));

                        mainViewModel.StatusBarViewModel.AfficherMessageTemporaire(MainViewModel.RmRapport.GetString("RapportImprimé"), 2);
                }
            }
            catch
            {
                MessageBox.Show(MainViewModel.RmRapport.GetString("UneErreurSEstProduiteLorsDeLEnregistrementDuRapport"));
            }
        }
#endregion

#region Utilitaires

        /// <summary>
        /// The caller owns the returned stream; its position is reset to 0 so it can be read
        /// straight away.
        /// </summary>
        public static MemoryStream ObtenirStreamDepuisBitmapSource(BitmapSource bitmapSource)
        {
            PngBitmapEncoder encodeurPng = new PngBitmapEncoder();
            encodeurPng.Frames.Add(BitmapFrame.Create(bitmapSource));
            MemoryStream memStream = new MemoryStream();
            encodeurPng.Save(memStream);
            memStream.Seek(0, SeekOrigin.Begin);

            return memStream;
        }
#endregion
    }
}
