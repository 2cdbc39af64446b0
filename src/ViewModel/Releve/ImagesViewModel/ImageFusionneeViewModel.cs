using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WeldaTix.Fusion;
using WeldaTix.Model.Images;
using WeldaTix.View.ReleveView;
using Screenshot = WeldaTix.Model.Images.Screenshot;

namespace WeldaTix.ViewModel.Releve.ImagesViewModel
{
    /// <summary>
    /// Overlays an infrared image on its visible image; position and size values live in the
    /// ImageFusionnee model and this class raises the change notifications.
    /// </summary>
    class ImageFusionneeViewModel : MdiChildViewModel
    {
        /// <summary>
        /// Every correlation runs on images scaled by this factor, so offsets found there are
        /// divided by it before display: a reduced offset of (12, 8) becomes (24, 16).
        /// </summary>
        private static double cooefficientTailleMatrice = 0.5; //Permet de faire une approximation, sans frais en temps de calcul, de la corrélation entre les 2 images pour positionnement dans les 2 cas importants (haute intercorrélation et valeur proche de la sauvegarde)
        private ImageFusionnee imageFusionnee; // L'image fusionnée modèle
        private ImageIRViewModel imageIRVM; // L'image IR utilisé pour la fusion
        private ImageModelViewModel imageNumVM; // L'image Numérique utilisé pour la fusion
        /// <summary>
        /// Edge strength above this value is drawn as a contour in the overlay.
        /// </summary>
        private static byte seuilAffichageContour = 30; //Indique une grandeur au dessus de laquelle l'on considère qu'il y a un contour
        private static Couleur couleurAffichageContour = new Couleur() { A = 255, R = 200, G = 200, B = 200 };
        private MainViewModel mainViewModel; // ViewModel parent de notre VM
        private bool canPositionnerAutomatiquement = true;
        private ICommand positionnerAutomatiquement;

        #region Getters and Setters

        /// <summary>
        /// L'image fusionnée modèle
        /// </summary>
        public ImageFusionnee ImageFusionnee
        {
            get { return imageFusionnee; }
        }

        /// <summary>
        /// Récupère l'image ir 
        /// </summary>
        public ImageIR ImageIR
        {
            get { return ImageFusionnee.ImageIR; }
        }

        /// <summary>
        /// Récupère l'image num
        /// </summary>
        public ImageModel ImageNum
        {
            get { return ImageFusionnee.ImageNum; }
        }

        /// <summary>
        /// L'image IR utilisé pour la fusion
        /// </summary>
        public ImageIRViewModel ImageIRVM
        {
            get { return imageIRVM; }
        }

        /// <summary>
        /// L'image Numérique utilisé pour la fusion
        /// </summary>
        public ImageModelViewModel ImageNumVM
        {
            get { return imageNumVM; }
        }

        /// <summary>
        /// Opacité appliqué à l'image IR
        /// </summary>       
        public float Opacity
        {
            get { return ImageFusionnee.Opacity; }
            set
            {
                ImageFusionnee.Opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// Position du coin haut gauche de l'image IR
        /// </summary>     
        public Point PositionImgIRTopLeft
        {
            get { return ImageFusionnee.PositionImgIRTopLeft; }
            set
            {
                ImageFusionnee.PositionImgIRTopLeft = value;
                OnPropertyChanged("PositionImgIRTopLeft");
                // The visible-image offset is the negation of this value, so its binding must
                // refresh too.
                OnPropertyChanged("PositionImageNumTopLeft");
            }
        }

        /// <summary>
        /// Lecture seule de la position de l'image numérique par rapport à l'image IR
        /// </summary> 
        public Point PositionImageNumTopLeft
        {
            get
            {
                Point p = ImageFusionnee.PositionImgIRTopLeft;
                // With the infrared layer at (24, 16) the visible image sits at (-24, -16) in its
                // frame.
                return new Point(-p.X, -ImageFusionnee.PositionImgIRTopLeft.Y);
            }
        }

        /// <summary>
        /// Largeur de l'image IR apres ajustement de résolution et de rotation.
        /// </summary> 
        public double LargeurImageIR
        {
            get { return ImageFusionnee.LargeurImageIR; }
            set
            {
                ImageFusionnee.LargeurImageIR = value;
                OnPropertyChanged("LargeurImageIR");
            }
        }

        /// <summary>
        /// Hauteur de l'image IR apres ajustement de résolution et de rotation.
        /// </summary> 
        public double HauteurImageIR
        {
            get { return ImageFusionnee.HauteurImageIR; }
            set
            {
                ImageFusionnee.HauteurImageIR = value;
                OnPropertyChanged("HauteurImageIR");
            }
        }

        /// <summary>
        /// L'image IR au couleur accentuees sur les limites avec la calque ou non.
        /// </summary> 
        public bool ContourNumActif
        {
            get { return ImageFusionnee.ContourNumActif; }
            set
            {
                ImageFusionnee.ContourNumActif = value;
                OnPropertyChanged("ContourNumActif");
            }
        }

        /// <summary>
        /// Activation ou non de l'image numérique.
        /// </summary> 
        public bool ImageNumActif
        {
            get { return ImageFusionnee.ImageNumActif; }
            set
            {
                ImageFusionnee.ImageNumActif = value;
                OnPropertyChanged("ImageNumActif");
            }
        }

        /// <summary>
        /// Bitmapsource des contours de l'image numérique.
        /// </summary> 
        public BitmapSource ContoursImageNumerique
        {
            get { return ImageFusionnee.ContoursImageNumerique; }
            set
            {
                ImageFusionnee.ContoursImageNumerique = value;
                OnPropertyChanged("ContoursImageNumerique");
            }
        }

        /// <summary>
        /// Le MainViewModel
        /// </summary>
        public MainViewModel MainViewModel
        {
            get { return this.mainViewModel; }
        }

        /// <summary>
        /// Get l'action qui pourra permettre un positionnement automatique
        /// </summary>
        public ICommand PositionnerAutomatiquement
        {
            get
            {
                if (this.positionnerAutomatiquement == null)
                    this.positionnerAutomatiquement = new RelayCommand(() => this.DoPositionnerAutomatiquement(), () => this.CanDoPositionnerAutomatiquement());

                return this.positionnerAutomatiquement;
            }
        }

        /// <summary>
        /// Get/Set : Indique si l'on peut positionner automatiquement
        /// </summary>
        public bool CanPositionnerAutomatiquement
        {
            get { return this.canPositionnerAutomatiquement; }
            set
            {
                this.canPositionnerAutomatiquement = value;
                OnPropertyChanged("CanPositionnerAutomatiquement");
                // CalculEnCours is derived from this flag and has no setter of its own.
                OnPropertyChanged("CalculEnCours");
            }

        }

        /// <summary>
        /// Get : Indique si le calcul est en cours. SIMPLE FORMALITE;
        /// </summary>
        public bool CalculEnCours
        {
            get { return !this.canPositionnerAutomatiquement; }
        }

       
        /// <summary>
        /// Get/Set : Le screenshot de l'image IR actuel
        /// </summary>     
        public BitmapSource ScreenshotImageFusionnee
        {
            get { return this.imageFusionnee.ScreenshotImageFusionnee; }
            set
            {
                this.imageFusionnee.ScreenshotImageFusionnee = value;
                OnPropertyChanged("ScreenshotImageFusionnee");
            }
        }
        #endregion

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        /// <param name="mainViewModel">Notre MainViewModel</param>
        /// <param name="imageIRVM">Notre ImageIrViewModel</param>
        /// <param name="imageModelVM">Notre ImageNumViewModel</param>
        public ImageFusionneeViewModel(MainViewModel mainViewModel, ImageIRViewModel imageIRVM, ImageModelViewModel imageModelVM)
        {
            imageFusionnee = new ImageFusionnee(imageIRVM.ImageIR, imageModelVM.ImageModel);
            imageIRVM.ImageIR.ImageFusionnee = imageFusionnee;
            imageIRVM.ScreenshotImageFormesRefresh = true;
            this.mainViewModel = mainViewModel;
            this.imageIRVM = imageIRVM;
            this.imageNumVM = imageModelVM;
        }
        /// <summary>
        /// Constructeur qui permet de créer un imageFusionneeViewModel à partir d'un modèle existant.
        /// </summary>
        /// <param name="mainViewModel">Notre MainViewModel</param>
        /// <param name="imageFusionnee">Notre imageFusionnee modèle</param>
        /// <param name="imageIRVM">Notre ImageIrViewModel</param>
        /// <param name="imageModelVM">Notre ImageNumViewModel</param>
        public ImageFusionneeViewModel(MainViewModel mainViewModel, ImageFusionnee imageFusionnee, ImageIRViewModel imageIRVM, ImageModelViewModel imageModelVM)
        {
            this.imageFusionnee = imageFusionnee;
            this.mainViewModel = mainViewModel;
            this.imageIRVM = imageIRVM;
            this.imageNumVM = imageModelVM;
            // Empty name tells bindings that every property may have changed, since all values
            // come from an existing model.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Permet de configurer l'élement à ouvrir dans un MdiChild
        /// </summary>
        /// <param name="contenuMdiChild">L'élement à afficher dans le Mdichild</param>
        /// <param name="imageFusionneeVM">ViewModel de l'image fusionnee</param>
        /// <param name="heightMdiChild">Hauteur du MdiChild</param>
        /// <param name="widthMdiChild">Largeur du MdiChild</param>
        /// <param name="minheightMdiChild">Hauteur minimale du MdiChild</param>
        /// <param name="minwidthMdiChild">Largeur minimale du MdiChild</param>
        public static void ConfigureMdiChildImageFusionnee(ref UIElement contenuMdiChild, ImageFusionneeViewModel imageFusionneeVM, out double heightMdiChild, out double widthMdiChild, out double minheightMdiChild, out double minwidthMdiChild)
        {
            // Half the container width minus 5 percent, at least 300, then capped by the container
            // height and by 400: a 1000-pixel-wide, tall container gives 400.
            double largeurSuivantSourisMdiChild = Math.Min(Math.Min(Math.Max(300, (imageFusionneeVM.MainViewModel.MainWindow.Releve.Container).ActualWidth/2 - (imageFusionneeVM.MainViewModel.MainWindow.Releve.Container).ActualWidth*0.05), (imageFusionneeVM.MainViewModel.MainWindow.Releve.Container).ActualHeight), 400); //Si pas de souris de redimenssionnement on choisit cette largeur
            contenuMdiChild = new FenetreImageFusionneeView();
            minheightMdiChild = 140;
            minwidthMdiChild = 140;

            widthMdiChild = largeurSuivantSourisMdiChild;
            // Height keeps the visible preview's aspect ratio: width 400 on a 1600 by 1200 image
            // gives 300.
            heightMdiChild = largeurSuivantSourisMdiChild / imageFusionneeVM.imageNumVM.ApercuImage.PixelWidth * imageFusionneeVM.imageNumVM.ApercuImage.PixelHeight;
        }

        /// <summary>
        /// Tente un positionnement automatique
        /// </summary>
        private void DoPositionnerAutomatiquement()
        {
            this.LancerCalculPositionnementImageIRsurImageNum();
        }

        /// <summary>
        /// Test si l'on peux positionner automatiquement
        /// </summary>
        /// <returns>True si l'on peux positionner automatiquement sinon, false.</returns>
        private bool CanDoPositionnerAutomatiquement()
        {
            return CanPositionnerAutomatiquement;
        }

        /// <summary>
        /// Initialisation qui effectue certaines actions dont on ne peux affirmer que l'interface a fini de 
        /// charger. Les actions qui suivent doivent attendre que l'interface soit totalement chargée.
        /// </summary>
        public void PositionnerImageFusionneeOuvertureMdiChild()
        {
            FrameworkElement fenetre = this.MdiChild;

            // The contour bitmap and the initial position are set only once the window has loaded.
            fenetre.Loaded += (s, e) =>
                {
                    // Stays null when this camera has no saved entry, leaving its correlation at
                    // -1.
                    PointInt sauvegardeeCameraPosition=null; //La position de la caméra lors d'une précédente correspondance. Point en "point caméra"
                    // Half the calibration save border in each axis is the offset taken as the
                    // calibration centre, in reduced-scale pixels.
                    PointInt suppose = new PointInt(ImageIR.ChunkData.CamVisibleSaveBorder/2, ImageIR.ChunkData.CamVisibleSaveBorder/2); // la position correspondant au centre de la calibration. Point en "point caméra"
                    double correlationCalibration=-1;
                    double correlationSauvegarde=-1;
                    
                    //Nécessaire au calcul
                    if (ContoursImageNumerique == null)
                        ContoursImageNumerique = DetectionContours.DetectionContoursBitmapSource(this.imageNumVM.ApercuImage, seuilAffichageContour, couleurAffichageContour, 1.0 / 3.0);
                    
                    //Calcul des valeurs d'intercorrélation
                    this.CalculCorrelationPositionSauvegardeePositionCalibration(ref sauvegardeeCameraPosition, suppose, ref correlationCalibration, ref correlationSauvegarde);
                    
                    //La position de placement dépends de l'intercorrelation maximale ; sans position sauvegardée, celle de la calibration
                    if (sauvegardeeCameraPosition == null || correlationCalibration > correlationSauvegarde)
                        PositionImgIRTopLeft = new Point(suppose.X / cooefficientTailleMatrice, suppose.Y / cooefficientTailleMatrice);
                    else
                        PositionImgIRTopLeft = new Point(sauvegardeeCameraPosition.X / cooefficientTailleMatrice, sauvegardeeCameraPosition.Y / cooefficientTailleMatrice);
                };

        }

        /// <summary>
        /// Calcul l'intercorrélation entre chaque position testé et l'image num
        /// </summary>
        /// <param name="positionSauvegardee">La position certaine déjà sauvegardée => Point en "point caméra"</param>
        /// <param name="positionCalibration">La position supposée d'apres la calibration => Point en "point caméra"</param>
        /// <param name="intercorrélationCalibration">La valeur d'intercorrélation maximale pour la position de calibration</param>
        /// <param name="intercorrélationPositionSauvegardee">La valeur d'intercorrélation maximale pour la position sauvegardée</param>
        private void CalculCorrelationPositionSauvegardeePositionCalibration(ref PointInt positionSauvegardee, PointInt positionCalibration, ref double intercorrélationCalibration, ref double intercorrélationPositionSauvegardee)
        {
            //Permet d'avoir des images de taille réduite pour la détection de contour. Temps gagné sans perte de qualité
            //Important d'optimiser la quantité de mémoire des calculs : des images moins grandes => moins de mémoire utilisé => Fonctionne en temps réel !
            BitmapImage imageIRbmp =Screenshot.BitmapImageFromBitmapSourceResized(this.ImageIRVM.ImageIR.ScreenshotImageInitialeNoirEtBlanc, (int)(this.ImageIRVM.ImageIR.ScreenshotImageInitialeNoirEtBlanc.PixelWidth * cooefficientTailleMatrice*this.ImageIRVM.ImageIR.ChunkData.AdjRatioVisibleIr));
            // The infrared image is also scaled by the visible-to-IR ratio so both edge maps share
            // one pixel scale before correlating.
            BitmapImage imageNumbmp = Screenshot.BitmapImageFromBitmapSourceResized(ImageNum.ApercuImage, (int)(this.ImageNum.ApercuImage.PixelWidth * cooefficientTailleMatrice));

            //Calcule des matrices des contours
            byte[,] matriceContourNum = DetectionContours.DetectionContoursBytesArray(imageNumbmp);
            double moyenneNum = ImagesIntercorrelation.MoyenneMatricielle(ref matriceContourNum);
            byte[,] matriceContourIR = DetectionContours.DetectionContoursBytesArray(imageIRbmp);
            double moyenneIR = ImagesIntercorrelation.MoyenneMatricielle(ref matriceContourIR);

            //Calcul de l'intercorrélation en deux position : celle évaluée après calibration, celle sauvegardée (si elle existe)
            intercorrélationCalibration = ImagesIntercorrelation.Intercorrelation2Matrices(ref matriceContourNum, ref matriceContourIR, positionCalibration, moyenneNum, moyenneIR) / (CalculsMatriciels.NormeMatricielle(ref matriceContourNum, moyenneNum) * CalculsMatriciels.NormeMatricielle(ref matriceContourIR, moyenneIR));
            // The key concatenates identifier and sensor id exactly as in the save after
            // auto-alignment; both places must build it identically.
            if (this.mainViewModel.RelViewModel.GestionImageFusionneeViewModel.CorrespondanceNoSerieCameraPosition.ContainsKey(ImageIR.ChunkInfo.IDENT_ + ImageIR.ChunkInfo.SENSID_))
                positionSauvegardee = this.mainViewModel.RelViewModel.GestionImageFusionneeViewModel.CorrespondanceNoSerieCameraPosition[ImageIR.ChunkInfo.IDENT_ + ImageIR.ChunkInfo.SENSID_];
            if (positionSauvegardee != null)
                intercorrélationPositionSauvegardee = ImagesIntercorrelation.Intercorrelation2Matrices(ref matriceContourNum, ref matriceContourIR, positionSauvegardee, ImagesIntercorrelation.MoyenneMatricielle(ref matriceContourNum), ImagesIntercorrelation.MoyenneMatricielle(ref matriceContourIR)) / (CalculsMatriciels.NormeMatricielle(ref matriceContourNum, moyenneNum) * CalculsMatriciels.NormeMatricielle(ref matriceContourIR, moyenneIR));
        }

        /// <summary>
        /// Lance, dans un thread séparé, le calcul du positionnement automatique de l'image IR sur l'image numérique
        /// </summary>
        private void LancerCalculPositionnementImageIRsurImageNum()
        {
            if (CanPositionnerAutomatiquement)
            {
                // Cleared before the thread starts so a second request is refused until the result
                // comes back on the UI thread.
                CanPositionnerAutomatiquement = false;
                FenetreImageFusionneeView fenetre = this.MdiChild.Content as FenetreImageFusionneeView;
                fenetre.ProgressBar.Visibility = Visibility.Visible;

                //Nécessaire au calcul
                if (ContoursImageNumerique == null)
                    ContoursImageNumerique = DetectionContours.DetectionContoursBitmapSource((BitmapSource)fenetre.ImageNum.Source, seuilAffichageContour, couleurAffichageContour, 1.0 / 3.0);

                //Permet d'avoir des images de taille réduite pour la détection de contour. Temps gagné sans perte de qualité
                BitmapImage imageIRbmp = Screenshot.BitmapImageFromBitmapSourceResized(this.ImageIRVM.ImageIR.ScreenshotImageInitialeNoirEtBlanc, (int)(this.ImageIRVM.ImageIR.ScreenshotImageInitialeNoirEtBlanc.PixelWidth * cooefficientTailleMatrice * this.ImageIRVM.ImageIR.ChunkData.AdjRatioVisibleIr));
                BitmapImage imageNumbmp = Screenshot.BitmapImageFromBitmapSourceResized(this.ImageNum.ApercuImage, (int)(this.ImageNum.ApercuImage.PixelWidth * cooefficientTailleMatrice));

                //Avant exploitation: Freeze pour lutter contre les problèmes de threads.
                imageIRbmp.Freeze();
                imageNumbmp.Freeze();
                
                //Lance le calcul dans un nouveau thread
                new System.Threading.Thread(delegate()
                {
                    // Searches offsets up to 40 in each direction around the reduced images and
                    // reports progress through the bar.
                    PointInt position= ImagesIntercorrelation.IntercorrelationMaxBorned2ImagesAcceleree( imageNumbmp, imageIRbmp, 40, 40, fenetre.ProgressBar);

                    //Lorsque l'on revient dans le thread principal => l'application n'a pas été close avant la fin du thread.
                    if (System.Windows.Application.Current != null)
                        System.Windows.Application.Current.Dispatcher.Invoke(
                            new System.Action(
                                delegate
                                {
                                    // Sets the flag back only when the result arrives; a failure
                                    // inside the search never re-enables the command.
                                    CanPositionnerAutomatiquement = true;
                                    // Scaled back from reduced to display pixels, as on window
                                    // load.
                                    PositionImgIRTopLeft = new Point(position.X/cooefficientTailleMatrice, position.Y / cooefficientTailleMatrice);
                                    // The layer is resized to the visible scale using the same
                                    // ratio applied before correlating.
                                    LargeurImageIR = this.ImageIR.ApercuImage.PixelWidth * this.ImageIR.ChunkData.AdjRatioVisibleIr;
                                    HauteurImageIR = this.ImageIR.ApercuImage.PixelHeight * this.ImageIR.ChunkData.AdjRatioVisibleIr;
                                    fenetre.ProgressBar.Visibility = Visibility.Hidden;
                                    fenetre.ProgressBar.Value = 0;
                                    // Stores the reduced-scale offset, which is what the next
                                    // window load compares against calibration.
                                    if (this.mainViewModel.RelViewModel.GestionImageFusionneeViewModel.CorrespondanceNoSerieCameraPosition.ContainsKey(ImageIR.ChunkInfo.IDENT_ + ImageIR.ChunkInfo.SENSID_))
                                        this.mainViewModel.RelViewModel.GestionImageFusionneeViewModel.CorrespondanceNoSerieCameraPosition[ImageIR.ChunkInfo.IDENT_ + ImageIR.ChunkInfo.SENSID_] = position;
                                    else
                                        this.mainViewModel.RelViewModel.GestionImageFusionneeViewModel.CorrespondanceNoSerieCameraPosition.Add(ImageIR.ChunkInfo.IDENT_ + ImageIR.ChunkInfo.SENSID_, position);
                                }
                             ));
                    else
                    {
                        //Si l'on ne peux pas revenir dans le thread principal => Terminer le thread. On ne pourra pas récupérer de résultat
                        System.Threading.Thread.CurrentThread.Abort();
                    }
                }).Start();


            }
        }

    }


}
