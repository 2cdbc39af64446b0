/*
 * Manages the survey area's MDI windows. It opens infrared images, plain images and report files,
 * either from a file dialog or by drag-and-drop, builds an MdiChild for each view model, and keeps
 * MainViewModel's MdiChildren collection, its active child and its container in step. When an
 * infrared image opens, the class also looks for a paired plain image and opens it to the right of
 * the IR window; the paired path comes from the first characters of the IR file name. Closing an
 * IR window also closes its paired image, its fused image, its chart windows and its tool windows.
 * The commands read the active child in their CanExecute checks. A static vertical offset is
 * shared by every instance and cascades new windows down the container.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using WPF.MDI;

using WeldaTix.Model.Images;
using WeldaTix.Model.Rapport;
using WeldaTix.View.ReleveView;
using WeldaTix.View.ReleveView.OutilsView;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System.Windows.Data;
using System.Windows.Media;
using System.ComponentModel;
using WeldaTix.ViewModel.Converter;
using CustomWPFColorPicker;



namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Holds no window state of its own apart from the static fields at the end of the class.
    /// Everything else is reached through MainViewModel: RelViewModel.MdiChildren, MdiChildActive,
    /// the Releve container and ZoneSnapshot.
    /// </summary>
    class GestionImageViewModel : ViewModelBase
    {
        
        /// <summary>
        /// Set once by the constructor. Nearly every method dereferences it, so an instance built
        /// with null fails as soon as the constructor subscribes to Drop.
        /// </summary>
        private MainViewModel mainViewModel;

        /// <summary>
        /// Each command backing field stays null until its property is first read. From then on the
        /// same instance is returned.
        /// </summary>
        private ICommand ouvrir;
        private ICommand screenshot;
        private ICommand copierScreenshot;
        private ICommand zoomPourcentage;
        private ICommand zoomPlusMoins;
        private ICommand exporterTemperaturesCSV;
        private ICommand exporterTemperaturesTXT;
        private ICommand ajustement;
        private ICommand isotherme;

        #region Accesseurs

            /// <summary>
            /// Replacing the reference through this setter does not move the Drop subscription made
            /// in the constructor. That subscription stays on the container of the MainViewModel
            /// passed at construction.
            /// </summary>
            public MainViewModel MainViewModel
            {
                get { return mainViewModel; }
                set { mainViewModel = value; }
            }

            public ICommand Ouvrir
            {
                // The ?? assignment builds the command on first access and caches it, so every
                // binding shares one instance. Ouvrir is always executable.
                get { return ouvrir = ouvrir ?? new RelayCommand(() => DoOuvrir(), () => true); }
            }

            public ICommand Screenshot
            {
                // Screenshot and CopierScreenshot share CanDoScreenshot. Both are enabled whenever
                // any MDI child is active, whatever its kind.
                get { return screenshot = screenshot ?? new RelayCommand(() => DoScreenshot(), () => CanDoScreenshot()); }
            }

            public ICommand CopierScreenshot
            {
                get { return copierScreenshot = copierScreenshot ?? new RelayCommand(() => DoCopierScreenshot(), () => CanDoScreenshot()); }
            }

            public ICommand ZoomPourcentage
            {
                // The parameter is expected to be a string such as "150%", in the same format as
                // the entries that ConfigureMdiChildImageIR puts into ListZoom.
                get { return zoomPourcentage = zoomPourcentage ?? new RelayCommand1Parameter((parameter) => DoZoomPourcentage(parameter), (parameter) => CanDoZoomPourcentage(parameter)); }
            }

            public ICommand ZoomPlusMoins
            {
                // The parameter is "+" or "-". Each use moves the zoom by zoomIncre, that is 25
                // percentage points.
                get { return zoomPlusMoins = zoomPlusMoins ?? new RelayCommand1Parameter((parameter) => DoZoomPlusMoins(parameter), (parameter) => CanDoZoomPlusMoins(parameter)); }
            }

            public ICommand ExporterTemperaturesCSV
            {
                // The flag only chooses which file type the save dialog offers first and its
                // default extension. The written content is the same for CSV and TXT.
                get { return exporterTemperaturesCSV = exporterTemperaturesCSV ?? new RelayCommand(() => DoExporterTemperatures(true), () => CanDoExporterTemperatures()); }
            }

            public ICommand ExporterTemperaturesTXT
            {
                get { return exporterTemperaturesTXT = exporterTemperaturesTXT ?? new RelayCommand(() => DoExporterTemperatures(false), () => CanDoExporterTemperatures()); }
            }

            public ICommand Ajustement
            {
                // Enabled only while the active child is an IR image with no adjustment window
                // open. AjustementClosing clears that window reference, which enables the command
                // again.
                get { return ajustement = ajustement ?? new RelayCommand(() => DoAjustement(), () => CanDoAjustement()); }
            }

            public ICommand Isotherme
            {
                // Enabled only while the active IR image has no isotherme window open.
                // IsothermeClosing clears the reference and re-enables the command.
                get { return isotherme = isotherme ?? new RelayCommand(() => DoIsotherme(), () => CanDoIsotherme()); }
            }

            /// <summary>
            /// Wraps a static field, so setting it through any instance changes where every
            /// instance places its next new window.
            /// </summary>
            public double OffsetHauteur
            {
                get { return offsetHauteur; }
                set { offsetHauteur = value; }
            }

        #endregion


        /// <summary>
        /// The container must already exist when this runs. After this subscription, files dropped
        /// anywhere on the survey container go through DoOuvrirDrop into OpenFile.
        /// </summary>
        public GestionImageViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

            mainViewModel.MainWindow.Releve.Container.Drop += DoOuvrirDrop;
        }


        private void DoOuvrir()
        {
            // The filter is a single entry. It combines the report extension with every image
            // extension given by ImageModel.extensionConcatenation, under a localized label.
            var openFileDialog = new OpenFileDialog { DefaultExt = ".bmp", Filter = this.MainViewModel.RmReleve.GetString("ImagesEtFichiersRap") + "|*" + RapportModel.ExtensionRap + ";" + ImageModel.extensionConcatenation() };
            Nullable<bool> result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only true, meaning a file was chosen, opens
            // anything; cancelling does nothing.
            if (result == true)
            {
                // The dialog returns an absolute path, so this Uri is a file Uri and passes the
                // IsFile test in OpenFile.
                Uri uri = new Uri(openFileDialog.FileName);              
                OpenFile(uri);
            }
        }

        /// <summary>
        /// Ouvre une image ou un rapport.
        /// </summary>
        public void OpenFile(Uri uri, bool navigation = true, ImageIRViewModel imageIRVM = null)
        {
            // IR detection is tested inside the image branch, so IR files never fall through to
            // the plain-image path. Report files come next, and anything else shows
            // FichierChoisiNonValide. The navigation switch and the explorer folder update run
            // after every outcome of this dispatch, including the invalid-file message. imageIRVM
            // is non-null only when OpenImageIR opens a paired plain image.
            if (uri.IsFile)
            {
                if (ImageModel.IsImageFile(uri))
                {
                    if (ImageIR.IsImageIRFile(uri))
                    {
                        OpenImageIR(uri, navigation);
                    }
                    else
                    {
                        OpenImageNumerique(uri, imageIRVM);                        
                    }
                    // The container is re-measured so its scrollable extent includes the window
                    // just added.
                    mainViewModel.MainWindow.Releve.Container.InvalidateSize();
                }
                else if (RapportModel.IsRapFile(uri))
                {
                    mainViewModel.RapViewModel.OpenSaveRapViewModel.OpenRapport(uri);
                }
                else
                {
                    MessageBox.Show(this.MainViewModel.RmReleve.GetString("FichierChoisiNonValide"));
                }
                // With the default navigation = true, the application switches to survey mode even
                // after a report was opened or a file was rejected.
                if (navigation)
                {
                    mainViewModel.DoOuvrirModeReleveCommand();
                }
                // Both the survey and the report explorers are pointed at the folder of the opened
                // file, so the next browse starts there.
                this.MainViewModel.RelViewModel.ExplorerViewModel.UrlParcourir = Path.GetDirectoryName(uri.LocalPath);
                this.MainViewModel.RapViewModel.ExplorerViewModel.UrlParcourir = Path.GetDirectoryName(uri.LocalPath);
            }
            else
            {
                // Non-file Uris are rejected with the same message as unsupported file types.
                MessageBox.Show(this.MainViewModel.RmReleve.GetString("FichierChoisiNonValide"));
            }
        }

        /// <summary>
        /// Reuses an already open window for the same Uri and only relinks it to the IR image.
        /// Otherwise it creates the model, the view model and the window. Any exception while
        /// creating or placing the window shows ImageNonValide and leaves the IR link as it was.
        /// </summary>
        private void OpenImageNumerique(Uri uri, ImageIRViewModel imageIRVM)
        {
            try
            {
                // IsImageOpen also focuses the window it finds. For a reused paired image, that
                // focus lands on the plain image rather than on the IR one.
                ImageModelViewModel imageVM = IsImageOpen(uri, mainViewModel.RelViewModel.MdiChildren);
                if (imageVM == null)
                {
                    ImageModel imageNum = new ImageModel(uri);                    
                    ImageModelViewModel imageModelVM = new ImageModelViewModel(imageNum, mainViewModel);
                    // The link is set on both the IR view model and the IR model before the window
                    // exists, so closing the IR window can later find and close this image.
                    if (imageIRVM != null)
                    {
                        imageIRVM.ImageNumVM = imageModelVM;
                        imageIRVM.ImageIR.ImageNum = imageModelVM.ImageModel;
                    }
                    OpenMdiChild(imageModelVM);
                    // Without a paired IR window, the image opens at the left edge, at the current
                    // shared vertical offset.
                    Point position = new Point(0, offsetHauteur);
                    if (imageIRVM != null)
                    {
                        // Paired images sit immediately to the right of the IR window at the same
                        // height. For example, an IR window at X=0 that is 300 wide puts this one
                        // at X=300.
                        position.X = imageIRVM.MdiChild.Width + imageIRVM.MdiChild.Position.X;
                        position.Y = imageIRVM.MdiChild.Position.Y;
                        // After the paired window loads, focus returns to the IR window, whose
                        // GotFocus handler makes it the active child again.
                        imageModelVM.MdiChild.Loaded += (object sender, RoutedEventArgs e) => { imageIRVM.MdiChild.Focus(); };
                    }
                    else
                    {
                        // Only standalone images advance the offset: successive windows open at Y
                        // = 0, 25, 50, and so on. A paired image leaves the offset to OpenImageIR,
                        // which advances it once for the pair.
                        offsetHauteur += zoomIncre;
                    }
                    // The position can only be set after OpenMdiChild, because that call is what
                    // creates and assigns MdiChild.
                    imageModelVM.MdiChild.Position = position;                    
                }
                else
                {
                    if (imageIRVM != null)
                    {
                        imageIRVM.ImageNumVM = imageVM;
                        imageIRVM.ImageIR.ImageNum = imageVM.ImageModel;
                    }
                }
            }
            catch
            {
                MessageBox.Show(this.MainViewModel.RmReleve.GetString("ImageNonValide"));
            }
        }

        /// <summary>
        /// For a new IR file, this builds the model with the current palette, opens its window,
        /// registers it in the resources tab, then tries to open the paired plain image. For an IR
        /// file that is already open, it only makes sure the paired image is open and brings the IR
        /// window to the front. A failure while building the IR window shows a message and returns
        /// before the offset moves.
        /// </summary>
        private void OpenImageIR(Uri uri, bool navigation)
        {
            ImageModelViewModel imageVM = IsImageOpen(uri, mainViewModel.RelViewModel.MdiChildren);
            if (imageVM == null)
            {
                ImageIRViewModel imageIRVM = null;
                try
                {                    
                    // The image takes MainViewModel's current palette, so a new IR image starts
                    // with whatever palette is selected application-wide.
                    ImageIR imageIR = new ImageIR(uri, this.mainViewModel.Palette);
                    imageIRVM = new ImageIRViewModel(imageIR, mainViewModel);
                    OpenMdiChild(imageIRVM);
                    mainViewModel.RapViewModel.RessourceTabViewModel.GenererExplorerImageIR(imageIRVM, false);
                }
                catch
                {
                    MessageBox.Show(this.MainViewModel.RmReleve.GetString("ImageNonValide"));
                    return;
                }
                // imageIRVM cannot be null here, because any failure above returned. Its MdiChild
                // was created by OpenMdiChild.
                imageIRVM.MdiChild.Position = new Point(0, offsetHauteur);
                try
                {
                    // GetLocalPathImageNum throws when the file name is shorter than
                    // tailleNomImageNum characters. That exception, and any failure while opening
                    // the pair, is swallowed, so the IR window stays open without a photo.
                    string localPathNum = GetLocalPathImageNum(uri, ImageModel.ExtensionImageNum);
                    if (File.Exists(localPathNum))
                    {
                        // This re-enters OpenFile with the new IR view model. When the derived
                        // file opens as a plain image, OpenImageNumerique links it and places it
                        // beside this window. The navigation and explorer updates also run again
                        // for that file.
                        OpenFile(new Uri(localPathNum), navigation, imageIRVM);
                    }
                }
                catch
                {

                }
                // The offset advances by 25 once per new IR window, after its paired image has
                // been positioned relative to it.
                offsetHauteur += zoomIncre;
                        
            }
            else
            {
                // Auto ouverture de l'img num en lien
                ImageModelViewModel imageNum;
                string localPathNum;
                try
                {
                    localPathNum = GetLocalPathImageNum(uri, ImageModel.ExtensionImageNum);
                }
                catch
                {
                    // Comme dans la branche du dessus : un nom trop court n'a pas de photo associée.
                    return;
                }
                // Reaching this point means IsImageOpen has already focused the existing IR
                // window.
                Uri uriImageNum = new Uri(localPathNum);
                
                // This lookup also focuses the plain image if it is open, which is why the IR
                // window is refocused in the branch below.
                imageNum = IsImageOpen(uriImageNum, mainViewModel.RelViewModel.MdiChildren);                
                if (imageNum == null)
                {
                    // l'image IR est déjà ouverte, il existe une image Num associée mais l'image Num n'est pas ouverte
                    try
                    {
                        // The paired file is opened only if it exists on disk, and exceptions from
                        // reopening it are ignored. The found view model is passed on so the plain
                        // image is linked back to the already open IR image.
                        if (File.Exists(localPathNum))
                        {
                            OpenFile(uriImageNum, navigation, imageVM as ImageIRViewModel);
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // The IR window is refocused because the IsImageOpen call on the plain image
                    // has just moved focus there.
                    try
                    {
                        // l'image IR et l'image Num sont déjà ouvertes, focus sur l'image IR
                        imageVM.MdiChild.Focus();
                    }
                    catch (Exception e) { }
                }
            }
        }


        /// <summary>
        /// Fonction utilitaire permettant de renvoyer le chemin de l'image numérique correspondant à une image .IR.bmp.
        /// </summary>
        public static string GetLocalPathImageNum(Uri uri, string extension)
        {
            // Resolving "." against the file Uri gives its directory with a trailing separator.
            // The code keeps that directory prefix plus the first tailleNomImageNum (15)
            // characters of the file name, then appends the extension. For example,
            // C:\r\ABCDEFGHIJKLMNOxyz.bmp keeps "C:\r\" (5) plus 15 characters, giving
            // C:\r\ABCDEFGHIJKLMNO followed by the extension. A shorter path makes Substring throw
            // ArgumentOutOfRangeException.
            return uri.LocalPath.Substring(0, (new Uri(uri, @".").LocalPath).Length + tailleNomImageNum) + extension;
        }

        /// <summary>
        /// Créer une mdiChild à partir d'un viewModel
        /// </summary>
        public void OpenMdiChild(MdiChildViewModel mdiChildViewModel)
        {
            // Exactly one configuration branch runs. It fills the content and the four sizes
            // through ref/out parameters, and the casts are tested in a fixed order. IR images are
            // tested first, because an ImageIRViewModel is also an ImageModelViewModel and would
            // otherwise get the plain-image layout. Every type not matched earlier reaches the
            // final branch.
            UIElement contenuMdiChild = null;
            double heightMdiChild, widthMdiChild, minheightMdiChild, minwidthMdiChild;
            ImageIRViewModel imageIRVM = mdiChildViewModel as ImageIRViewModel;
            ImageFusionneeViewModel imageFusionneeVM = mdiChildViewModel as ImageFusionneeViewModel;
            ImageModelViewModel imageModelVM = mdiChildViewModel as ImageModelViewModel;
            FormeViewModel formeViewModel = mdiChildViewModel as FormeViewModel;
            PolylineViewModel polyline = mdiChildViewModel as PolylineViewModel;
            SurfaceViewModel surface = mdiChildViewModel as SurfaceViewModel;

            if (imageIRVM != null)
            {
                ConfigureMdiChildImageIR(ref contenuMdiChild, imageIRVM, out heightMdiChild, out widthMdiChild,
                                         out minheightMdiChild, out minwidthMdiChild);
            }
            else if (imageFusionneeVM != null)
            {
                ImageFusionneeViewModel.ConfigureMdiChildImageFusionnee(ref contenuMdiChild, imageFusionneeVM, out heightMdiChild, out widthMdiChild,
                                         out minheightMdiChild, out minwidthMdiChild);
            }
            else if (polyline != null)
            {
                PolylineViewModel.ConfigureMdiChildPolyline(ref contenuMdiChild, out heightMdiChild, out widthMdiChild,
                                         out minheightMdiChild, out minwidthMdiChild);
            }
            else if (surface != null)
            {
                SurfaceViewModel.ConfigureMdiChildSurface(ref contenuMdiChild, out  heightMdiChild, out widthMdiChild,
                                         out minheightMdiChild, out minwidthMdiChild);
            }
            else
            {
                ImageModelViewModel.ConfigureMdiChildImageModel(ref contenuMdiChild, imageModelVM, out  heightMdiChild, out widthMdiChild,
                                         out minheightMdiChild, out minwidthMdiChild);
            }


            // Any maximized or minimized active child is returned to Normal before the new window
            // is added beside it.
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                mainViewModel.RelViewModel.MdiChildActive.MdiChild.WindowState = WindowState.Normal;
            }
            // The caption height is added so the content area keeps the height computed by the
            // configuration method, with the title bar sitting on top of it.
            MdiChild mdiChild = new MdiChild
            {
                Content = contenuMdiChild,
                Height = heightMdiChild + SystemParameters.CaptionHeight,
                Width = widthMdiChild,
                MinHeight = minheightMdiChild,
                MinWidth = minwidthMdiChild,
                DataContext = mdiChildViewModel,
                MinimizeBox = true
            };
            // Closing goes through DoFermer to RelViewModel.DoFermerActive. GotFocus goes through
            // DoFocusFenetre, which keeps MdiChildActive matching the focused window.
            mdiChild.Closing += DoFermer;
            mdiChild.GotFocus += DoFocusFenetre;

            // The view model must hold its window before it joins MdiChildren, because
            // FermerFenetre and DoFocusFenetre look view models up by their MdiChild. Adding the
            // window to the container is what makes it visible.
            mdiChildViewModel.MdiChild = mdiChild;
            mainViewModel.RelViewModel.MdiChildren.Add(mdiChildViewModel);
            mainViewModel.MainWindow.Releve.Container.Children.Add(mdiChild);

            // Image windows take their title from NomImage. IR windows additionally trigger
            // ScreenshotImagesIR once the window is loaded and once on its first layout pass.
            if (imageModelVM != null)
            {
                if (imageIRVM != null)
                {
                    // The Loaded handler stays attached and runs on every Loaded event. The
                    // LayoutUpdated handler detaches itself after its first run; it is declared
                    // null first so the lambda can refer to itself.
                    RoutedEventHandler routedEvent = (s, args) =>
                    {
                        mainViewModel.ScreenshotImagesIR(imageIRVM);
                    };
                    imageIRVM.MdiChild.Loaded += routedEvent;
                    EventHandler handler = null;
                    handler = (s, args) =>
                    {
                        mainViewModel.ScreenshotImagesIR(imageIRVM);
                        imageIRVM.MdiChild.LayoutUpdated -= handler;
                    };
                    imageIRVM.MdiChild.LayoutUpdated += handler;
                }
                Binding titreBinding = new Binding("NomImage") { Source = imageModelVM };
                mdiChild.SetBinding(MdiChild.TitleProperty, titreBinding);
            }
            // Chart windows are titled from the shape's Nom and the image's NomImage, formatted
            // with the localized graph or histogram format. They get the shape's own close handler
            // and are placed at (50, offset + 50) without advancing the offset.
            if (formeViewModel != null)
            {
                MultiBinding multiBindTitre = new MultiBinding();
                multiBindTitre.Bindings.Add(new Binding { Source = formeViewModel, Path = new PropertyPath("Nom"), Mode = BindingMode.OneWay });
                multiBindTitre.Bindings.Add(new Binding { Source = formeViewModel.ImageIR, Path = new PropertyPath("NomImage"), Mode = BindingMode.OneWay });
                if (polyline != null)
                {
                    multiBindTitre.StringFormat = this.MainViewModel.RmReleve.GetString("StringFormatGrapheDistribution");
                }
                if (surface != null)
                {
                    multiBindTitre.StringFormat = this.MainViewModel.RmReleve.GetString("StringFormatHistogramme");
                }
                mdiChild.SetBinding(MdiChild.TitleProperty, multiBindTitre);
                mdiChild.Closing += formeViewModel.DoFermerGraphique;
                mdiChild.Position = new Point(50, (offsetHauteur + 50));
            }
            // A fused image is titled from its IR image's name and placed 150 to the right of the
            // IR window at the same height. The IR window must therefore already exist.
            if (imageFusionneeVM != null)
            {                
                Binding titreBinding = new Binding("ImageIRVM.NomImage") { Source = imageFusionneeVM };
                titreBinding.StringFormat = this.MainViewModel.RmReleve.GetString("StringFormatTitreImageFusionnee");
                mdiChild.SetBinding(MdiChild.TitleProperty, titreBinding);                
                mdiChild.Position = new Point(imageFusionneeVM.ImageIRVM.MdiChild.Position.X + 150, imageFusionneeVM.ImageIRVM.MdiChild.Position.Y);
            }
            // The container is re-measured so its scroll area covers the new window, whatever its
            // kind.
            mainViewModel.MainWindow.Releve.Container.InvalidateSize();
        }

        /// <summary>
        /// Builds the survey view, hooks mouse coordinate tracking and the palette selector to this
        /// image, and hands the view's canvas to the shape canvas view model. It then computes the
        /// window size and fills ListZoom with the zoom choices.
        /// </summary>
        private void ConfigureMdiChildImageIR(ref UIElement contenuMdiChild, ImageIRViewModel imageIRVM, out double heightMdiChild, out double widthMdiChild, out double minheightMdiChild, out double minwidthMdiChild)
        {

            FenetreReleveView fenetre = new FenetreReleveView();
            fenetre.GridImageFormes.PreviewMouseMove += imageIRVM.CalculCoordonnees;
            fenetre.GridImageFormes.MouseLeave += imageIRVM.LeaveCalculCoordonnees;
            fenetre.SelectionPalette.SelectionChanged += DoChangerPalette;
            imageIRVM.FormeCanvasViewModel.FormeCanvas = fenetre.MyFormeCanvasView;
            fenetre.SelectionPalette.SelectedIndex = (int)imageIRVM.NumeroPalette;
            
            // The window is 240 wide for the image plus the palette column. The height keeps the
            // preview's aspect ratio: a 320×240 preview gives 240 / 320 × 240 = 180. The minimum
            // width likewise reserves the palette column.
            double widthImg = 240;
            contenuMdiChild = fenetre;
            minheightMdiChild = 80;
            minwidthMdiChild = 80 + fenetre.gridPalette.Width.Value;
            widthMdiChild = widthImg + fenetre.gridPalette.Width.Value;
            heightMdiChild = ((widthImg / imageIRVM.ApercuImage.PixelWidth) * imageIRVM.ApercuImage.PixelHeight);

            // A cross cursor is shown on the canvas only while RelViewModel allows the pointer
            // tool.
            if (mainViewModel.RelViewModel.AutorisePointeur)
            {
                imageIRVM.FormeCanvasViewModel.FormeCanvas.Cursor = Cursors.Cross;
            }
            
            // The Max and Min markers are added before the existing shapes, so shapes with the
            // same ZIndex draw over them.
            imageIRVM.FormeCanvasViewModel.FormeCanvas.Children.Add(imageIRVM.FormeCanvasViewModel.Max);
            imageIRVM.FormeCanvasViewModel.FormeCanvas.Children.Add(imageIRVM.FormeCanvasViewModel.Min);

            // Shapes that the view model already holds are put back on the newly created canvas.
            foreach (FormeViewModel formeVM in imageIRVM.ListeFormeViewModel)
            {                
                imageIRVM.FormeCanvasViewModel.AjouterFormeExistanteAuCanvas(formeVM);
            }
            // The zoom is bounded to 50–300 %.
            imageIRVM.ZoomCoefMax = 300;
            imageIRVM.ZoomCoefMin = 50;
            imageIRVM.SetHeightWidth100Percent(heightMdiChild, widthMdiChild);
            double pas = zoomIncre;
            
            {
                    // With a step of 25, (300 − 50) / 25 = 10 steps, and the inclusive loop yields
                    // 11 entries: "50%", "75%", …, "300%". These are the strings DoZoomPourcentage
                    // parses.
                    int nombrePas = (int)((imageIRVM.ZoomCoefMax - imageIRVM.ZoomCoefMin) / pas);
                    {
                        for (int a = 0; a < nombrePas + 1; ++a)
                        {
                            int value = (int)(imageIRVM.ZoomCoefMin + a*pas);
                            ZoomString zoomstring = new ZoomString();
                            zoomstring.zoomString = (value).ToString() + "%";
                            imageIRVM.ListZoom.Add(zoomstring);
                        }
                        imageIRVM.SetHeightWidth100Percent(heightMdiChild, widthMdiChild);
                    }                    
            }
        }

        /// <summary>
        /// Ferme la fenetre active
        /// </summary>
        public void DoFermer(object sender, RoutedEventArgs e)
        {
            // The closing window is focused first so that DoFocusFenetre makes it the active
            // child, because DoFermerActive acts on the active child. ClosingEventArgs are passed
            // through when the event carries them.
            MdiChild mdiChild = sender as MdiChild;

            if (mdiChild != null)
            {
                mdiChild.Focus();

                ClosingEventArgs args = e as ClosingEventArgs;
                if (args != null)
                {
                    mainViewModel.RelViewModel.DoFermerActive(args);
                }
                else
                {
                    mainViewModel.RelViewModel.DoFermerActive();
                }
            }
        }

        /// <summary>
        /// Ferme la fenetre indiqué et son MdiChildViewModel associé
        /// </summary>
        public void FermerFenetre(MdiChild fenetre)
        {
            // Searches MdiChildren for the view model whose MdiChild is this window. If none
            // matches, the variable stays null, the IR cleanup is skipped, and Remove(null) simply
            // finds nothing.
            MdiChildViewModel viewModelAFermer = null;
            foreach (MdiChildViewModel mdiChild in mainViewModel.RelViewModel.MdiChildren)
            {
                if (mdiChild.MdiChild.Equals(fenetre))
                {
                    viewModelAFermer = mdiChild;
                    break;
                }
            }
            ImageIRViewModel imageIRVMClose = viewModelAFermer as ImageIRViewModel;
            if (imageIRVMClose != null)
            {
                // The paired plain image is removed from MdiChildren before its window is closed.
                // The link is then cleared on both the IR view model and the IR model.
                if (imageIRVMClose.ImageNumVM != null)
                {
                    mainViewModel.RelViewModel.MdiChildren.Remove(imageIRVMClose.ImageNumVM);
                    if (imageIRVMClose.ImageNumVM.MdiChild != null)
                    {
                        imageIRVMClose.ImageNumVM.MdiChild.Close();
                        imageIRVMClose.ImageNumVM.MdiChild = null;
                    }
                    imageIRVMClose.ImageIR.ImageNum = null;
                    imageIRVMClose.ImageNumVM = null;
                }
                // The fused image window is closed and its view model dropped from MdiChildren in
                // the same way, then the IR view model forgets it.
                if (imageIRVMClose.ImageFusionneeViewModel != null)
                {
                    if (imageIRVMClose.ImageFusionneeViewModel.MdiChild != null)
                    {
                        imageIRVMClose.ImageFusionneeViewModel.MdiChild.Close();
                        imageIRVMClose.ImageFusionneeViewModel.MdiChild = null;
                    }
                    mainViewModel.RelViewModel.MdiChildren.Remove(imageIRVMClose.ImageFusionneeViewModel);
                    imageIRVMClose.ImageFusionneeViewModel = null;
                }
                // The image is also removed from the resources tab, and its adjustment, isotherme
                // and chart windows are closed.
                mainViewModel.RapViewModel.RessourceTabViewModel.DoSupprimerImageOuverte(imageIRVMClose);
                FermerFenetresAjustementIsotherme(imageIRVMClose);
                FermerFenetresFormes(imageIRVMClose);
            }            
            // The view model itself is removed last and the active child is cleared. The next
            // window to receive focus becomes active through DoFocusFenetre.
            mainViewModel.RelViewModel.MdiChildren.Remove(viewModelAFermer);
            mainViewModel.RelViewModel.MdiChildActive = null;            
        }

        /// <summary>
        /// Gestion du focus sur une mdiChild
        /// </summary>
        public void DoFocusFenetre(object sender, RoutedEventArgs e)
        {
            // Finds the view model of the focused window. The active child is updated only when it
            // actually changes, so refocusing the same window does nothing. If no view model
            // matches, the active child becomes null.
            MdiChild focusedWindow = sender as MdiChild;
            MdiChildViewModel focusedWindowVM = null;
            if (focusedWindow != null)
            {
                foreach (MdiChildViewModel mdichild in mainViewModel.RelViewModel.MdiChildren)
                {
                    if (mdichild.MdiChild.Equals(sender))
                    {
                        focusedWindowVM = mdichild;
                        break;
                    }
                }
                if (mainViewModel.RelViewModel.MdiChildActive != focusedWindowVM)
                {                    
                    mainViewModel.RelViewModel.MdiChildActive = focusedWindowVM;
                    ImageModelViewModel img = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;                    
                    if (img != null)
                    {
                        // For image windows, ZoomCoef is assigned its own value so its setter runs
                        // again with the newly active window. The physical-quantities target then
                        // switches to the active image.
                        img.ZoomCoef = img.ZoomCoef;
                    }
                    mainViewModel.RelViewModel.DoChangerCibleGrandeursPhysiques("ImageActive");
                }
            }
        }

        /// <summary>
        /// La fenêtre active est capturé, un png est crée
        /// </summary>
        private void DoScreenshot()
        {
            // Writes a PNG chosen through a save dialog. The dialog's path becomes a Uri, and
            // SnapShotMdiChild's Uri argument selects file output instead of the clipboard.
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                var saveFileDialog = new SaveFileDialog { DefaultExt = ".png", Filter = this.MainViewModel.RmReleve.GetString("ImagePNG") + " (.png)|*.png" };
                Nullable<bool> result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    string filename = saveFileDialog.FileName;                   
                    SnapShotMdiChild(mainViewModel.RelViewModel.MdiChildActive, new Uri(filename));
                }
            }
        }


        /// <summary>
        /// A null uri means the capture goes to the clipboard. The casts are tested in order, so an
        /// IR image never takes the plain-image branch even though it is also an
        /// ImageModelViewModel.
        /// </summary>
        private void SnapShotMdiChild(MdiChildViewModel mdiChildViewModel, Uri uri = null)
        {
            ImageFusionneeViewModel imageFusionneeVM = mdiChildViewModel as ImageFusionneeViewModel;
            FormeViewModel formeVM = mdiChildViewModel as FormeViewModel;
            ImageIRViewModel imageIRVM = mdiChildViewModel as ImageIRViewModel;
            ImageModelViewModel imageModelVM = mdiChildViewModel as ImageModelViewModel;
            if (imageIRVM != null)
            {
                // Shape selection is cleared first so selection marks do not appear in the
                // capture.
                imageIRVM.FormeCanvasViewModel.UnSelectAll();
                // La fenêtre elle-même est capturée, telle qu'affichée : ses formes et ses marqueurs
                // min/max ne sont que sur son canevas.
                FenetreReleveView fenetre = (FenetreReleveView)imageIRVM.MdiChild.Content;
                if (uri != null)
                {
                    WeldaTix.Model.Images.Screenshot.SnapShotPNG(fenetre, uri, 1, 1);
                }
                else
                {
                    WeldaTix.Model.Images.Screenshot.SnapShotClipBoard(fenetre, 1, 1);
                }
            }
            else if (imageModelVM != null)
            {
                // ZoneSnapshot is sized to the image's pixel dimensions, so a plain image is
                // captured at its native resolution, independent of its window size.
                this.MainViewModel.MainWindow.ZoneSnapshot.Height = imageModelVM.ApercuImage.PixelHeight;
                this.MainViewModel.MainWindow.ZoneSnapshot.Width = imageModelVM.ApercuImage.PixelWidth;
                this.MainViewModel.MainWindow.ZoneSnapshot.Content = new System.Windows.Controls.Image { Source = imageModelVM.ApercuImage };
            }
            else if (imageFusionneeVM != null)
            {
                // The ratio is the temperature array's first dimension over its second. A 240×320
                // array gives 0.75, so the fused view is rebuilt 400 wide plus the palette width
                // and 300 high.
                double ratioAffiche = (double)imageFusionneeVM.ImageIRVM.TemperaturesActuelles.GetLength(0) / imageFusionneeVM.ImageIRVM.TemperaturesActuelles.GetLength(1);
                this.MainViewModel.MainWindow.ZoneSnapshot.Height = 400 * ratioAffiche;
                this.MainViewModel.MainWindow.ZoneSnapshot.Width = 400 + RecupererTaillePalette(imageFusionneeVM.ImageIRVM);
                this.MainViewModel.MainWindow.ZoneSnapshot.Content = new FenetreImageFusionneeView { DataContext = imageFusionneeVM };
            }
            else if (formeVM != null)
            {
                if (uri != null)
                {
                    // Chart windows are captured at once from their own view, like IR windows; the
                    // other kinds are first rebuilt in ZoneSnapshot off screen.
                    WeldaTix.Model.Images.Screenshot.SnapShotPNG(((GraphiqueFenetreReleveView)formeVM.MdiChild.Content).ZoneSnapShot, uri, 1, 1);
                }
                else
                {
                    WeldaTix.Model.Images.Screenshot.SnapShotClipBoard(((GraphiqueFenetreReleveView)formeVM.MdiChild.Content).ZoneSnapShot, 1, 1);
                }
            }

            // Only the plain and fused branches leave content in ZoneSnapshot. Their capture waits
            // for Loaded, because the new content must be laid out before it can be rendered.
            // ZoneSnapshot is emptied after the capture so the next one starts from no content.
            if (this.MainViewModel.MainWindow.ZoneSnapshot.Content != null)
            {
                ((System.Windows.FrameworkElement)this.MainViewModel.MainWindow.ZoneSnapshot.Content).Loaded += (s, e) =>
                {
                    if (uri != null)
                    {
                        WeldaTix.Model.Images.Screenshot.SnapShotPNG(this.MainViewModel.MainWindow.ZoneSnapshot, uri, 1, 1);
                    }
                    else
                    {
                        WeldaTix.Model.Images.Screenshot.SnapShotClipBoard(this.MainViewModel.MainWindow.ZoneSnapshot, 1, 1);
                    }
                    this.MainViewModel.MainWindow.ZoneSnapshot.Content = null;
                };
            }
        }

        /// <summary>
        /// Same capture as Screenshot, but with a null Uri, so the result goes to the clipboard.
        /// </summary>
        private void DoCopierScreenshot()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                SnapShotMdiChild(mainViewModel.RelViewModel.MdiChildActive, null);
            }
        }

        /// <summary>
        /// True for any active child. The branches in SnapShotMdiChild decide what is captured for
        /// each kind.
        /// </summary>
        private bool CanDoScreenshot()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gestion du drag and drop
        /// </summary>
        private void DoOuvrirDrop(object sender, DragEventArgs e)
        {
            // Only DataObject drops carrying a file list are handled. Each dropped path is opened
            // in turn through OpenFile with its defaults, so each file also triggers the
            // survey-mode switch.
            if (e.Data is DataObject)
            {
                DataObject dataObject = e.Data as DataObject;
                if (dataObject != null && dataObject.ContainsFileDropList())
                {
                    StringCollection strColl = dataObject.GetFileDropList();
                    foreach (string url in strColl)
                    {
                        OpenFile(new Uri(url));
                    }
                }
            }            
        }

        #region Interface de zoom

        /// <summary>
        /// Renvoi si un zoom de valeur parameter est possible ou non
        /// </summary>
        private bool CanDoZoomPourcentage(object parameter)
        {
            // Enabled only for a string parameter while the active child is an image. The
            // parameter must contain '%': the text before it is parsed with Double.Parse under the
            // current culture, so "150%" becomes 150, which is then checked by CanDoZoom.
            string str = parameter as string;
            if (str != null)
            {
                if (mainViewModel.RelViewModel.MdiChildActive != null)
                {
                    ImageModelViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;
                    if (imageModel == null)
                    {
                        return false;
                    }
                    double coefZoom = Double.Parse(str.Substring(0, str.IndexOf('%')));
                    return imageModel.CanDoZoom(coefZoom);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applique à la fenêtre active un zoom de valeur parameter
        /// </summary>
        private void DoZoomPourcentage(object parameter)
        {
            // After setting the zoom, the window returns to Normal state and the container is
            // re-measured so its scroll area follows the new window size.
            string str = parameter as string;
            if (str != null)
            {
                if (mainViewModel.RelViewModel.MdiChildActive != null)
                {
                    ImageModelViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;
                    if (imageModel != null)
                    {
                        double coefZoom = Double.Parse(str.Substring(0, str.IndexOf('%')));
                        imageModel.ZoomCoef = coefZoom;
                        imageModel.MdiChild.WindowState = WindowState.Normal;
                        mainViewModel.MainWindow.Releve.Container.InvalidateSize();
                    }
                }
            }
        }

        /// <summary>
        /// Renvoi si un zoom+/- de valeur parameter est possible ou non
        /// </summary>
        private bool CanDoZoomPlusMoins(object parameter)
        {
            // Tests one step ahead: at ZoomCoef 275, "+" asks CanDoZoom(300) and "-" asks
            // CanDoZoom(250). Any other parameter leaves the result false.
            bool valeur = false;

            string str = parameter as string;
            if (str != null)
            {
                if (mainViewModel.RelViewModel.MdiChildActive != null)
                {
                    ImageModelViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;
                    if (imageModel == null)
                    {
                        return false;
                    }
                    switch (str)
                    {
                        case "+":
                            valeur = imageModel.CanDoZoom(imageModel.ZoomCoef + zoomIncre);
                            break;
                        case "-":
                            valeur = imageModel.CanDoZoom(imageModel.ZoomCoef - zoomIncre);
                            break;
                    }
                }
            }
            return valeur;
        }

        /// <summary>
        /// Zoom de plus zoomIncre % en plus/moins.
        /// </summary>
        private void DoZoomPlusMoins(object parameter)
        {
            // This method does not call CanDoZoom itself; the bound check is done in
            // CanDoZoomPlusMoins. The window is returned to Normal and the container re-measured,
            // as for a percentage zoom.
            string str = parameter as string;
            if (str != null)
            {
                if (mainViewModel.RelViewModel.MdiChildActive != null)
                {
                    ImageModelViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;
                    if (imageModel != null)
                    {
                        switch (str)
                        {
                            case "+":
                                imageModel.ZoomCoef += zoomIncre;
                                break;
                            case "-":
                                imageModel.ZoomCoef -= zoomIncre;
                                break;
                        }
                        imageModel.MdiChild.WindowState = WindowState.Normal;
                        mainViewModel.MainWindow.Releve.Container.InvalidateSize();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The combo box's selected index is cast directly to e_Palette, so the order of the
        /// palette list must match the enum's order. RecalculerBitmap then redraws the image with
        /// the new palette. The handler only acts when the combo's DataContext is an IR view model
        /// shown in a survey view.
        /// </summary>
        public void DoChangerPalette(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                ImageIRViewModel imageIR = comboBox.DataContext as ImageIRViewModel;
                if (imageIR != null)
                {
                    FenetreReleveView fenetreReleve = imageIR.MdiChild.Content as FenetreReleveView;
                    if (fenetreReleve != null)
                    {
                        imageIR.NumeroPalette = (e_Palette)comboBox.SelectedIndex;
                        imageIR.RecalculerBitmap();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first image view model whose Uri equals the given one, or null. A match is
        /// also focused, and any exception from that focus is ignored.
        /// </summary>
        private ImageModelViewModel IsImageOpen(Uri uri, ObservableCollection<MdiChildViewModel> mdiChildren)
        {
            foreach (MdiChildViewModel mdiChildVM in mdiChildren)
            {
                ImageModelViewModel imgVM = mdiChildVM as ImageModelViewModel;

                if (imgVM != null)
                {
                    if (imgVM.Uri.Equals(uri))
                    {
                        try
                        {
                            mdiChildVM.MdiChild.Focus();
                        }
                        catch (Exception e)
                        {

                        }
                        return imgVM;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the rendered width of an IR window's palette zone. It returns 0 for non-IR
        /// images, for content that is not a survey view, or on any exception. ActualWidth is
        /// itself 0 until the view has been laid out.
        /// </summary>
        private double RecupererTaillePalette(ImageModelViewModel image)
        {
            if (image.IsImageIR)
            {
                ImageIRViewModel imageIR = image as ImageIRViewModel;
                try
                {
                    FenetreReleveView fenetreReleve = imageIR.MdiChild.Content as FenetreReleveView;
                    if (fenetreReleve != null)
                    {
                        return fenetreReleve.ZonePalette.ActualWidth;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            
        }

        /// <summary>
        /// Applies only when the active child is an IR image; other kinds do nothing.
        /// </summary>
        private void DoExporterTemperatures(bool csv)
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageIRViewModel imageIRViewModel = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIRViewModel != null)
                {
                    var saveFileDialog = new SaveFileDialog();
                    if (csv)
                    {
                        saveFileDialog.DefaultExt = ".csv";
                        saveFileDialog.Filter = this.MainViewModel.RmReleve.GetString("FichierCSV") + " (*.csv)|*.csv|" + this.MainViewModel.RmReleve.GetString("FichierTXT") + " (*.txt)|*.txt";

                    }
                    else
                    {
                        saveFileDialog.DefaultExt = ".txt";
                        saveFileDialog.Filter = this.MainViewModel.RmReleve.GetString("FichierTXT") + " (*.txt)|*.txt|" + this.MainViewModel.RmReleve.GetString("FichierCSV") + " (*.csv)|*.csv";
                    }
                    Nullable<bool> result = saveFileDialog.ShowDialog();
                    if (result == true)
                    {
                        try
                        {
                            string fileName = saveFileDialog.FileName;
                            // StreamWriter(path) replaces any existing file at that path.
                            using (StreamWriter outputFile = new StreamWriter(fileName))
                            {
                                // Each index of the first dimension becomes one line. Every value
                                // is followed by ';', including the last, so a row of 20.5 and 21
                                // is written as "20.5;21;". The numbers are turned into text by
                                // string concatenation, which follows the current culture.
                                for (int i = 0; i <= imageIRViewModel.TemperaturesAffiches.GetUpperBound(0); i++)
                                {
                                    string str = "";
                                    for (int j = 0; j <= imageIRViewModel.TemperaturesAffiches.GetUpperBound(1); j++)
                                    {
                                        str = str + imageIRViewModel.TemperaturesAffiches[i, j] + ";";
                                    }
                                    outputFile.WriteLine(str);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while opening or writing the file shows
                            // SauvegardeImpossibleACetEmplacement.
                            MessageBox.Show(this.MainViewModel.RmReleve.GetString("SauvegardeImpossibleACetEmplacement"));
                        }
                    }
                }
            }
        }

        private bool CanDoExporterTemperatures()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageModelViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageModelViewModel;
                if (imageModel != null && imageModel.IsImageIR)
                {
                    return true;
                }
                return false;
            }            
            return false;              
        }

        /// <summary>
        /// Opens at most one adjustment window per IR image, owned by the main window and bound to
        /// the image. The Closing handler clears the reference so the window can be opened again.
        /// </summary>
        private void DoAjustement()
        {
            if(mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageIRViewModel imageIRVM = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIRVM != null)
                {
                    if(imageIRVM.FenetreAjustement == null)
                    {
                        imageIRVM.FenetreAjustement = new FenetreAjustementView();
                        imageIRVM.FenetreAjustement.Owner = mainViewModel.MainWindow;
                        imageIRVM.FenetreAjustement.DataContext = imageIRVM;
                        imageIRVM.FenetreAjustement.Closing += AjustementClosing;
                        imageIRVM.FenetreAjustement.Show();
                    }
                }
            }            
        }


        /// <summary>
        /// Mirrors the guard in DoAjustement: true only for an active IR image with no open
        /// adjustment window.
        /// </summary>
        private bool CanDoAjustement()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageIRViewModel imageModel = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageModel != null && imageModel.FenetreAjustement == null)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Finds the image through the closing window's DataContext and clears its reference, which
        /// re-enables the Ajustement command.
        /// </summary>
        private void AjustementClosing(object sender, EventArgs e)
        {
            FenetreAjustementView fenetreAjustement = sender as FenetreAjustementView;
            if (fenetreAjustement != null)
            {
                ImageIRViewModel imageIRVM = fenetreAjustement.DataContext as ImageIRViewModel;
                if (imageIRVM != null)
                {
                    imageIRVM.FenetreAjustement = null;
                }
            }
        }

        /// <summary>
        /// Defaults are filled only where nothing is set yet, so values chosen in an earlier
        /// session are kept. The max is TempMax. The min is the midpoint of TempMax and TempMoy, so
        /// a max of 80 and a mean of 40 give 60. The opacity defaults to 180, and a fully
        /// transparent color counts as unset and becomes green.
        /// </summary>
        private void DoIsotherme()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageIRViewModel imageIRVM = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIRVM != null && imageIRVM.FenetreIsotherme == null)
                {
                    if (imageIRVM.IsothermeMax == null)
                    {
                        imageIRVM.IsothermeMax = imageIRVM.TempMax;
                    }
                    if (imageIRVM.IsothermeMin == null)
                    {
                        imageIRVM.IsothermeMin = (imageIRVM.TempMax + imageIRVM.TempMoy) / 2f;
                    }
                    if (imageIRVM.IsothermeOpacity == null)
                    {
                        imageIRVM.IsothermeOpacity = 180;
                    }
                    if (imageIRVM.IsothermeColor.A == 0)
                    {
                        imageIRVM.IsothermeColor = new Couleur { A = Colors.Green.A, R = Colors.Green.R, G = Colors.Green.G, B = Colors.Green.B };
                    }
                    imageIRVM.FenetreIsotherme = new FenetreIsothermeView();
                    imageIRVM.FenetreIsotherme.Owner = mainViewModel.MainWindow;
                    imageIRVM.FenetreIsotherme.DataContext = imageIRVM;
                    imageIRVM.FenetreIsotherme.Closing += IsothermeClosing;
                    // The two-way binding with the brush converter writes colors picked in the
                    // picker back to IsothermeColor.
                    Binding colorPickerBinding = new Binding("IsothermeColor")
                    { 
                        Source = imageIRVM,
                        Mode = BindingMode.TwoWay,
                        Converter = new ColorToSolidColorBrushValueConverter()
                    };                    
                    imageIRVM.FenetreIsotherme.ColorPicker.SetBinding(ColorPickerControlView.CurrentColorProperty, colorPickerBinding);
                    imageIRVM.FenetreIsotherme.Show();                                        
                }
            }            
        }

        /// <summary>
        /// Same guard as DoIsotherme: true only for an active IR image with no open isotherme
        /// window.
        /// </summary>
        private bool CanDoIsotherme()
        {
            if (mainViewModel.RelViewModel.MdiChildActive != null)
            {
                ImageIRViewModel imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
                if (imageIR != null && imageIR.FenetreIsotherme == null)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Finds the image through the window's DataContext and clears its reference, which
        /// re-enables the Isotherme command.
        /// </summary>
        private void IsothermeClosing(object sender, EventArgs e)
        {
            FenetreIsothermeView fenetreIsotherme = sender as FenetreIsothermeView;
            if (fenetreIsotherme != null)
            {
                ImageIRViewModel imageIRVM = fenetreIsotherme.DataContext as ImageIRViewModel;
                if (imageIRVM != null)
                {
                    imageIRVM.FenetreIsotherme = null;
                }
            }
        }

        /// <summary>
        /// Closes the tool windows of every open IR image. Window.Close raises Closing, so the
        /// handlers clear each window reference. The MdiChildren collection is not modified while
        /// it is enumerated.
        /// </summary>
        public void FermerToutesFenetresAjustementIsotherme()
        {
            foreach (MdiChildViewModel mdiChild in mainViewModel.RelViewModel.MdiChildren)
            {
                ImageIRViewModel imageIRVM = mdiChild as ImageIRViewModel;
                if (imageIRVM != null)
                {
                    FermerFenetresAjustementIsotherme(imageIRVM);
                }
            }
        }

        /// <summary>
        /// Both tool windows are closed when present. Their Closing handlers are what set the
        /// references back to null.
        /// </summary>
        public void FermerFenetresAjustementIsotherme(ImageIRViewModel imageIRVM)
        {
            if (imageIRVM != null)
            {
                if (imageIRVM.FenetreAjustement != null)
                {
                    imageIRVM.FenetreAjustement.Close();
                }
                if (imageIRVM.FenetreIsotherme != null)
                {
                    imageIRVM.FenetreIsotherme.Close();
                }
            }
        }

        /// <summary>
        /// For each shape with a chart window, FermerFenetre first removes the shape's view model
        /// from MdiChildren and clears the active child, then the window itself is closed.
        /// </summary>
        public void FermerFenetresFormes(ImageIRViewModel imageIRVM)
        {
            if (imageIRVM != null)
            {
                foreach (FormeViewModel forme in imageIRVM.ListeFormeViewModel)
                {
                    if (forme.MdiChild != null)
                    {
                        FermerFenetre(forme.MdiChild);
                        forme.MdiChild.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance. Within this class it grows by zoomIncre for
        /// each new standalone image or IR window, unless reset through OffsetHauteur.
        /// </summary>
        private static double offsetHauteur = 0;
        /// <summary>
        /// The same value serves as the zoom step in percentage points, the spacing of the ListZoom
        /// entries, and the vertical cascade step for new windows.
        /// </summary>
        private const double zoomIncre = 25;
        /// <summary>
        /// The number of leading file-name characters that GetLocalPathImageNum keeps when deriving
        /// the paired plain image's path from an IR file.
        /// </summary>
        private static int tailleNomImageNum = 15;


    }


}
