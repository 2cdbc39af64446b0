using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using WeldaTix.Model.Images;
using WeldaTix.View;
using WeldaTix.View.ReleveView;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// ViewModel principal : il tient la fenêtre principale, les ressources localisées, la palette
    /// partagée et les ViewModels des modes relevé et rapport. L'ordre de construction compte : les
    /// sous-ViewModels lisent la fenêtre et les ressources dès leur constructeur.
    /// </summary>
    class MainViewModel : ViewModelBase
    {
        #region Attributs

        private MainWindowView mainWindow;
        private ResourceManager rmReleve = new ResourceManager("WeldaTix.Ressources.Releve", typeof(MainViewModel).Assembly);
        private ResourceManager rmRapport = new ResourceManager("WeldaTix.Ressources.Rapport", typeof(MainViewModel).Assembly);
        private Palette palette = new Palette();
        private StatusBarViewModel statusBarViewModel;
        private RelViewModel relViewModel;
        private RapViewModel rapViewModel;
        private int ongletActif;

        #endregion

        #region Proprietes

        public MainWindowView MainWindow
        {
            get { return mainWindow; }
        }

        public ResourceManager RmReleve
        {
            get { return rmReleve; }
        }

        public ResourceManager RmRapport
        {
            get { return rmRapport; }
        }

        public Palette Palette
        {
            get { return palette; }
        }

        public StatusBarViewModel StatusBarViewModel
        {
            get { return statusBarViewModel; }
        }

        public RelViewModel RelViewModel
        {
            get { return relViewModel; }
        }

        public RapViewModel RapViewModel
        {
            get { return rapViewModel; }
        }

        /// <summary>
        /// Onglet du ruban : 0 le relevé, 1 le rapport. La fenêtre montre le mode de l'onglet ; en
        /// entrant dans le rapport, les captures des images modifiées depuis sont refaites.
        /// </summary>
        public int OngletActif
        {
            get { return ongletActif; }
            set
            {
                ongletActif = value;
                if (value == 1)
                {
                    foreach (MdiChildViewModel child in RelViewModel.MdiChildren)
                    {
                        ImageIRViewModel imageIRVM = child as ImageIRViewModel;
                        if (imageIRVM != null && imageIRVM.ScreenshotImageFormesRefresh)
                        {
                            ScreenshotImagesIR(imageIRVM);
                        }
                    }
                }
                OnPropertyChanged("OngletActif");
                OnPropertyChanged("ModeReleve");
            }
        }

        public bool ModeReleve
        {
            get { return ongletActif == 0; }
        }

        #endregion

        #region Constructeurs

        public MainViewModel(MainWindowView mainWindow)
        {
            this.mainWindow = mainWindow;
            statusBarViewModel = new StatusBarViewModel(this);
            relViewModel = new RelViewModel(this);
            rapViewModel = new RapViewModel(this);
            ((App)Application.Current).PropertyChanged += AppPropertyChanged;
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Passe en mode relevé.
        /// </summary>
        public void DoOuvrirModeReleveCommand()
        {
            OngletActif = 0;
        }

        /// <summary>
        /// Capture l'image IR avec ses formes (le canevas, à la taille de l'image) pour le rapport,
        /// et l'image fusionnée si sa fenêtre est affichée.
        /// </summary>
        public void ScreenshotImagesIR(ImageIRViewModel imageIRVM)
        {
            FenetreReleveView fenetre = imageIRVM.MdiChild == null ? null : imageIRVM.MdiChild.Content as FenetreReleveView;
            if (fenetre != null)
            {
                imageIRVM.ScreenshotImageFormes = Screenshot.SnapShotToBitmap(fenetre.MyFormeCanvasView, 1, 1);
                imageIRVM.ScreenshotImageFormesRefresh = false;
            }
            ImageFusionneeViewModel fusionVM = imageIRVM.ImageFusionneeViewModel;
            FenetreImageFusionneeView fenetreFusion = fusionVM == null || fusionVM.MdiChild == null ? null : fusionVM.MdiChild.Content as FenetreImageFusionneeView;
            if (fenetreFusion != null && fenetreFusion.ApercuFusion.ActualWidth > 0)
            {
                fusionVM.ScreenshotImageFusionnee = Screenshot.SnapShotToBitmap(fenetreFusion.ApercuFusion, 1, 1);
            }
        }

        /// <summary>
        /// Nom du dossier de la langue courante sous TemplateWord et TemplateWordReset : celui que
        /// donnent les ressources, pour que la liste et la remise à zéro visent le même dossier.
        /// </summary>
        public string GetCurrentInvariantCulture()
        {
            return RmRapport.GetString("localisationTemplate");
        }

        /// <summary>
        /// Pousse le texte du champ vers sa source liée.
        /// </summary>
        public void DoUpdateSourceBinding(TextBox textBox)
        {
            if (textBox.GetBindingExpression(TextBox.TextProperty) != null)
            {
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Ouvre le manuel PDF de ce nom, dans la langue courante, avec la visionneuse par défaut.
        /// </summary>
        public void LancerManuelPDF(string nomManuel)
        {
            string chemin = AppDomain.CurrentDomain.BaseDirectory + @"Ressources\Manuels\" + GetCurrentInvariantCulture() + @"\" + nomManuel + ".pdf";
            if (File.Exists(chemin))
            {
                Process.Start(chemin);
            }
        }

        /// <summary>
        /// Après un changement d'unité, les images ouvertes réaffichent leurs valeurs ; après un
        /// changement de langue, le texte par défaut et la liste des modèles suivent.
        /// </summary>
        private void AppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (MdiChildViewModel child in RelViewModel.MdiChildren)
            {
                ImageIRViewModel imageIRVM = child as ImageIRViewModel;
                if (imageIRVM != null && e.PropertyName == "TemperatureUnit")
                {
                    imageIRVM.UniteTemperatureMiseAJours();
                }
                else if (imageIRVM != null && e.PropertyName == "LengthUnit")
                {
                    imageIRVM.UniteDistanceMiseAJours();
                }
            }
            if (e.PropertyName == "CultureCurrent")
            {
                StatusBarViewModel.RestaurerMessageDefaut();
                RapViewModel.GestionTemplatesViewModel.RemplirListeTemplatesWord();
                if (RapViewModel.GestionTemplatesViewModel.TemplatesWordFile.Count > 0)
                    RapViewModel.TemplateWord = RapViewModel.GestionTemplatesViewModel.TemplatesWordFile[0];
            }
        }

        #endregion
    }
}
