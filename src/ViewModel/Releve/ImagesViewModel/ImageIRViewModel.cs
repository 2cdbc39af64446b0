/*
 * Wraps an infrared image model for the WPF survey window. It exposes the model's temperature
 * tables, statistics, palette bounds and isotherm settings as bindable properties, and setters
 * that change rendering recompute the image bitmap and set the screenshot-refresh flag. A
 * histogram of the displayed temperatures is built on demand with OxyPlot: 50 bars coloured by the
 * palette, plus two draggable red lines that write back AjustementMin and AjustementMax. The class
 * listens to its own PropertyChanged events so that palette or range changes recolour or rebuild
 * that histogram. It also keeps the shape view models in step with the model's shape list and the
 * report's inspection graphs, and it handles the pointer temperature readout, window zoom,
 * undo/redo, unit refresh and playback of a .wav file found next to a .bmp image.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WeldaTix.Model.Images;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using WeldaTix.View.ReleveView;
using Microsoft.Win32;
using OxyPlot.Axes;
using OxyPlot.Annotations;
using OxyPlot;
using OxyPlot.Series;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.View.ReleveView.OutilsView;
using WeldaTix.Model.Formes;
using WeldaTix.Model.Images.Chunk;
using WeldaTix.ViewModel.Releve.BluetoothViewModel;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Rapport;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Globalization;
using System.Windows.Forms;
using WeldaTix.ViewModel.Converter;
using System.IO;

namespace WeldaTix.ViewModel.Releve.ImagesViewModel
{
    /// <summary>
    /// The constructor accepts only an ImageIR. That model instance is the store for temperatures,
    /// palette and isotherm state, so most properties below read and write it directly instead of
    /// keeping copies here.
    /// </summary>
    class ImageIRViewModel : ImageModelViewModel, IMaterielViewModel
    {
        #region attributs
        /// <summary>
        /// Created from the image in the constructor and exposed as GrandeursPhysiquesActuelles.
        /// The property table rows bind to paths inside it, such as
        /// GrandeursPhysiquesActuelles.Emissivite.
        /// </summary>
        private GrandeursPhysiquesViewModel grandeursPhysiquesVM;

        /// <summary>
        /// Number of histogram bars. The bin index, the count of axis labels, the clamps of the two
        /// drag lines at 0 and nbBars - 1, and the auto-bounds reset all read this field, so a
        /// change here applies to all of them at once.
        /// </summary>
        private int nbBars = 50;
        /// <summary>
        /// Pointer readout text. The empty string means nothing to show and makes
        /// PointeurVisibility return Hidden.
        /// </summary>
        private String pointeur = "";
        private ImageIR imageIR;
        private ImageFusionneeViewModel imageFusionneeViewModel;
        private TabBluetoothViewModel tabBluetooth;
        /// <summary>
        /// Stays null until PlotDistributionTemperature is first read. MiseAJoursDeTout sets it
        /// back to null so the next read rebuilds it, and the self-listening handler does nothing
        /// while it is null.
        /// </summary>
        private PlotModel plotDistributionTemperature;
        private FenetreAjustementView fenetreAjustement;
        private FenetreIsothermeView fenetreIsotherme;
        /// <summary>
        /// Mirrors imageIR.Formes one view model per shape model. AjouterForme and SupprimerForme
        /// change both lists together, and the constructor subscribes the report's resource tab to
        /// this collection's changes.
        /// </summary>
        private ObservableCollection<FormeViewModel> listeFormeViewModel = new ObservableCollection<FormeViewModel>();
        private FormeCanvasViewModel formeCanvasViewModel;
        private ICommand bornesPaletteAutomatiques;
        private ICommand lecteurAudio;
        private Visibility pointeurVisibility;
        private string urlIcon;
        /// <summary>
        /// Created on the first play request, with its MediaEnded handler attached once at that
        /// moment.
        /// </summary>
        private MediaPlayer player;
        /// <summary>
        /// True between Play and either Stop or MediaEnded. It chooses the icon and whether the
        /// next command press starts or stops playback.
        /// </summary>
        private bool playerIsPlaying;
        /// <summary>
        /// Starts true so that a first capture of the image with its shapes is taken. The setters
        /// below set it true again after any change that alters the rendered image.
        /// </summary>
        private bool screenshotImageFormesRefresh = true;
        private UndoRedo historique;
        private ICommand precedent;
        private ICommand suivant;
        private ObservableCollection<ligneTableau> listeProprieteAAfficher = new ObservableCollection<ligneTableau>();
        /// <summary>
        /// Temperature tables keyed by a set of physical quantities. The constructor seeds it with
        /// the uncorrected table, and the same dictionary instance is handed to
        /// CalculsGrandeursPhysiquesViewModel, so both objects see the same entries.
        /// </summary>
        private Dictionary<GrandeursPhysiques, float[,]> cacheGrandeursPhysiques = new Dictionary<GrandeursPhysiques, float[,]>();
        private CalculsGrandeursPhysiquesViewModel calculsGrandeursPhysiquesViewModel;
        /// <summary>
        /// Built once in the constructor from the image path with its extension replaced by .wav.
        /// </summary>
        private string wavPath;
        private ICommand isothermeOpacitySwitch; 
        private ImageModelViewModel imageNumVM;
        #endregion
        #region propriété du model
        public ImageFusionneeViewModel ImageFusionneeViewModel
        {
            get
            {
                return imageFusionneeViewModel;
            }
            set
            {
                imageFusionneeViewModel = value;
            }
        }
        public TabBluetoothViewModel TabBluetooth
        {
            get { return tabBluetooth; }
        }
        public float[,] TemperaturesActuelles
        {
            get { return imageIR.TemperaturesActuelles; }
        }
        /// <summary>
        /// The table read by the histogram and by the pointer readout. MAJTemperaturesActuelles
        /// refills it through the model's CalculTemperaturesAffiche.
        /// </summary>
        public float[,] TemperaturesAffiches 
        {
            get { return imageIR.TemperaturesAffiches; }
        }
        public float TempMin
        {
            get { return imageIR.TempMin; }
        }
        public float TempMax
        {
            get { return imageIR.TempMax; }
        }
        public float TempMinCamera
        {
            get { return imageIR.TempMinCamera; }
        }
        public float TempMaxCamera
        {
            get { return imageIR.TempMaxCamera; }
        }
        public System.Windows.Point TempMinPoint
        {
            get { return imageIR.TempMinPoint; }
        }
        public System.Windows.Point TempMaxPoint
        {
            get { return imageIR.TempMaxPoint; }
        }
        public float TempMoy
        {
            get { return imageIR.TempMoy; }
        }
        /// <summary>
        /// Upper palette bound, written by the histogram's max line or by the auto-bounds command.
        /// Raising BitmapPalette also makes the self-listening handler recolour the histogram bars;
        /// the image bitmap is then recomputed and the capture marked stale.
        /// </summary>
        public float AjustementMax
        {
            get { return imageIR.AjustementMax; }
            set
            {
                imageIR.AjustementMax = value;
                OnPropertyChanged("AjustementMax");
                OnPropertyChanged("BorneSupPalette");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        /// <summary>
        /// Lower palette bound. It follows the same sequence as AjustementMax: the model is written
        /// first, then BorneInfPalette and the palette image are notified, then the bitmap is
        /// rebuilt.
        /// </summary>
        public float AjustementMin
        {
            get { return imageIR.AjustementMin; }
            set
            {
                imageIR.AjustementMin = value;
                OnPropertyChanged("AjustementMin");
                OnPropertyChanged("BorneInfPalette");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        /// <summary>
        /// Nullable upper isotherm limit. MiseAJoursDeTout resets it to TempMax. Each set
        /// recomputes the whole image bitmap.
        /// </summary>
        public float? IsothermeMax
        {
            get { return imageIR.IsothermeMax; }
            set
            {
                imageIR.IsothermeMax = value;
                OnPropertyChanged("IsothermeMax");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        /// <summary>
        /// Nullable lower isotherm limit. MiseAJoursDeTout resets it to the midpoint of TempMax and
        /// TempMoy.
        /// </summary>
        public float? IsothermeMin
        {
            get { return imageIR.IsothermeMin; }
            set
            {
                imageIR.IsothermeMin = value;
                OnPropertyChanged("IsothermeMin");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        /// <summary>
        /// Isotherm opacity, where null or 0 hides the isotherm. The label and angle of the switch
        /// button derive from this value, so both are notified here as well.
        /// </summary>
        public byte? IsothermeOpacity
        {
            get { return imageIR.IsothermeOpacity; }
            set
            {
                imageIR.IsothermeOpacity = value;
                OnPropertyChanged("IsothermeOpacity");
                OnPropertyChanged("IsothermeOpacitySwitchLabel");
                OnPropertyChanged("IsothermeOpacitySwitchAngle");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        /// <summary>
        /// Null and 0 both count as off, so the button offers to enable; any value from 1 to 255
        /// counts as on and the button offers to disable. The text comes from the survey resource
        /// manager.
        /// </summary>
        public string IsothermeOpacitySwitchLabel 
        {
            get 
            {
                if (IsothermeOpacity != null && IsothermeOpacity > 0)
                {
                    return this.MainViewModel.RmReleve.GetString(@"Désactiver");
                }
                else
                {
                    return this.MainViewModel.RmReleve.GetString(@"Activer");
                }
            } 
        }
        /// <summary>
        /// Uses the same on/off test as the label and returns 0 when on and 180 when off, for a
        /// view that rotates with it.
        /// </summary>
        public int IsothermeOpacitySwitchAngle 
        {
            get
            {
                if (IsothermeOpacity != null && IsothermeOpacity > 0)
                {
                    return 0;
                }
                else
                {
                    return 180;
                }
            } 
        }
        /// <summary>
        /// Colour painted over pixels inside the isotherm range. A change re-notifies the palette
        /// image and rebuilds the bitmap like the other isotherm settings.
        /// </summary>
        public Couleur IsothermeColor
        {
            get { return imageIR.IsothermeColor; }
            set
            {
                imageIR.IsothermeColor = value;
                OnPropertyChanged("IsothermeColor");
                OnPropertyChanged("BitmapPalette");
                RecalculerBitmap();
                ScreenshotImageFormesRefresh = true;
            }
        }
        public float BorneSupPalette
        {
            get { return imageIR.BorneSupPalette; }
        }
        public float BorneInfPalette
        {
            get { return imageIR.BorneInfPalette; }
        }
        public Dictionary<GrandeursPhysiques, float[,]> CacheGrandeursPhysiques { get { return cacheGrandeursPhysiques; } }
        public ChunkData ChunkData
        {
            get { return imageIR.ChunkData; }
        }
        public ChunkImgc ChunkImgc
        {
            get { return imageIR.ChunkImgc; }
        }
        public ChunkInfo ChunkInfo 
        { 
            get { return imageIR.ChunkInfo; } 
        }
        public GrandeursPhysiquesViewModel GrandeursPhysiquesActuelles
        {
            get { return grandeursPhysiquesVM; }
        }
        public GrandeursPhysiques GrandeursPhysiquesInitiales
        {
            get { return imageIR.GrandeursPhysiquesInitiales; }
        }
        public InformationsCampagne InformationsDeCampagne
        {
            get { return imageIR.InformationsDeCampagne; }
            set
            {
                imageIR.InformationsDeCampagne = value;
                OnPropertyChanged("InformationsDeCampagne");
            }
        }
        /// <summary>
        /// Notifies BitmapPalette along with the number, so when a histogram exists the
        /// self-listening handler recolours its bars with the new palette.
        /// </summary>
        public e_Palette NumeroPalette
        {
            get { return imageIR.NumeroPalette; }
            set
            {
                imageIR.NumeroPalette = value;
                OnPropertyChanged("NumeroPalette");
                OnPropertyChanged("BitmapPalette");
                ScreenshotImageFormesRefresh = true;
            }
        }
        public BitmapSource BitmapPalette
        {
            get { return imageIR.BitmapPalette; }
        }
        public Palette Palettes
        {
            get
            {
                return imageIR.Palettes;
            }
        }
        /// <summary>
        /// Lazy: the first read builds the histogram. GenererPlotDistributionTemperature assigns
        /// through the setter, so the field is filled before the helper methods read this property
        /// again, and no second build starts.
        /// </summary>
        public PlotModel PlotDistributionTemperature
        {
            get
            {
                if (plotDistributionTemperature == null)
                {
                    GenererPlotDistributionTemperature();
                }
                return plotDistributionTemperature;
            }
            set
            {
                plotDistributionTemperature = value;
                OnPropertyChanged("PlotDistributionTemperature");
            }
        }
        public FenetreAjustementView FenetreAjustement
        {
            get
            {
                return fenetreAjustement;
            }
            set
            {
                fenetreAjustement = value;
                OnPropertyChanged("FenetreAjustement");
            }
        }
        public FenetreIsothermeView FenetreIsotherme
        {
            get
            {
                return fenetreIsotherme;
            }
            set
            {
                fenetreIsotherme = value;
                OnPropertyChanged("FenetreIsotherme");
            }
        }
        /// <summary>
        /// Notifies only on a real change of instance, so assigning the same canvas view model
        /// twice raises nothing.
        /// </summary>
        public FormeCanvasViewModel FormeCanvasViewModel
        {
            get { return formeCanvasViewModel; }
            set
            {
                if (formeCanvasViewModel != value)
                {
                    formeCanvasViewModel = value;
                    OnPropertyChanged("FormeCanvasViewModel");
                }
            }
        }
        public ImageIR ImageIR
        {
            get
            {
                return imageIR;
            }
        }
        /// <summary>
        /// Created once on first read. Its CanExecute reads PlotDistributionTemperature, so asking
        /// whether the command is enabled builds the histogram if it does not exist yet.
        /// </summary>
        public ICommand BornesPaletteAutomatiques
        {
            get
            {
                if (bornesPaletteAutomatiques == null)
                {
                    bornesPaletteAutomatiques = new RelayCommand(() => DoBornesPaletteAutomatiques(), () => CanDoBornesPaletteAutomatiques());
                }
                return bornesPaletteAutomatiques;
            }
        }
        public ICommand LecteurAudio
        {
            get
            {
                if (lecteurAudio == null)
                {
                    lecteurAudio = new RelayCommand(() => DoLecteurAudio(), () => CanDoLecteurAudio());
                }
                return lecteurAudio;
            }
        }
        /// <summary>
        /// Always enabled; DoIsothermeOpacitySwitch decides the direction of the toggle.
        /// </summary>
        public ICommand IsothermeOpacitySwitch 
        { 
            get
            {
                if (isothermeOpacitySwitch == null)
                {
                    isothermeOpacitySwitch = new RelayCommand(() => DoIsothermeOpacitySwitch(), () => true);
                }
                return isothermeOpacitySwitch;
            } 
        }
        /// <summary>
        /// Changing the text also notifies PointeurVisibility, because visibility depends on
        /// whether the text is empty.
        /// </summary>
        public string Pointeur
        {
            get { return pointeur; }
            set
            {
                if (pointeur != value)
                {
                    pointeur = value;
                    OnPropertyChanged("Pointeur");
                    OnPropertyChanged("PointeurVisibility");
                }
            }
        }
        /// <summary>
        /// Returns the stored visibility only when there is text to show and the survey view model
        /// allows the pointer; otherwise it forces Hidden whatever was stored.
        /// </summary>
        public System.Windows.Visibility PointeurVisibility
        {
            get
            {
                if (Pointeur != "" && this.MainViewModel.RelViewModel.AutorisePointeur == true)
                {
                    return pointeurVisibility;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
            set
            {
                if (pointeurVisibility != value)
                {
                    pointeurVisibility = value;
                    OnPropertyChanged("PointeurVisibility");
                }
            }
        }
        /// <summary>
        /// Compares with the model's current value so that writing the same flag raises no
        /// notification.
        /// </summary>
        public bool MinVisible
        {
            get
            {
                return imageIR.MinVisible;
            }
            set
            {
                if (MinVisible != value)
                {
                    imageIR.MinVisible = value;
                    OnPropertyChanged("MinVisible");
                }
            }
        }
        public bool MaxVisible
        {
            get
            {
                return imageIR.MaxVisible;
            }
            set
            {
                if (MaxVisible != value)
                {
                    imageIR.MaxVisible = value;
                    OnPropertyChanged("MaxVisible");
                }
            }
        }
        public float TempCorrection
        {
            get
            {
                return imageIR.TempCorrection;
            }
            // The value is handed to the model, which recomputes temperatures and statistics;
            // TempCorrection is then read back from the model. The displayed temperatures and the
            // image are then recomputed, before the histogram follows TempMin and TempMax, and the
            // report's capture of the image is taken again.
            set
            {
                imageIR.RecalculerTempEtStat(value);
                MAJTemperaturesActuelles();
                OnPropertyChanged("TemperaturesActuelles");
                UniteTemperatureMiseAJours();
                ScreenshotImageFormesRefresh = true;
            }
        }
        public ObservableCollection<FormeViewModel> ListeFormeViewModel
        {
            get { return listeFormeViewModel; }
            set
            {
                listeFormeViewModel = value;
                OnPropertyChanged("ListeFormeViewModel");
            }
        }
        /// <summary>
        /// Builds a new BitmapImage from urlIcon on every read.
        /// </summary>
        public BitmapImage Icone
        {
            get { return new BitmapImage(new Uri(urlIcon)); }
        }
        /// <summary>
        /// Speaker icon while idle, stop icon while playing. It is re-read when DoLecteurAudio or
        /// DoMediaEnded raises IconePlayer.
        /// </summary>
        public BitmapImage IconePlayer
        {
            get
            {
                if (playerIsPlaying == false)
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/WeldaTix;component/Ressources/Icones/HautParleur25x20.png"));
                }
                else
                {
                    return new BitmapImage(new Uri(@"pack://application:,,,/WeldaTix;component/Ressources/Icones/Symbols_Stop_32xLG.png"));
                }
            }
        }
        public BitmapSource ScreenshotImageFormes
        {
            get { return imageIR.ScreenshotImageFormes; }
            set
            {
                imageIR.ScreenshotImageFormes = value;
                OnPropertyChanged("ScreenshotImageFormes");
            }
        }
        /// <summary>
        /// The setter notifies even when the value is unchanged, so every change that sets it to
        /// true reaches listeners, including successive ones.
        /// </summary>
        public bool ScreenshotImageFormesRefresh
        {
            get { return screenshotImageFormesRefresh; }
            set
            {
                screenshotImageFormesRefresh = value;
                OnPropertyChanged("ScreenshotImageFormesRefresh");
            }
        }
        public UndoRedo Historique
        {
            get { return historique; }
        }
        public ObservableCollection<ligneTableau> ListeProprieteAAfficher
        {
            get { return listeProprieteAAfficher; }
        }
        /// <summary>
        /// Steps the history back by one entry and is enabled only while the history reports an
        /// undo as possible.
        /// </summary>
        public ICommand Precedent
        {
            get
            {
                if (precedent == null)
                {
                    precedent = new RelayCommand(() => historique.Undo(1), () => historique.IsUndoPossible());
                }
                return precedent;
            }
        }
        /// <summary>
        /// Steps forward by one entry and is enabled only while a redo is possible.
        /// </summary>
        public ICommand Suivant
        {
            get
            {
                if (suivant == null)
                {
                    suivant = new RelayCommand(() => historique.Redo(1), () => historique.IsRedoPossible());
                }
                return suivant;
            }
        }
        public CalculsGrandeursPhysiquesViewModel CalculsGrandeursPhysiquesViewModel
        {
            get { return calculsGrandeursPhysiquesViewModel; }
        }
        public string WavPath
        {
            get
            {
                return wavPath;
            }
            set
            {
                wavPath = value;
                OnPropertyChanged("WavPath");
            }
        }
        public int NbEllipse 
        { 
            get{return ImageIR.NbEllipse;}
            set{ ImageIR.NbEllipse = value;}
        }
        public int NbRectangle 
        { 
            get{return ImageIR.NbRectangle;}
            set{ ImageIR.NbRectangle = value;}
        }
        public int NbPoint 
        { 
            get{return ImageIR.NbPoint;}
            set{ ImageIR.NbPoint = value;}
        }
        public int NbPolygone 
        { 
            get{return ImageIR.NbPolygone;}
            set{ ImageIR.NbPolygone = value;}
        }
        public int NbPolyline 
        { 
            get{return ImageIR.NbPolyline;}
            set{ ImageIR.NbPolyline = value;}
        }
        public ImageModelViewModel ImageNumVM
        {
            get { return imageNumVM; }
            set { imageNumVM = value; }
        }
		/// <summary>
		/// Zoom is a percentage of the 100 percent size. Only the image part scales; the palette
		/// column keeps its measured width. The value is ignored unless a window exists and the
		/// value is positive, but ZoomCoef is notified in every case.
		/// </summary>
		public override double ZoomCoef
        {
            get
            {
                return zoomCoef;
            }
            set
            {
                if (MdiChild != null && value > 0)
                {
                    zoomCoef = value;
                    // The zoom is accepted only if both the scaled height and the scaled image
                    // width, without the palette, exceed the window's minimum sizes.
                    if (MdiChild.MinHeight < zoomCoef * Height100PerDisplay / 100.0
                        && MdiChild.MinWidth - RecupererTaillePalette() < zoomCoef * (Width100PerDisplay - RecupererTaillePalette()) / 100.0)
                    {
                        MdiChild.Height = zoomCoef * Height100PerDisplay / 100 + SystemParameters.CaptionHeight;
                        // With Width100PerDisplay 740, a palette 100 wide and zoom 50, the width
                        // is 50 * 640 / 100 + 100 = 420.
                        MdiChild.Width = zoomCoef * (Width100PerDisplay - RecupererTaillePalette()) / 100 + RecupererTaillePalette();
                    }
                    else
                    {
                        // Too small: the window is pinned to its minimum size, and zoomCoef is
                        // recomputed from MinHeight, so the stored percentage matches the size
                        // actually shown.
                        MdiChild.Height = MdiChild.MinHeight + SystemParameters.CaptionHeight;
                        MdiChild.Width = MdiChild.MinWidth;
                        zoomCoef = MdiChild.MinHeight / Height100PerDisplay * 100;
                    }
                }
                OnPropertyChanged("ZoomCoef");
            }
        }

        #endregion
        #region constructeur
        /// <summary>
        /// Throws FormatException when the model is not an ImageIR. The remaining steps are
        /// ordered: the cache is seeded before the calculations view model that receives it, and
        /// the property table and existing shapes are built before the global notification.
        /// </summary>
        public ImageIRViewModel(ImageModel image, MainViewModel mainVM)
            : base(image, mainVM)
        {
            imageIR = image as ImageIR;
            if (imageIR == null)
            {
                throw new FormatException("image n'est pas au format ImageIR !");
            }
            
            grandeursPhysiquesVM = new GrandeursPhysiquesViewModel(imageIR);

            // Array.Copy over the full Length copies a rectangular array element by element into a
            // new array. The cache entry is therefore a separate table from the model's current
            // one.
            float[,] temperatures = new float[imageIR.TemperaturesActuelles.GetLength(0), imageIR.TemperaturesActuelles.GetLength(1)];
            Array.Copy(imageIR.TemperaturesActuelles, temperatures, imageIR.TemperaturesActuelles.Length);

            GrandeursPhysiques gpActuelles = new GrandeursPhysiques(imageIR.GrandeursPhysiquesActuelles);

            // The cache holds only tables without a temperature correction, so an image from a
            // report saved with a correction gets no first entry.
            if (imageIR.TempCorrection == 0)
                CacheGrandeursPhysiques.Add(gpActuelles, temperatures);
           
            // The class subscribes to its own notifications so the histogram follows palette and
            // range changes. The plot is still null here, so notifications raised during
            // construction do nothing to it.
            this.PropertyChanged += new PropertyChangedEventHandler(propertyChangedFunction);
            formeCanvasViewModel = new FormeCanvasViewModel(this);
            urlIcon = @"pack://application:,,,/WeldaTix;component/Ressources/Icones/image.png";
            
            // Replaces the extension of the image's local path with .wav, so img01.bmp gives
            // img01.wav. A path without an extension gets .wav appended.
            wavPath = this.Uri.LocalPath.Substring(0, this.Uri.LocalPath.Length - Path.GetExtension(this.Uri.LocalPath).Length) + ".wav";
            ListeFormeViewModel.CollectionChanged += this.MainViewModel.RapViewModel.RessourceTabViewModel.UpdateBindingGrapheList;            
            historique = new UndoRedo(this);            
            creeListeProprieteAAfficher();
            // Creates view models for shapes already stored in the model, without adding them to
            // the model again.
            if (imageIR.Formes.Count > 0)
            { CompleteListeForme(imageIR.Formes); }

            // An empty property name tells WPF bindings that every property of this object
            // changed.
            OnPropertyChanged(string.Empty);
            // Built last because it needs the cache made above and the camera temperature range.
            this.calculsGrandeursPhysiquesViewModel = new CalculsGrandeursPhysiquesViewModel(this, CacheGrandeursPhysiques, GrandeursPhysiquesInitiales, imageIR.ChunkImgc.Donnees, imageIR.TempMinCamera, imageIR.TempMaxCamera);
            tabBluetooth = new TabBluetoothViewModel(this);
        }
        #endregion
        #region verification dimension image

        /// <summary>
        /// Uses the same fit test as the ZoomCoef setter and also rejects zooms above ZoomCoefMax.
        /// It returns false when no window exists.
        /// </summary>
        public override bool CanDoZoom(double zoom)
        {
            if (MdiChild != null)
            {
                if (zoom > ZoomCoefMax)
                {
                    return false;
                }
                else
                {
                    if (MdiChild.MinHeight < zoom * Height100PerDisplay / 100.0
                        && MdiChild.MinWidth - RecupererTaillePalette() < zoom * (Width100PerDisplay - RecupererTaillePalette()) / 100.0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Stores the display size that counts as 100 percent, then resets the zoom.
        /// </summary>
        public override void SetHeightWidth100Percent(double height, double width)
        {
            this.height100PerDisplay = height;
            this.width100PerDisplay = width;

            // The field is written first because the ZoomCoef setter assigns only when a window
            // exists; this way 100 holds even without one, and the property call then resizes and
            // notifies.
            zoomCoef = 100;
            ZoomCoef = 100;
        }
        #endregion
        #region méthode
        /// <summary>
        /// Width of the palette zone when the window content is a FenetreReleveView, otherwise 0.
        /// Any exception, including the one raised when MdiChild is null, also yields 0.
        /// </summary>
        private double RecupererTaillePalette()
        {
            try
            {
                FenetreReleveView fenetreReleve = this.MdiChild.Content as FenetreReleveView;
                if (fenetreReleve != null)
                {
                    return fenetreReleve.ZonePalette.ActualWidth;
                }
                return 0;     
                           
            }
            catch { return 0; }

        }
        /// <summary>
        /// Picks a view model by the model's runtime type; models of other types are skipped. The
        /// first matching test wins, so a model deriving from two listed types gets the view model
        /// of the earlier test.
        /// </summary>
        private void CompleteListeForme(List<FormeModel> listFormeModel)
        {
            foreach (FormeModel formeModel in listFormeModel)
            {
                FormeViewModel formeVM;
                if (formeModel is EllipseModel)
                {
                    formeVM = new EllipseViewModel(this, formeModel);
                    ListeFormeViewModel.Add(formeVM);
                }
                else if (formeModel is RectangleModel)
                {
                    formeVM = new RectangleViewModel(this, formeModel);
                    ListeFormeViewModel.Add(formeVM);
                }
                else if (formeModel is PolylineModel)
                {
                    formeVM = new PolylineViewModel(this, formeModel);
                    ListeFormeViewModel.Add(formeVM);
                }
                else if (formeModel is PolygoneModel)
                {
                    formeVM = new PolygoneViewModel(this, formeModel);
                    ListeFormeViewModel.Add(formeVM);
                }
                else if (formeModel is PointModel)
                {
                    formeVM = new PointViewModel(this, formeModel);
                    ListeFormeViewModel.Add(formeVM);
                }
            }
        }

        /// <summary>
        /// Rows for the property table. Each Path is a binding path relative to this view model,
        /// Nom is a localized label, and the converter formats the value in the current unit.
        /// </summary>
        private void creeListeProprieteAAfficher()
        {
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "NomImage", Nom = this.MainViewModel.RmReleve.GetString("NomDeLImage") });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMin", Nom = this.MainViewModel.RmReleve.GetString("TempératureMinimale"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMax", Nom = this.MainViewModel.RmReleve.GetString("TempératureMaximale"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMoy", Nom = this.MainViewModel.RmReleve.GetString("TempératureMoyenne"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.Emissivite", Nom = this.MainViewModel.RmReleve.GetString("Emissivite"), Converter = new EmissiviteConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.Humidite", Nom = this.MainViewModel.RmReleve.GetString("Humidité"), Converter = new HumiditeConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.TempAmbiante", Nom = this.MainViewModel.RmReleve.GetString("TempératureAmbiante"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.DistanceEffective", Nom = this.MainViewModel.RmReleve.GetString("DistanceEffective"), Converter = new DistanceConverter() });
        }
        #endregion
        #region methode / action
        /// <summary>
        /// Runs for every property notification of this object and only acts once a histogram
        /// exists. A TempMin or TempMax change does both steps: it recolours the old bars, then
        /// rebuilds the whole plot because the bin ranges moved.
        /// </summary>
        private void propertyChangedFunction(object sender, PropertyChangedEventArgs e)
        {
            if (this.plotDistributionTemperature != null)
            {
                if (e.PropertyName == "NumeroPalette" || e.PropertyName == "BitmapPalette" || e.PropertyName == "TempMin" || e.PropertyName == "TempMax")
                {
                    MAJColorsPlotDistributionTemperature();
                }
            }
            if (this.plotDistributionTemperature != null)
            {
                if (e.PropertyName == "TempMin" || e.PropertyName == "TempMax")
                {
                    
                    GenererPlotDistributionTemperature();
                }
            }
        }
        /// <summary>
        /// The model rebuilds its bitmap; ApercuImage is then notified so the preview binding
        /// re-reads it.
        /// </summary>
        public void RecalculerBitmap()
        {
            imageIR.RecalculerBitmap();
            OnPropertyChanged("ApercuImage");          
        }
        /// <summary>
        /// Recomputes the displayed table, then the statistics and their notifications, then the
        /// bitmap. The TempMin and TempMax notifications rebuild the histogram when one exists.
        /// </summary>
        public void MAJTemperaturesActuelles()
        {
            imageIR.CalculTemperaturesAffiche();
            CalculerStatMateriel();
            RecalculerBitmap();
        }
        /// <summary>
        /// Same sequence as MAJTemperaturesActuelles, but the model computes the displayed table
        /// for the shape being dragged.
        /// </summary>
        public void MAJTemperaturesActuellesFormeDragStarted(FormeViewModel formeVM)
        {
            imageIR.CalculTemperaturesAfficheFormeDragStarted(formeVM.FormeModel);
            CalculerStatMateriel();
            RecalculerBitmap();
        }
        /// <summary>
        /// Replaces the plot through the property setter, which notifies the view, then adds axes,
        /// series and annotations. Later code relies on Series[0] being the bars and on
        /// Annotations[0] and [1] being the min and max lines.
        /// </summary>
        public void GenererPlotDistributionTemperature()
        {
            PlotDistributionTemperature = new PlotModel();     
            GenererPlotDistributionTemperature_Axes();
            GenererPlotDistributionTemperature_Donnees();
            GenererPlotDistributionTemperature_Annotations();
        }
        private void GenererPlotDistributionTemperature_Axes()
        {
            //axe des abcisses
            CategoryAxis horizontalAxis = new CategoryAxis()
            {
                Title = this.MainViewModel.RmReleve.GetString("Temperature"),
                AbsoluteMinimum = 0,
                MinimumPadding = 0,
                GapWidth = 0,
                TickStyle = OxyPlot.Axes.TickStyle.None,
                Position = AxisPosition.Bottom,
                IsZoomEnabled=false
                
            };
            TemperatureConverter converter = new TemperatureConverter();
            // The category axis has exactly nbBars labels: the first shows TempMin, the last shows
            // TempMax, and the nbBars - 2 in between are empty, so only the two ends are labelled.
            horizontalAxis.Labels.Add(converter.Convert(imageIR.TempMin, null, 2, CultureInfo.InvariantCulture).ToString());
            for (int i = 1; i < nbBars - 1; i++)
            {
                horizontalAxis.Labels.Add("");
            }
            horizontalAxis.Labels.Add(converter.Convert(imageIR.TempMax, null, 2, CultureInfo.InvariantCulture).ToString());
            
            PlotDistributionTemperature.Axes.Add(horizontalAxis);

            //axe des ordonnées
            LinearAxis verticalAxis = new LinearAxis()
            {
                Title = "%",
                AbsoluteMinimum = 0,
                MinimumPadding = 0,
                Position = AxisPosition.Left,
                TickStyle = OxyPlot.Axes.TickStyle.Outside,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                IsZoomEnabled = false
            };
            PlotDistributionTemperature.Axes.Add(verticalAxis);

        }
        /// <summary>
        /// Counts pixels of the displayed table into nbBars bins, colours each bin, then turns the
        /// counts into percentages of all counted pixels.
        /// </summary>
        private void GenererPlotDistributionTemperature_Donnees()
        {
            ColumnSeries distributionSeries = new ColumnSeries();
            List<ColumnItem> listColumnItem = new List<OxyPlot.Series.ColumnItem>();
            for (int i = 0; i < nbBars; i++)
            {
                listColumnItem.Add(new ColumnItem() { Value = 0 });
            }
            // The loop bounds come from the dimensions of TemperaturesActuelles, while the values
            // are read from TemperaturesAffiches at the same indices.
            for (int i = 0; i < TemperaturesActuelles.GetLength(0); i++)
            {
                for (int j = 0; j < TemperaturesActuelles.GetLength(1); j++)
                {
                    int numeroItem;
                    // Bin = floor((t - TempMin) * nbBars / (TempMax - TempMin)). With TempMin 20,
                    // TempMax 30 and t 25.1: 5.1 * 50 / 10 = 25.5, so bin 25. When the range is
                    // empty, every pixel goes to bin 0.
                    if (TempMax > TempMin)
                    {
                        numeroItem = (int)((TemperaturesAffiches[i, j] - TempMin) * nbBars / (TempMax - TempMin));
                    }
                    else
                    {
                        numeroItem = 0;
                    }
                    // t equal to TempMax gives exactly nbBars, one past the last bin, so it is
                    // moved into the last bar.
                    if (numeroItem == nbBars)
                    {
                        numeroItem = numeroItem - 1;
                    }
                    listColumnItem[numeroItem].Value += 1;
                }
            }
            int nbPixels = 0;
            foreach (var item in listColumnItem)
            {
                nbPixels = nbPixels + (int)item.Value;

            }
            int numeroBarre = 0;
            float temperature;
            foreach (ColumnItem colonne in listColumnItem)
            {
                // Each bar is coloured with the palette colour of the temperature at its centre,
                // so bar n covers TempMin + n*width up to TempMin + (n+1)*width and is sampled at
                // n + 0.5. With a 1 degree width and TempMin 20, bar 3 takes the colour of 23.5.
                temperature = ((TempMax - TempMin) / nbBars) * (numeroBarre + 0.5f) + TempMin;
                colonne.Color = Palette.ConvertCouleurToOxyColor(Palettes.CouleurTemperaturePalette(TempMin, TempMax, BorneInfPalette, BorneSupPalette, temperature, NumeroPalette, IsothermeMin, IsothermeMax, IsothermeOpacity, IsothermeColor));
                // Count becomes a percentage. In a 100 by 100 image, a bar holding 250 pixels
                // shows 2.5.
                colonne.Value = (colonne.Value / nbPixels) * 100;
                distributionSeries.Items.Add(colonne);
                numeroBarre++;
            }
            PlotDistributionTemperature.Series.Add(distributionSeries);
        }
        /// <summary>
        /// Adds the two vertical lines marking the palette bounds, in bar units on the category
        /// axis, with mouse handlers that let the user drag them to change AjustementMin and
        /// AjustementMax.
        /// </summary>
        private void GenererPlotDistributionTemperature_Annotations()
        {
            
            int zoomOnFocus = 4;
            float differenceDeTempParBar;
            int positionLigneMin;
            int positionLigneMax;

            // Degrees per bar; TempMin 20 and TempMax 30 give 0.2.
            differenceDeTempParBar = (TempMax - TempMin ) / (nbBars );
            // The min line sits on the first bar included: AjustementMin 22 gives (22 - 20) / 0.2
            // = 10.
            positionLigneMin = (int)((AjustementMin - TempMin) / differenceDeTempParBar);
            // The max line sits on the last bar included, hence the minus one: AjustementMax 30
            // gives 50 - 1 = 49.
            positionLigneMax = (int)((AjustementMax - TempMin) / differenceDeTempParBar) - 1;

            LineAnnotation ligneMin = new LineAnnotation();
            ligneMin.Type = LineAnnotationType.Vertical;
            ligneMin.Color = OxyColors.Red;
            ligneMin.ClipByYAxis = false;
            ligneMin.X = positionLigneMin;
            ligneMin.Text = this.MainViewModel.RmReleve.GetString("PaletteMinimum");
            ligneMin.TextColor = OxyColors.Red;

            LineAnnotation ligneMax = new LineAnnotation();
            ligneMax.Type = LineAnnotationType.Vertical;
            ligneMax.Color = OxyColors.Red;
            ligneMax.ClipByYAxis = false;
            ligneMax.X = positionLigneMax;
            ligneMax.Text = this.MainViewModel.RmReleve.GetString("PaletteMaximum");
            ligneMax.TextColor = OxyColors.Red;

            //ajout des event handler
            ligneMin.MouseDown += new EventHandler<OxyMouseDownEventArgs>((object s, OxyMouseDownEventArgs e) =>
            {
                // A left press thickens the line by zoomOnFocus and marks the event handled, so
                // OxyPlot sends the following move and release events to this annotation.
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    ligneMin.StrokeThickness = ligneMin.StrokeThickness * zoomOnFocus;
                    this.PlotDistributionTemperature.InvalidatePlot(false);
                    e.Handled = true;
                }
            });
            // Converts the mouse position to axis units and keeps the min line at 0 or above and
            // at least one unit left of the max line.
            ligneMin.MouseMove += new EventHandler<OxyMouseEventArgs>((object s, OxyMouseEventArgs e) =>
            {
                double pos = ligneMin.InverseTransform(e.Position).X;
                if (pos > ligneMax.X)
                {
                    pos = ligneMax.X - 1;
                }
                if (pos < 0)
                {
                    pos = 0;
                }
                ligneMin.X = pos;

                // The inverse of the placement formula: position 10.5 with 0.2 per bar and TempMin
                // 20 gives 22.1. The setter then notifies BitmapPalette, which recolours the bars,
                // and rebuilds the image.
                this.AjustementMin = (float)pos * differenceDeTempParBar + TempMin;
                this.PlotDistributionTemperature.InvalidatePlot(false);
                e.Handled = true;
            });
            // Divides the thickness by the same factor to undo the press.
            ligneMin.MouseUp += new EventHandler<OxyMouseEventArgs>((object s, OxyMouseEventArgs e) =>
            {
                ligneMin.StrokeThickness = ligneMin.StrokeThickness / zoomOnFocus;
                this.PlotDistributionTemperature.InvalidatePlot(false);
                e.Handled = true;
            });

            ligneMax.MouseDown += new EventHandler<OxyMouseDownEventArgs>((object s, OxyMouseDownEventArgs e) =>
            {
                if (e.ChangedButton == OxyMouseButton.Left)
                {
                    ligneMax.StrokeThickness = ligneMax.StrokeThickness * zoomOnFocus;
                    this.PlotDistributionTemperature.InvalidatePlot(false);
                    e.Handled = true;
                }
            });
            // The max line is kept at least one unit right of the min line and no further than the
            // last bar, nbBars - 1.
            ligneMax.MouseMove += new EventHandler<OxyMouseEventArgs>((object s, OxyMouseEventArgs e) =>
            {
                double pos = ligneMax.InverseTransform(e.Position).X;
                if (pos < ligneMin.X)
                {
                    pos = ligneMin.X + 1;
                }
                if (pos > (nbBars - 1))
                {
                    pos = (nbBars - 1);
                }
                ligneMax.X = pos;

                // Adds one bar because the line marks the last bar included: position 49 gives 50
                // * 0.2 + 20 = 30, the full top of the range.
                this.AjustementMax = (float)(pos+1) * differenceDeTempParBar + TempMin;
                this.PlotDistributionTemperature.InvalidatePlot(false);
                e.Handled = true;
            });
            ligneMax.MouseUp += new EventHandler<OxyMouseEventArgs>((object s, OxyMouseEventArgs e) =>
            {
                ligneMax.StrokeThickness = ligneMax.StrokeThickness / zoomOnFocus;
                this.PlotDistributionTemperature.InvalidatePlot(false);
                e.Handled = true;
            });

            // Added min first, then max; DoBornesPaletteAutomatiques and
            // CanDoBornesPaletteAutomatiques read them back by these indices.
            PlotDistributionTemperature.Annotations.Add(ligneMin);
            PlotDistributionTemperature.Annotations.Add(ligneMax);

        }
        /// <summary>
        /// Recolours the bars without recounting. The existing items keep their percentages, get
        /// new colours at their centre temperatures, and move into a fresh series that replaces
        /// Series[0].
        /// </summary>
        private void MAJColorsPlotDistributionTemperature()
        {
            ColumnSeries columnListOld = this.PlotDistributionTemperature.Series[0] as ColumnSeries;
            List<ColumnItem> listColumnItem = new List<ColumnItem>(columnListOld.Items);
            this.PlotDistributionTemperature.Series.RemoveAt(0);

            ColumnSeries newColumnSeries = new ColumnSeries();
            int i = 0;
            float temperature;
            foreach (ColumnItem column in listColumnItem)
            {
                
                temperature = ((TempMax - TempMin) / nbBars) * (i + 0.5f) + TempMin;
                column.Color = Palette.ConvertCouleurToOxyColor(Palettes.CouleurTemperaturePalette(TempMin, TempMax, BorneInfPalette, BorneSupPalette, temperature, NumeroPalette, IsothermeMin, IsothermeMax, IsothermeOpacity, IsothermeColor));
                newColumnSeries.Items.Add(column);
                i++;
            }
            
            this.PlotDistributionTemperature.Series.Add(newColumnSeries);
            // Passing true makes OxyPlot update its data, so the replaced series is redrawn.
            this.PlotDistributionTemperature.InvalidatePlot(true);
        }
        /// <summary>
        /// Resets the palette bounds to the full measured range, then puts the lines at the first
        /// and last bar. The annotations are removed and re-added in min, max order so that the
        /// indices used elsewhere stay valid.
        /// </summary>
        private void DoBornesPaletteAutomatiques()
        {
            AjustementMax = TempMax;
            AjustementMin = TempMin;
            LineAnnotation ligneMax = this.PlotDistributionTemperature.Annotations[1] as LineAnnotation;
            LineAnnotation ligneMin = this.PlotDistributionTemperature.Annotations[0] as LineAnnotation;
            PlotDistributionTemperature.Annotations.RemoveAt(1);
            PlotDistributionTemperature.Annotations.RemoveAt(0);
            ligneMax.X = nbBars - 1;
            ligneMin.X = 0;
            PlotDistributionTemperature.Annotations.Add(ligneMin);
            PlotDistributionTemperature.Annotations.Add(ligneMax);
            PlotDistributionTemperature.InvalidatePlot(true);
        }
        private void MAJExtremumPlotDistributionTemperature()
        {
            CategoryAxis horizontalAxis = this.plotDistributionTemperature.Axes[0] as CategoryAxis;
            TemperatureConverter converter = new TemperatureConverter();
            horizontalAxis.Labels[0] = converter.Convert(imageIR.TempMin, null, 2, CultureInfo.InvariantCulture).ToString();
            horizontalAxis.Labels[nbBars - 1] = converter.Convert(imageIR.TempMax, null, 2, CultureInfo.InvariantCulture).ToString();
        }
        /// <summary>
        /// Enabled only when both lines exist and at least one of them is away from its end of the
        /// range, that is, when the bounds are not already automatic.
        /// </summary>
        private bool CanDoBornesPaletteAutomatiques()
        {
            if (PlotDistributionTemperature.Annotations.Count == 2)
            {
                LineAnnotation ligneMax = this.PlotDistributionTemperature.Annotations[1] as LineAnnotation;
                LineAnnotation ligneMin = this.PlotDistributionTemperature.Annotations[0] as LineAnnotation;
                if (ligneMax.X != nbBars - 1 || ligneMin.X != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Shows the displayed temperature under the mouse. The canvas X coordinate is the column
        /// and Y is the row, and the table is indexed [row, column]. A pointer at (12.7, 30.2)
        /// reads [30, 12] and shows the value followed by " [12, 30] ".
        /// </summary>
        public void CalculCoordonnees(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            int iPointer ;
            int jPointer ;
            Point posPointer = Mouse.GetPosition(formeCanvasViewModel.FormeCanvas);
            iPointer = (int)posPointer.X;
            jPointer = (int)Mouse.GetPosition(formeCanvasViewModel.FormeCanvas).Y;
            TemperatureConverter converter = new TemperatureConverter();
            // Rows are checked against dimension 0 and columns against dimension 1. Any position
            // outside the table clears the text, which hides the pointer.
            if (jPointer < imageIR.TemperaturesAffiches.GetLength(0) && iPointer < imageIR.TemperaturesAffiches.GetLength(1) && iPointer >= 0 && jPointer >= 0)
            {
                Pointeur = converter.Convert(imageIR.TemperaturesAffiches[jPointer, iPointer], null, 2, CultureInfo.InvariantCulture) + " [" + iPointer + ", " + jPointer + "] ";
            }
            else
            {
                Pointeur = "";
            }
        }
        /// <summary>
        /// Clearing the text when the mouse leaves makes PointeurVisibility fall back to Hidden.
        /// </summary>
        public void LeaveCalculCoordonnees(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            Pointeur = "";
        }
        /// <summary>
        /// Re-raises every temperature-valued property so converters render them in the new unit,
        /// then forwards the change to each shape. The TempMin and TempMax notifications also
        /// rebuild the histogram when it exists.
        /// </summary>
        public void UniteTemperatureMiseAJours()
        {
            OnPropertyChanged("GrandeursPhysiquesActuelles");
            OnPropertyChanged("AjustementMax");
            OnPropertyChanged("AjustementMin");
            OnPropertyChanged("IsothermeMin");
            OnPropertyChanged("IsothermeMax");
            OnPropertyChanged("BorneSupPalette");
            OnPropertyChanged("BorneInfPalette");
            OnPropertyChanged("TempMax");
            OnPropertyChanged("TempMin");
            OnPropertyChanged("TempMoy");
            OnPropertyChanged("TempCorrection");
            foreach (FormeViewModel formeVM in ListeFormeViewModel)
            {
                formeVM.UniteTemperatureMiseAJours();
            }
        }
        /// <summary>
        /// Distance values live only in the physical quantities and in the shapes, so only those
        /// are refreshed.
        /// </summary>
        public void UniteDistanceMiseAJours()
        {
            OnPropertyChanged("GrandeursPhysiquesActuelles");
            foreach (FormeViewModel formeVM in ListeFormeViewModel)
            {
                formeVM.UniteDistanceMiseAJours();
            }
        }
        /// <summary>
        /// Acts only for a .bmp image, compared case-insensitively, that has a .wav beside it. The
        /// same press alternates between play and stop according to playerIsPlaying.
        /// </summary>
        private void DoLecteurAudio()
        {

            string fullPath = Uri.LocalPath;
            string extension = Path.GetExtension(fullPath);
            if (extension.ToLower().Equals(".bmp") && System.IO.File.Exists(wavPath))
            {
                if (player == null)
                {
                    player = new MediaPlayer();
                    player.MediaEnded += new EventHandler(DoMediaEnded);
                }
                    
                try
                {
                    if (playerIsPlaying == false)
                    {
                        // The file is reopened on each start, so playback always begins at its
                        // start. A failure to open or play shows the localized unsupported-format
                        // message and leaves the state as it was.
                        player.Open(new Uri(WavPath));
                        player.Play();
                        playerIsPlaying = true;
                        OnPropertyChanged("IconePlayer");
                    }
                    else
                    {
                        player.Stop();
                        playerIsPlaying = false;
                        OnPropertyChanged("IconePlayer");
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show(this.MainViewModel.RmReleve.GetString("FormatFichierWAWNonPrisEnCharge"));
                }

            }
            
        }
        /// <summary>
        /// Raised by the player at the end of the file; resets the state so the icon returns to the
        /// speaker and the next press plays again.
        /// </summary>
        private void DoMediaEnded(object sender, EventArgs e)
        {
            playerIsPlaying = false;
            OnPropertyChanged("IconePlayer");
        }
        /// <summary>
        /// Uses the same test as DoLecteurAudio, so the command is disabled whenever a press would
        /// do nothing.
        /// </summary>
        public bool CanDoLecteurAudio()
        {
           string fullPath = Uri.LocalPath;
           string extension = Path.GetExtension(fullPath);
           if (extension.ToLower().Equals(".bmp"))
            {
                if (System.IO.File.Exists(WavPath))
                {
                    return true;
                }            
           }
            return false;
        }
        public void AjouterForme(FormeViewModel formeVM)
        {
            // Adding to the collection fires CollectionChanged, which the constructor wired to the
            // report's graph list.
            ListeFormeViewModel.Add(formeVM);
            // Une forme dessinée est déjà la cible des champs (DoGrandeursPhysiques) avant d'être dans
            // la liste, qui refusait alors de la sélectionner : la liste des cibles la montre maintenant.
            GrandeurPhysiqueReleveView vueGrandeurs = MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView;
            if (System.Windows.Data.BindingOperations.GetBinding(vueGrandeurs.ChampEmissivite, System.Windows.Controls.TextBox.TextProperty)?.Source == formeVM)
                vueGrandeurs.selectionCible.SelectedItem = formeVM;
            // The model list is updated after the view model list; SupprimerForme removes from
            // both in the same order.
            ImageIR.Formes.Add(formeVM.FormeModel);
            ScreenshotImageFormesRefresh = true;
        }
        /// <summary>
        /// Removes the shape from both lists, then from the graphs of every report inspection whose
        /// image view model is this shape's image.
        /// </summary>
        public void SupprimerForme(FormeViewModel formeVM)
        {
            ListeFormeViewModel.Remove(formeVM);
            ImageIR.Formes.Remove(formeVM.FormeModel);
            foreach (InspectionViewModel inspection in this.MainViewModel.RapViewModel.ListeInspectionViewModel)
            {
                if (inspection.ImageIRViewModel == formeVM.ImageIR)
                {
                    inspection.Graphes.Remove(formeVM);
                }
            }
            ScreenshotImageFormesRefresh = true;
        }
        /// <summary>
        /// Full refresh after the temperatures change as a whole. The adjustment and isotherm
        /// windows are closed and dropped, and the histogram is discarded so its next read rebuilds
        /// it from the new range.
        /// </summary>
        public void MiseAJoursDeTout()
        {
            MAJTemperaturesActuelles();
            if (this.fenetreAjustement != null)
            {
                fenetreAjustement.Close();
            }
            this.fenetreAjustement = null;
            // The field is cleared directly, so the isotherm setters below skip histogram work in
            // the handler.
            this.plotDistributionTemperature = null;
            if (fenetreIsotherme != null)
            {
                this.fenetreIsotherme.Close();
            }
            this.fenetreIsotherme = null;
            IsothermeMax = TempMax;
            // The lower isotherm limit is the midpoint between maximum and mean: TempMax 40 and
            // TempMoy 30 give 35.
            IsothermeMin = (TempMax + TempMoy) / 2;
            IsothermeOpacity = 0; //isotherme est invisible par défaut
            OnPropertyChanged(string.Empty);
            ScreenshotImageFormesRefresh = true;
        }
        /// <summary>
        /// The model recomputes its statistics, then every property derived from them is notified,
        /// including the extreme points and the palette image.
        /// </summary>
        public void CalculerStatMateriel()
        {
            imageIR.CalculerStatImageIR();
            
            OnPropertyChanged("TempMax");
            OnPropertyChanged("TempMin");
            OnPropertyChanged("TempMoy");
            OnPropertyChanged("AjustementMin");
            OnPropertyChanged("AjustementMax");
            OnPropertyChanged("BorneSupPalette");
            OnPropertyChanged("BorneInfPalette");
            OnPropertyChanged("BitmapPalette");
            OnPropertyChanged("TempMaxPoint");
            OnPropertyChanged("TempMinPoint");
        }
        /// <summary>
        /// Switches the physical-quantities panel to this image unless the first target entry is
        /// already selected. The optional animation fades the panel background between two colours
        /// over two seconds.
        /// </summary>
        public void DoGrandeursPhysiques(bool annimation = true)
        {
            if (this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.selectionCible.SelectedIndex != 0)
            {
                this.MainViewModel.RelViewModel.DoChangerCibleGrandeursPhysiques(this);
            }
            if (annimation)
            {
                ColorAnimation animation = new ColorAnimation();
                //animation de la couleur pour l'onglet des grandeurs physiques
                animation.To = (Color)ColorConverter.ConvertFromString("#f8fafc");
                animation.From = (Color)ColorConverter.ConvertFromString("#ffdfb1");
                animation.Duration = new Duration(TimeSpan.FromSeconds(2));
                this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.GroupBox.Background.BeginAnimation(SolidColorBrush.ColorProperty, animation);
            }
        }

        /// <summary>
        /// Null counts as off, so the first press on an unset opacity sets it fully opaque at 255;
        /// any positive value goes to 0.
        /// </summary>
        public void DoIsothermeOpacitySwitch()
        {
            if (IsothermeOpacity != null && IsothermeOpacity > 0)
            {
                this.IsothermeOpacity = 0;
            }
            else
            {
                this.IsothermeOpacity = 255;
            }
        } 

        #endregion
    }
}
