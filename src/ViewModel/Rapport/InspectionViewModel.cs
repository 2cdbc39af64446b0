/*
 * Represents one inspection of the report by wrapping an InspectionModel and keeping it in step
 * with its view-model side: AddGraphe and RemoveGraphe, and the change and clear helpers for the
 * digital and fused images, write both the view-model value and the matching model field.
 * Construction builds the model from the IR image, takes over that image's fused and digital
 * images, charts its open surface and polyline shapes, and builds the tables. ListeTableauVM holds
 * the IR table at index 0, the shape table at 1 when shapes exist, and the Bluetooth table last;
 * ChangeTableau and updateTableauForme depend on that order. A second constructor restores a saved
 * model over what the first one built.
 */
using System.Windows.Input;
using WeldaTix.Model.Rapport;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System.Collections.ObjectModel;
using WeldaTix.ViewModel;
using System;
using WeldaTix.Model.Images;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.Specialized;


namespace WeldaTix.ViewModel.Rapport
{
    class InspectionViewModel : ViewModelBase
    {
        private InspectionModel inspectionModel;


        /// <summary>
        /// Mirrors InspectionModel.Graphes; changes go through AddGraphe and RemoveGraphe so that
        /// both lists match.
        /// </summary>
        private ObservableCollection<FormeViewModel> graphes = new ObservableCollection<FormeViewModel>();

        private ImageIRViewModel imageIRViewModel;
        private ImageModelViewModel imageNumeriqueViewModel;
        private ImageFusionneeViewModel imageFusionneeViewModel;

        /// <summary>
        /// Order is fixed: the IR table first, then the optional shape table, then the optional
        /// Bluetooth table.
        /// </summary>
        private ObservableCollection<TableauViewModel> listeTableauVM = new ObservableCollection<TableauViewModel>();

        private MainViewModel mainViewModel;


        private ICommand ouvrirImageNumerique;
        private ICommand ouvrirImageFusionnee;
        private ICommand supprimerImageNumerique;
        private ICommand supprimerImageFusionnee;

        private int numeroTableau;
        private TableauViewModel tableauActif;


        //Accesseurs au model
        public InspectionModel InspectionModel
        {
            get { return inspectionModel; }
        }
        public ImageIRViewModel ImageIRViewModel
        {
            get
            {
                return imageIRViewModel;
            }
        }

        public ImageModelViewModel ImageNumeriqueViewModel
        {
            get { return imageNumeriqueViewModel; }
            set
            {
                imageNumeriqueViewModel = value;
                OnPropertyChanged("ImageNumeriqueViewModel");
            }
        }
        public ImageFusionneeViewModel ImageFusionneeViewModel
        {
            get { return imageFusionneeViewModel; }
            set
            {
                imageFusionneeViewModel = value;
                OnPropertyChanged("ImageFusionneeViewModel");
            }
        }

        public ObservableCollection<FormeViewModel> Graphes
        {
            get { return graphes; }
        }
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }
        public ObservableCollection<TableauViewModel> ListeTableauVM
        {
            get { return listeTableauVM; }
        }
        public TableauViewModel TableauActif
        {
            get { return tableauActif; }
            set { tableauActif = value; OnPropertyChanged("TableauActif"); }
        }

        public string NomCampagne
        {
            // Campaign name, recommendations and priority are read from and written to the model
            // directly, so replacing inspectionModel changes what they return.
            get { return inspectionModel.NomCampagne; }
            set
            {
                inspectionModel.NomCampagne = value;
                OnPropertyChanged("NomCampagne");
            }
        }

        public string Recommandations
        {
            get { return inspectionModel.Recommandations; }
            set
            {
                inspectionModel.Recommandations = value;
                OnPropertyChanged("Recommandations");
            }
        }

        public Priorite Priorite
        {
            get
            {
                return inspectionModel.Priorite;
            }
            set
            {
                inspectionModel.Priorite = value;
                OnPropertyChanged("Priorite");
            }
        }

        //Accesseurs de commandes
        public ICommand OuvrirImageNumerique
        {
            get
            {
                if (ouvrirImageNumerique == null)
                {
                    ouvrirImageNumerique = new RelayCommand(() => this.DoOuvrirImageNumerique(), () => this.CanDoOuvrirImageNumerique());
                }

                return ouvrirImageNumerique;
            }
        }
        public ICommand OuvrirImageFusionnee
        {
            get
            {
                if (ouvrirImageFusionnee == null)
                {
                    ouvrirImageFusionnee = new RelayCommand(() => this.DoOuvrirImageFusionnee(), () => this.CanDoOuvrirImageFusionnee());
                }

                return ouvrirImageFusionnee;
            }
        }

       
        public ICommand SupprimerImageNumerique
        {
            get
            {
                if (supprimerImageNumerique == null)
                {
                    supprimerImageNumerique = new RelayCommand(() => this.DoSupprimerImageNumerique(), () => true);
                }

                return supprimerImageNumerique;
            }
        }
        public ICommand SupprimerImageFusionnee
        {
            get
            {
                if (supprimerImageFusionnee == null)
                {
                    supprimerImageFusionnee = new RelayCommand(() => this.DoSupprimerImageFusionnee(), () => true);
                }

                return supprimerImageFusionnee;
            }
        }

        public int NumeroTableau
        {
            get { return numeroTableau; }
            set { numeroTableau = value; OnPropertyChanged("NumeroTableau"); }
        }
        
        public InspectionViewModel(MainViewModel mainViewModel, ImageIRViewModel imageIRVM)
        {
                this.mainViewModel = mainViewModel;
                // The model must exist before completeGraphesList and the image helpers run, since
                // they write into it.
                inspectionModel = new InspectionModel(imageIRVM.ImageIR);

                imageIRViewModel = imageIRVM;

                // A null fused image on the IR image leaves the model's fused image null.
                ChangerImageFusionne(imageIRVM.ImageFusionneeViewModel);
                completeGraphesList();
                createDefaultTableau();

                // Every change to Graphes is forwarded to the resource tab, so
                // mainViewModel.RapViewModel and its RessourceTabViewModel must already be set.
                Graphes.CollectionChanged += mainViewModel.RapViewModel.RessourceTabViewModel.UpdateBindingGrapheList;
                AjouterImageNumeriqueAssociee();

                // Subscribed after the default tables exist, so updateTableauForme always finds
                // the IR table at index 0.
                imageIRViewModel.ListeFormeViewModel.CollectionChanged += updateTableauForme;
            

        }

        public InspectionViewModel(MainViewModel mainViewModel, InspectionModel inspection, ImageIRViewModel imageIRVM, ImageModelViewModel imageMVM)
            : this(mainViewModel, imageIRVM)
        {
            // The chained constructor has already built a fresh model and added the open shapes to
            // it; the saved model replaces it here, so the model-backed properties now read saved
            // values.
            inspectionModel = inspection;
            // Only the view-model side is set; the saved model keeps its own digital image. The
            // loop below walks a copy of Graphes so that shapes can be removed while it runs. It
            // calls Graphes.Remove directly because the saved model never held those shapes.
            ImageNumeriqueViewModel = imageMVM;
            // Les graphiques des fenêtres rouvertes et l'image fusionnée ne restent que si le
            // modèle enregistré les porte (un retrait avant l'enregistrement tient).
            foreach (FormeViewModel forme in new List<FormeViewModel>(Graphes))
                if (!inspection.Graphes.Contains(forme.FormeModel))
                    Graphes.Remove(forme);

            // Only the view-model property is set here; the saved model's fused image is left as
            // loaded.
            ImageFusionneeViewModel = inspection.ImageFusionne != null ? imageIRVM.ImageFusionneeViewModel : null;

            // An empty property name signals that all properties changed, which refreshes every
            // binding after the model swap.
            OnPropertyChanged(string.Empty);

        }

        private void updateTableauForme(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When shapes are present, the shape table is inserted at index 1 if it is absent, so
            // [IR, Bluetooth] becomes [IR, Shapes, Bluetooth]. When the last shape goes, the table
            // at 1 is removed and the tableau combo box goes back to its first entry.
            if (imageIRViewModel.ListeFormeViewModel.Count > 0)
            {
                if (ListeTableauVM.Count == 1 || ListeTableauVM[1] as TableauFormesViewModel == null)
                {
                    TableauViewModel tabForme = new TableauFormesViewModel(mainViewModel, imageIRViewModel.ListeFormeViewModel);
                    ListeTableauVM.Insert(1, tabForme);
                }
               
                
            }
            else
            {
                if(ListeTableauVM.Count > 1 && ListeTableauVM[1] as TableauFormesViewModel != null)
                {  
                    ListeTableauVM.Remove(ListeTableauVM[1]);
                    mainViewModel.MainWindow.Rapport.RapportAnalyse.comboBoxTableau.SelectedIndex = 0;
                }
            }
            // A null sender leaves TableauActif unchanged and only redraws the tables at indexes 1
            // and 2.
            ChangeTableau(null,null);
        }

        private void AjouterImageNumeriqueAssociee()
        {
            if (imageIRViewModel != null && imageIRViewModel.ImageNumVM != null)
            {
                ChangerImageNumerique(imageIRViewModel.ImageNumVM);
            }
        }

        public void ChangeTableau(object sender, SelectionChangedEventArgs e)
        {
            
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                // The active table is chosen by the type of the combo box's selected item, mapped
                // to its index in ListeTableauVM.
                if (cb.SelectedItem as TableauImageIRViewModel != null)
                {
                    TableauActif = listeTableauVM[0];
                }
                else if (cb.SelectedItem as TableauFormesViewModel != null)
                {
                    TableauActif = listeTableauVM[1];
                }
                else if (cb.SelectedItem as TableauBluetoothRapViewModel != null)
                {
                    // Two tables mean [IR, Bluetooth], so Bluetooth sits at 1; with the shape
                    // table present, it sits at 2.
                    if (ListeTableauVM.Count == 2)
                    {
                        TableauActif = listeTableauVM[1];
                    }
                    else
                    {
                        TableauActif = listeTableauVM[2];
                    }
                }
                
            }

            // The tables past index 0 get AfficheTableau on every call, whether or not the
            // selection changed.
            if (ListeTableauVM.Count > 1)
            {
                ListeTableauVM[1].AfficheTableau();

                if (ListeTableauVM.Count > 2)
                {
                    ListeTableauVM[2].AfficheTableau();
                }
            }    
            
        }

        /// <summary>
        /// Methode qui permet de créer le tableau par défaut d'une Inspection
        /// </summary>
        private void createDefaultTableau()
        {
            // The IR table is always built and made active; the shape table and the Bluetooth
            // table follow only when the image has shapes or its Bluetooth table is visible.
            TableauViewModel tabDefaut = new TableauImageIRViewModel(mainViewModel, imageIRViewModel);
            tabDefaut.AfficheTableau();
            ListeTableauVM.Add(tabDefaut);

            TableauActif = listeTableauVM[0];

            if (imageIRViewModel.ListeFormeViewModel.Count > 0)
            {
                TableauViewModel tabForme = new TableauFormesViewModel(mainViewModel, imageIRViewModel.ListeFormeViewModel);
                tabForme.AfficheTableau();
                ListeTableauVM.Add(tabForme);
            }

            if (imageIRViewModel.TabBluetooth.Visibility == true)
            {
                TableauBluetoothRapViewModel tabBluetooth = new TableauBluetoothRapViewModel(mainViewModel, imageIRViewModel.TabBluetooth);
                tabBluetooth.AfficheTableau();
                ListeTableauVM.Add(tabBluetooth);
            }

           
        }

       
        /// <summary>
        /// Methode qui permet d'initialiser le tableau des graphes de la fenêtre d'inspection
        /// </summary>
        private void completeGraphesList()
        {
            foreach (FormeViewModel forme in imageIRViewModel.ListeFormeViewModel)
            {
                // Only surfaces and polylines are charted, and only those with a non-null
                // MdiChild.
                if (forme is SurfaceViewModel || forme is PolylineViewModel)
                {
                    if (forme.MdiChild != null)
                    {
                        AddGraphe(forme);
                    }
                }
            }
        }

        public void AddGraphe(FormeViewModel formeVM)
        {
            // Both collections change together, so the model follows what is charted.
            Graphes.Add(formeVM);
            InspectionModel.Graphes.Add(formeVM.FormeModel);
        }

        public void RemoveGraphe(FormeViewModel formeVM)
        {
            // Removing a shape that is not in Graphes leaves the collection unchanged, since
            // ObservableCollection.Remove just returns false.
            Graphes.Remove(formeVM);
            InspectionModel.Graphes.Remove(formeVM.FormeModel);
        }


        private bool CanDoOuvrirImageNumerique()
        {
            // One digital image per inspection: opening is enabled only while none is set.
            return ImageNumeriqueViewModel == null;
        }
        private bool CanDoOuvrirImageFusionnee()
        {

            // A fused image needs a digital image on the IR image and no fused image yet.
            return ImageIRViewModel.ImageNumVM != null && ImageFusionneeViewModel == null;
        }

        private void DoOuvrirImageNumerique()
        {
            // Re-checks the enable condition, so a direct call does nothing once an image is set.
            if (ImageNumeriqueViewModel == null)
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.DefaultExt = ".jpg";
                // The filter follows the dialog's "label|patterns" form, with the label taken from
                // the report resources.
                openFileDialog.Filter = mainViewModel.RmRapport.GetString("ImagesFiles") + "|" + ImageModel.extensionConcatenation();
                Nullable<bool> result = openFileDialog.ShowDialog();

                // ShowDialog returns a nullable bool; only true, a confirmed choice, loads the
                // file.
                if (result == true)
                {
                    string file = openFileDialog.FileName;
                    OpenImageNumerique(new Uri(file));
                }
            }
        }
        private void DoOuvrirImageFusionnee()
        {
            if (ImageIRViewModel.ImageNumVM != null && ImageFusionneeViewModel == null)
            {
                // The fused image is opened and the IR image captured first. ChangerImageFusionne
                // then reads whatever ImageFusionneeViewModel the IR image holds, and clears the
                // model's fused image if it is still null.
                mainViewModel.RelViewModel.GestionImageFusionneeViewModel.OpenImageFusionnee(ImageIRViewModel);
                mainViewModel.ScreenshotImagesIR(ImageIRViewModel);
                ChangerImageFusionne(ImageIRViewModel.ImageFusionneeViewModel);
                
            }
        }

        private void OpenImageNumerique(Uri uri)
        {
            // Non-file URIs are ignored without a message.
            if (uri.IsFile)
            {
                if (ImageModel.IsImageFile(uri))
                {
                    // An IR image file is refused as the digital image, with its own message.
                    if (!ImageIR.IsImageIRFile(uri))
                    {
                        // Any exception while loading the file shows the invalid-image message and
                        // keeps the current image.
                        try
                        {
                            ImageModel imageModel = new ImageModel(uri);
                            ImageModelViewModel imageNumVM = new ImageModelViewModel(imageModel, mainViewModel);
                            ChangerImageNumerique(imageNumVM);
                        }
                        catch
                        {
                            System.Windows.MessageBox.Show(MainViewModel.RmRapport.GetString("ImageNonValide"));
                        }
                    }
                    else System.Windows.MessageBox.Show(MainViewModel.RmRapport.GetString("ImpossibleDAjouterUneImageInfrarougeCommeImageNumériqueDUneInspection"));
                }
                else
                {
                    System.Windows.MessageBox.Show(MainViewModel.RmRapport.GetString("ImpossibleDOuvrirLeFichierCeNEstPasUneImage"));
                }
            }
        }

        private void DoSupprimerImageNumerique()
        {
            if (ImageNumeriqueViewModel != null)
            {
                ViderImageNumerique();
            }
        }
        private void DoSupprimerImageFusionnee()
        {
            if (ImageFusionneeViewModel != null)
            {
                ViderImageFusionnee();
            }
        }

        private void ChangerImageNumerique(ImageModelViewModel imageNumVM)
        {
            ImageNumeriqueViewModel = imageNumVM;

            // A null argument clears both the view-model's and the model's digital image.
            if (imageNumVM != null)
            {
                InspectionModel.ImageNumerique = imageNumVM.ImageModel;
            }
            else InspectionModel.ImageNumerique = null;
        }
        private void ViderImageNumerique()
        {
            // Clearing touches both sides, so the saved model drops the image too.
            ImageNumeriqueViewModel = null;
            InspectionModel.ImageNumerique = null;
        }
        private void ViderImageFusionnee()
        {
            ImageFusionneeViewModel = null;
            InspectionModel.ImageFusionne = null;
        }

        private void ChangerImageFusionne(ImageFusionneeViewModel imageFusionneeVM)
        {
            ImageFusionneeViewModel = imageFusionneeVM;

            // Passing null clears the model's fused image as well.
            if (imageFusionneeVM != null)
            {
                InspectionModel.ImageFusionne = imageFusionneeVM.ImageFusionnee;
            }
            else InspectionModel.ImageFusionne = null;
        }

        private void ViderImageFusionne()
        {
            ImageFusionneeViewModel = null;
            InspectionModel.ImageFusionne = null;
        }

    }
}
