/*
 * Base view model for a shape drawn on an infrared image. It ties a shape model to the image view
 * model and seeds the shape with the image's physical settings. A calculation view model fills a
 * temperature array the size of the image, from which the shape's statistics are computed. It also
 * subscribes to the image's PropertyChanged, so that a change to the image temperatures recomputes
 * the covered points and then the image's own temperatures. Subclasses supply graph generation and
 * mouse-driven creation. The base class exposes lazily created commands for the graph, temperature
 * export, physical settings, deletion and name placement.
 */
using WeldaTix.Model.Formes;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System.Collections.ObjectModel;
using WeldaTix.Model;
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using OxyPlot;
using System.Windows.Data;
using System.Windows.Media;
using MathNet.Numerics.LinearAlgebra.Single;
using System.IO;
using OxyPlot.Wpf;
using Microsoft.Win32;
using WeldaTix.ViewModel.Converter;
using WeldaTix.Model.Images;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Windows.Controls;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Subclasses must implement graph generation, its availability check, mouse-move creation and
    /// visual creation. Everything else is shared here, and some methods branch on the concrete
    /// subclass type.
    /// </summary>
    internal abstract class FormeViewModel : MdiChildViewModel, IMaterielViewModel
    {
        #region Attributs

        /// <summary>
        /// Shape model that holds the points, temperature array and statistics. It is also wrapped
        /// by the GrandeursPhysiquesViewModel built in the constructor, so both objects read and
        /// write the same model.
        /// </summary>
        protected FormeModel formeModel;
        /// <summary>
        /// Rows of the properties table. They are filled once by CreeListeProprieteAAfficher at the
        /// end of the constructor, and each row holds a binding path relative to this view model.
        /// </summary>
        protected ObservableCollection<ligneTableau> listeProprieteAAfficher = new ObservableCollection<ligneTableau>();

        /// <summary>
        /// Physical settings wrapper around formeModel, created first in the constructor because
        /// the settings copies go through it.
        /// </summary>
        private GrandeursPhysiquesViewModel grandeursPhysiquesActuelles;

        /// <summary>
        /// View control of the shape. It is assigned after construction through FormeVue, whose
        /// setter also installs the ZIndex binding.
        /// </summary>
        protected FormeContentControlView formeVue;
        protected ImageIRViewModel imageIR;

        /// <summary>
        /// Not assigned in this class. Icone builds a Uri from it, so it must hold a valid absolute
        /// URI before Icone is read.
        /// </summary>
        protected string urlIcon;

        /// <summary>
        /// Command fields start null and are each created on first read of their property, then
        /// reused.
        /// </summary>
        private ICommand genererGraphique;
        private ICommand exporterTemperaturesTXT;
        private ICommand exporterTemperaturesCSV;
        private ICommand grandeursPhysiques;
        private ICommand supprimerForme;


        /// <summary>
        /// Null means no graph is currently open. MAJGraphe relies on this to decide whether to
        /// rebuild, and DoFermerGraphique resets it to null.
        /// </summary>
        protected PlotModel modelGraphiqueForme;
        /// <summary>
        /// Stored value only; the matching change notification is raised by PropertyChangedFunction
        /// after the covered points are recomputed.
        /// </summary>
        private bool calculPoints;
        private Visibility editableVisible;
        /// <summary>
        /// Recomputes the shape's temperature array from the image's cache, initial settings, raw
        /// chunk data and camera range.
        /// </summary>
        private CalculsGrandeursPhysiquesViewModel calculsGrandeursPhysiquesViewModel;

        #region Gestion ContextMenu

        /// <summary>
        /// Parameterised command for the name label position, built lazily like the others.
        /// </summary>
        private ICommand positionNom;

        #endregion

        #endregion

        #region Methodes abstraites

        /// <summary>
        /// Run by the GenererGraphique command, which uses CanDoGenererGraphique as its
        /// availability check.
        /// </summary>
        public abstract void DoGenererGraphique();
        protected abstract bool CanDoGenererGraphique();

        public abstract void CreateFormeMove(MouseEventArgs e);
        public abstract void CreerVisuel();

        #endregion

        #region Constructeurs

        /// <summary>
        /// With formeModelDejaCree false, the model is new: it gets the image's settings, a fresh
        /// temperature array and computed statistics. With true, the model's stored values are
        /// kept, and temperatures are computed only when the model has none.
        /// </summary>
        public FormeViewModel(FormeModel formeModel, ImageIRViewModel imageIR, bool formeModelDejaCree = false)
        {
            // Creation des models
            this.formeModel = formeModel;
            // Built before anything else because the settings assignments below write through this
            // wrapper into formeModel.
            this.grandeursPhysiquesActuelles = new GrandeursPhysiquesViewModel(this.formeModel);
            this.imageIR = imageIR;

            // Case of a new model: the image reference and settings are copied from the image, and
            // the temperature array is allocated with the image's dimensions.
            if (!formeModelDejaCree)
            {
                // Valeurs du models forme sont pas encore definies

                // Mise a jour des grandeurs Physique du modele Forme
                this.formeModel.ImageIR = imageIR.ImageIR;
                // These four settings come from the image's current values, not its initial ones,
                // so a new shape starts with whatever the user last set on the image.
                this.GrandeursPhysiquesActuelles.Emissivite = imageIR.GrandeursPhysiquesActuelles.Emissivite;
                this.GrandeursPhysiquesActuelles.Humidite = imageIR.GrandeursPhysiquesActuelles.Humidite;
                this.GrandeursPhysiquesActuelles.TempAmbiante = imageIR.GrandeursPhysiquesActuelles.TempAmbiante;
                this.GrandeursPhysiquesActuelles.DistanceEffective = imageIR.GrandeursPhysiquesActuelles.DistanceEffective;

                // Calcul du tableau de température
                this.formeModel.TemperaturesActuelles = new float[imageIR.TemperaturesActuelles.GetLength(0), imageIR.TemperaturesActuelles.GetLength(1)];


                // The calculation view model must exist before ReCalculerTableauTemperature is
                // called just below.
                this.calculsGrandeursPhysiquesViewModel = new CalculsGrandeursPhysiquesViewModel(this, imageIR.CacheGrandeursPhysiques,
                   imageIR.GrandeursPhysiquesInitiales, imageIR.ImageIR.ChunkImgc.Donnees,
                   imageIR.ImageIR.TempMinCamera,imageIR.ImageIR.TempMaxCamera);

                // The temperature array is filled before the statistics are computed, because
                // RecalculerStat works on it.
                this.CalculsGrandeursPhysiquesViewModel.ReCalculerTableauTemperature();
                this.CalculerStatMateriel();
            }
            else
            {
                // Sinon Valeurs du model Forme sont deja défini
                // donc pas besoin de les calculer

                // Mise a Jours de la liaison entre FormeModel et GrandeursPhysiques
                this.GrandeursPhysiquesActuelles.MaterielModel = this.formeModel;

                // Same construction as for a new model; an existing model still needs it for later
                // recalculations.
                this.calculsGrandeursPhysiquesViewModel = new CalculsGrandeursPhysiquesViewModel(this, imageIR.CacheGrandeursPhysiques,
                     imageIR.GrandeursPhysiquesInitiales, imageIR.ImageIR.ChunkImgc.Donnees,
                     imageIR.ImageIR.TempMinCamera,imageIR.ImageIR.TempMaxCamera);

                // A loaded model that already has temperatures keeps them and its statistics
                // unchanged. Only a missing array is allocated, filled and summarised.
                if (this.formeModel.TemperaturesActuelles == null)
                {
                    // Calcul éventuellement du tableau de température pour pouvoir le modifier
                    this.formeModel.TemperaturesActuelles = new float[imageIR.TemperaturesActuelles.GetLength(0), imageIR.TemperaturesActuelles.GetLength(1)];
                    this.CalculsGrandeursPhysiquesViewModel.ReCalculerTableauTemperature();
                    this.CalculerStatMateriel();
                }
            }

            // The rows are built after the model is complete. The subscription to the image's
            // PropertyChanged comes last, so no image change is handled while the shape is half
            // built.
            this.CreeListeProprieteAAfficher();

            // Surveillance de changement dans les grandeurs physiques générales actuelles
            this.ImageIR.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedFunction);
        }

        #endregion

        #region Getters/Setters

        /// <summary>
        /// Indexed as [row, column], that is [Y, X], as the export code reads it.
        /// </summary>
        public float[,] TemperaturesActuelles => this.formeModel.TemperaturesActuelles;

        /// <summary>
        /// FormeVue binds Panel.ZIndex of the view into this property with OneWayToSource, so the
        /// view's stacking value is what reaches this setter.
        /// </summary>
        public int ZIndex
        {
            get { return this.FormeModel.ZIndex; }
            set
            {
                // The model is updated before the image is told, so the image's refresh already
                // sees the new stacking order.
                this.FormeModel.ZIndex = value;
                this.ImageIR.MAJTemperaturesActuellesFormeDragStarted(this);
                this.OnPropertyChanged("ZIndex");
            }
        }

        public ObservableCollection<ligneTableau> ListeProprieteAAfficher { get => this.listeProprieteAAfficher; }

        public FormeModel FormeModel { get => this.formeModel; }

        public ImageIRViewModel ImageIR => this.imageIR;

        /// <summary>
        /// Read straight from the model and may be null; the export checks guard against that.
        /// </summary>
        public List<PointInt> ListePoint => this.formeModel.ListePoint;

        #region Get/Set de l'éditable

        /// <summary>
        /// Always executable; deletion goes through the image's shape canvas view model.
        /// </summary>
        public ICommand SupprimerForme
        {
            get
            {
                if (this.supprimerForme == null)
                {
                    supprimerForme = new RelayCommand(
                        () => DoSupprimerForme(),
                        () => true
                     );
                }
                return supprimerForme;
            }
        }

        public string Nom
        {
            get => this.formeModel.Nom;
            set
            {
                this.formeModel.Nom = value;
                this.OnPropertyChanged("Nom");
            }
        }

        public GrandeursPhysiquesViewModel GrandeursPhysiquesActuelles => this.grandeursPhysiquesActuelles;
        #endregion

        #region Get/Set de la représentation

        /// <summary>
        /// Availability of the graph is left to each subclass through CanDoGenererGraphique.
        /// </summary>
        public ICommand GenererGraphique
        {
            get
            {
                if (this.genererGraphique == null)
                {
                    this.genererGraphique = new RelayCommand(
                        () => DoGenererGraphique(),
                        () => CanDoGenererGraphique()
                    );
                }
                return this.genererGraphique;
            }
        }

        /// <summary>
        /// The TXT and CSV commands run the same export with the same line format. Only the default
        /// extension and which filter is listed first differ.
        /// </summary>
        public ICommand ExporterTemperaturesTXT
        {
            get
            {
                if (this.exporterTemperaturesTXT == null)
                {
                    this.exporterTemperaturesTXT = new RelayCommand(
                        () => DoExporterTemperatures(false),
                        () => CanDoExporterTemperatures()
                    );
                }
                return this.exporterTemperaturesTXT;
            }
        }

        public ICommand ExporterTemperaturesCSV
        {
            get
            {
                if (this.exporterTemperaturesCSV == null)
                {
                    this.exporterTemperaturesCSV = new RelayCommand(
                        () => DoExporterTemperatures(true),
                        () => CanDoExporterTemperatures()
                    );
                }
                return this.exporterTemperaturesCSV;
            }
        }

        /// <summary>
        /// Always executable; it calls DoGrandeursPhysiques with the animation enabled.
        /// </summary>
        public ICommand GrandeursPhysiques
        {
            get
            {
                if (this.grandeursPhysiques == null)
                {
                    this.grandeursPhysiques = new RelayCommand(
                        () => DoGrandeursPhysiques(),
                        () => true
                    );
                }
                return this.grandeursPhysiques;
            }
        }

        /// <summary>
        /// The setter notifies bindings, but DoFermerGraphique clears the field directly, so
        /// closing the graph raises no notification.
        /// </summary>
        public PlotModel ModelGraphiqueForme
        {
            get => this.modelGraphiqueForme;
            set
            {
                this.modelGraphiqueForme = value;
                this.OnPropertyChanged("ModelGraphiqueForme");
            }
        }

        /// <summary>
        /// Copie superficielle d'un élément de graphique, détachée de son PlotModel pour pouvoir
        /// être ajoutée à un autre.
        /// </summary>
        private static T CopierElement<T>(T element) where T : Element
        {
            // MemberwiseClone is protected, so it is reached through reflection. The copy is
            // shallow: the copy and the original share any referenced objects, such as series
            // data.
            T copie = (T)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(element, null);
            // The Parent link copied from the original is cleared so that the new PlotModel will
            // accept the element.
            typeof(Element).GetProperty("Parent").SetValue(copie, null);
            return copie;
        }

        /// <summary>
        /// This builds a new PlotModel on every get, with copies of the axes, series and
        /// annotations of ModelGraphiqueForme (OxyPlot 2 lets an element belong to one model
        /// only). Only the background, margins and font size differ. A ModelGraphiqueForme
        /// released by closing the graph window is built again first.
        /// </summary>
        public PlotModel ModelGraphiqueFormeAnalyse
        {
            get
            {
                // GenerateGrapheModel dispatches by subclass. It builds the model for surfaces and
                // polylines only.
                if (ModelGraphiqueForme == null)
                    GenerateGrapheModel();
                // Transparent background, zero margins and a smaller default font suit the
                // embedded analysis view; the title, type and legend visibility come from the
                // source model.
                PlotModel copieModele = new PlotModel
                {
                    Background = OxyColor.FromArgb(0, 0, 0, 0),
                    Title = ModelGraphiqueForme.Title,
                    PlotType = ModelGraphiqueForme.PlotType,
                    AxisTierDistance = ModelGraphiqueForme.AxisTierDistance,
                    IsLegendVisible = ModelGraphiqueForme.IsLegendVisible,
                    Subtitle = ModelGraphiqueForme.Subtitle,
                    DefaultFontSize = 10,
                    LegendMargin = 0,
                    PlotMargins = new OxyThickness(0, 0, 0, 0)
                };
                // Axes, annotations and series are each copied so that the source model keeps its
                // own elements and can stay displayed in its window.
                foreach (Axis axe in ModelGraphiqueForme.Axes) copieModele.Axes.Add(CopierElement(axe));
                foreach (OxyPlot.Annotations.Annotation annotation in ModelGraphiqueForme.Annotations) copieModele.Annotations.Add(CopierElement(annotation));
                foreach (Series serie in ModelGraphiqueForme.Series) copieModele.Series.Add(CopierElement(serie));

                return copieModele;
            }
        }

        /// <summary>
        /// Raw values from the model; the properties table converts them for display through
        /// TemperatureConverter.
        /// </summary>
        public float TempMin
        {
            get { return this.formeModel.TempMin; }
        }

        public float TempMax
        {
            get { return this.formeModel.TempMax; }
        }

        public float TempMoy
        {
            get { return this.formeModel.TempMoy; }
        }

        /// <summary>
        /// No notification here; PropertyChangedFunction raises it instead.
        /// </summary>
        public bool CalculPoints
        {
            get => this.calculPoints;
            set
            {
                this.calculPoints = value;
            }
        }

        

        /// <summary>
        /// Notifies only on a real change, so setting the same visibility again triggers no binding
        /// update.
        /// </summary>
        public Visibility EditableVisible
        {
            get => this.editableVisible;
            set
            {
                if (value != this.editableVisible)
                {
                    this.editableVisible = value;
                    this.OnPropertyChanged("EditableVisible");
                }
            }
        }

        /// <summary>
        /// A new binding is set on every assignment, replacing the previous one on the new view.
        /// </summary>
        public FormeContentControlView FormeVue
        {
            get { return this.formeVue; }
            set
            {
                this.formeVue = value;
                this.OnPropertyChanged("FormeVue");

                //Mise en place du binding pour le zIndex sinon la forme ne s'affiche jamais !!!!!
                Binding zIndexBinding = new Binding("ZIndex");
                zIndexBinding.Source = this;
                // OneWayToSource sends the view's Panel.ZIndex into this view model's ZIndex, and
                // never the other way.
                zIndexBinding.Mode = BindingMode.OneWayToSource;
                this.FormeVue.SetBinding(Panel.ZIndexProperty, zIndexBinding);
            }
        }

        /// <summary>
        /// A new BitmapImage is created on every read; the Uri constructor throws if urlIcon is
        /// null or not an absolute URI.
        /// </summary>
        public BitmapImage Icone
        {
            get
            {
                return new BitmapImage(new Uri(this.urlIcon));
            }
        }

        public CalculsGrandeursPhysiquesViewModel CalculsGrandeursPhysiquesViewModel => this.calculsGrandeursPhysiquesViewModel;
        #endregion

        #region Gestion ContextMenu

        /// <summary>
        /// The parameter is compared as a string by DoChangerPositionNom: "0", "1" and "2" choose a
        /// placement, and any other value falls to the default.
        /// </summary>
        public ICommand PositionNom
        {
            get
            {
                if (this.positionNom == null)
                {

                    this.positionNom = new RelayCommand1Parameter(
                        (param) => DoChangerPositionNom(param),
                        (param) => true
                    );
                }
                return this.positionNom;
            }
        }

        #endregion


        #endregion

        #region Methodes

        /// <summary>
        /// Permet de recalculer les points recouvert en fonction de la forme actuelle
        /// </summary>
        public void CalculPointsRecouvert()
        {
            // The model recomputes its covered points first, then bindings on ListePoint are told
            // to read the new list.
            this.FormeModel.CalculPointsRecouvert();
            this.OnPropertyChanged("ListePoint");
        }

        private void DoSupprimerForme()
        {
            // Removal is delegated to the image's canvas view model, which receives this shape and
            // the flag true.
            imageIR.FormeCanvasViewModel.DeleteOne(this, true);
        }

        private void PropertyChangedFunction(object sender, PropertyChangedEventArgs e)
        {
            // Only TemperaturesActuelles matters here. The covered points are recomputed first,
            // and the image then recomputes its own temperatures using those points. A shape
            // removed from the image (deleted, or a polygon cancelled for lack of points) no
            // longer follows it.
            if (e.PropertyName.Equals("TemperaturesActuelles") && this.ImageIR.ListeFormeViewModel.Contains(this))
            {
                this.CalculPointsRecouvert();
                this.ImageIR.MAJTemperaturesActuelles();
                // Listeners on CalculPoints learn that the covered points have just been
                // recomputed.
                this.OnPropertyChanged("CalculPoints");
            }
        }

        /// <summary>
        /// Writes one line per covered point that falls inside the temperature array. The method
        /// does nothing unless there are at least two points, the same rule as
        /// CanDoExporterTemperatures.
        /// </summary>
        protected void DoExporterTemperatures(bool csv)
        {
            if (this.ListePoint != null && this.ListePoint.Count > 1)
            {
                SaveFileDialog fileExporterEmplacement = new SaveFileDialog();
                if (csv)
                {
                    fileExporterEmplacement.DefaultExt = ".csv";
                    // The first filter entry is the one selected by default, so each format lists
                    // its own type first.
                    fileExporterEmplacement.Filter = ImageIR.MainViewModel.RmReleve.GetString("FichierCSV") + " (*.csv)|*.csv|" + ImageIR.MainViewModel.RmReleve.GetString("FichierTXT") + " (*.txt)|*.txt";
                }
                else
                {
                    fileExporterEmplacement.DefaultExt = ".txt";
                    fileExporterEmplacement.Filter = ImageIR.MainViewModel.RmReleve.GetString("FichierTXT") + " (*.txt)|*.txt|" + ImageIR.MainViewModel.RmReleve.GetString("FichierCSV") + " (*.csv)|*.csv";
                }

                if (fileExporterEmplacement.ShowDialog() == true)
                {
                    try
                    {
                        String fileName = fileExporterEmplacement.FileName;
                        // StreamWriter on a path replaces any existing file with the same name.
                        using (StreamWriter writer = new StreamWriter(fileName))
                        {
                            // Header and data lines both use semicolons, so the TXT and CSV
                            // exports have identical content.
                            writer.WriteLine(ImageIR.MainViewModel.RmReleve.GetString("Coordonnées") + "; " + ImageIR.MainViewModel.RmReleve.GetString("Températures") + ";");
                            foreach (PointInt point in ListePoint)
                            {
                                // X is checked against dimension 1 (columns) and Y against
                                // dimension 0 (rows). With an array of 240 rows by 320 columns,
                                // point (319, 239) is written as "319-239;value;", while (320, 0)
                                // and (-1, 5) are skipped.
                                if (point.X >= 0 && point.Y >= 0 && point.X < this.TemperaturesActuelles.GetLength(1) && point.Y < this.TemperaturesActuelles.GetLength(0))
                                {
                                    var ligne = point.X + "-" + point.Y + ";";
                                    // The float is turned into text with the current culture, so
                                    // the decimal separator follows the system settings.
                                    ligne += this.TemperaturesActuelles[point.Y, point.X] + ";";
                                    writer.WriteLine(ligne);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(ImageIR.MainViewModel.RmReleve.GetString("SauvegardeImpossibleACetEmplacement"));
                    }

                }
            }



        }

        /// <summary>
        /// Needs a non-null point list with more than one point; a single point does not enable
        /// export.
        /// </summary>
        protected bool CanDoExporterTemperatures()
        {
            if (this.ListePoint != null && this.ListePoint.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler for closing the graph window. It acts only when the sender is an MdiChild.
        /// </summary>
        public void DoFermerGraphique(object sender, RoutedEventArgs e)
        {
            var childMdi = sender as WPF.MDI.MdiChild;
            if (childMdi != null)
            {
                // On doit rendre invisible la fenetre graphique que l'on vient de fermer
                this.modelGraphiqueForme = null;

                //Attention cette ligne supprime la fenêtre !!! donc on perd de la memoire perso
                this.MdiChild = null;
            }
        }

        /// <summary>
        /// The base behaviour only clears the current selection on the image canvas before a new
        /// shape is started.
        /// </summary>
        public virtual void CreateFormeDown(MouseButtonEventArgs e, FormesTypes typeForme)
        {
            ImageIR.FormeCanvasViewModel.UnSelectAll();
        }

        /// <summary>
        /// Default template creation always reports success.
        /// </summary>
        public virtual bool CreateFormeContentTemplate()
        {
            return true;
        }

        public virtual void CreateFormeUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Makes this shape the target of the physical settings panel when it is not already
        /// selected there, then optionally flashes the panel background for two seconds.
        /// </summary>
        public void DoGrandeursPhysiques(bool annimation = true)
        {
            // Reference comparison with the panel's selected item; the target is changed only when
            // a different object is selected.
            if (this.ImageIR.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.selectionCible.SelectedItem != this)
            {
                // Mise a jours du contextMenu de la forme en changeant la selection de la cible
                this.ImageIR.MainViewModel.RelViewModel.DoChangerCibleGrandeursPhysiques(this);
            }

            // Callers can pass false to change the target without the colour animation.
            if (annimation)
            {
                // On change la couleur pour marquer la sélection
                ColorAnimation animation = new ColorAnimation();
                animation.To = (Color)(ColorConverter.ConvertFromString("#f8fafc"));
                animation.From = (Color)(ColorConverter.ConvertFromString("#ffdfb1"));
                animation.Duration = new Duration(TimeSpan.FromSeconds(2));

                this.ImageIR.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.GroupBox.Background.BeginAnimation(SolidColorBrush.ColorProperty, animation);
            }
        }

        /// <summary>
        /// A change of temperature unit affects the displayed minimum, maximum and average and the
        /// physical settings, so all four properties are notified, and the graph where one is open.
        /// A change of distance unit affects only the physical settings.
        /// </summary>
        public void UniteTemperatureMiseAJours()
        {
            this.OnPropertyChanged("GrandeursPhysiquesActuelles");
            this.OnPropertyChanged("TempMax");
            this.OnPropertyChanged("TempMin");
            this.OnPropertyChanged("TempMoy");
            // MAJGraphe rebuilds only when a graph is open, so no graph is created here.
            this.MAJGraphe();
        }

        public void UniteDistanceMiseAJours()
        {
            this.OnPropertyChanged("GrandeursPhysiquesActuelles");
        }


        /// <summary>
        /// Five rows: minimum, maximum and average temperature, emissivity and ambient temperature.
        /// Paths into GrandeursPhysiquesActuelles are nested property paths on this view model.
        /// </summary>
        private void CreeListeProprieteAAfficher()
        {
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMin", Nom = ImageIR.MainViewModel.RmReleve.GetString("TempératureMinimale"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMax", Nom = ImageIR.MainViewModel.RmReleve.GetString("TempératureMaximale"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "TempMoy", Nom = ImageIR.MainViewModel.RmReleve.GetString("TempératureMoyenne"), Converter = new TemperatureConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.Emissivite", Nom = ImageIR.MainViewModel.RmReleve.GetString("Emissivite"), Converter = new EmissiviteConverter() });
            listeProprieteAAfficher.Add(new ligneTableau() { Path = "GrandeursPhysiquesActuelles.TempAmbiante", Nom = ImageIR.MainViewModel.RmReleve.GetString("TempératureAmbiante"), Converter = new TemperatureConverter() });
        }

        /// <summary>
        /// Surface shapes get a temperature histogram and polyline shapes get a temperature
        /// distribution; any other subclass leaves the graph unchanged.
        /// </summary>
        public void GenerateGrapheModel()
        {
            SurfaceViewModel surface = this as SurfaceViewModel;
            if (surface != null)
            {
                surface.GenererPlotHistogrammeTemperature();
            }
            else
            {
                PolylineViewModel polyline = this as PolylineViewModel;
                if (polyline != null)
                {
                    polyline.GenererPlotDistributionTemperature();
                }
            }
        }

        /// <summary>
        /// The image recomputes its temperatures, the graph is rebuilt if open, and the image
        /// screenshot is flagged for refresh. An empty property name then tells WPF bindings that
        /// every property of this object changed.
        /// </summary>
        public void MiseAJoursDeTout()
        {
            this.ImageIR.MAJTemperaturesActuelles();
            this.MAJGraphe();
            this.ImageIR.ScreenshotImageFormesRefresh = true;
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Permet de faire une mise a jours du graphe associé à la forme
        /// Grâce à cette méthode le graphe rest invisible car pas d'appel à DoGenererGraphique
        /// </summary>
        public void MAJGraphe()
        {
            // A closed graph leaves the field null, so nothing is built and no window reappears.
            if (this.modelGraphiqueForme != null)
            {
                GenerateGrapheModel();
            }
        }

        /// <summary>
        /// Statistics are derived from the model's current temperature array, so that array must be
        /// up to date first.
        /// </summary>
        public void CalculerStatMateriel()
        {
            this.formeModel.RecalculerStat();
        }

        /// <summary>
        /// Builds the array for MarginConverter: image preview width and height, then four entries
        /// of which two take the resource percentage and two are zero. "0" fills entries 2 and 3,
        /// "1" fills 3 and 4, "2" fills 2 and 5, and anything else fills 4 and 5.
        /// </summary>
        private void DoChangerPositionNom(object param)
        {
            MarginConverter marginConverter = new MarginConverter();
            // The application resource must be a boxed double, otherwise this cast throws.
            double marginContourNomPourcentage = (double)Application.Current.Resources["MarginContourNomPourcentage"];

            object[] values;
            switch (param.ToString())
            {
                case "0":
                    values = new object[] { imageIR.ApercuImage.Width, imageIR.ApercuImage.Height, marginContourNomPourcentage, marginContourNomPourcentage, 0, 0 };
                    break;
                case "1":
                    values = new object[] { imageIR.ApercuImage.Width, imageIR.ApercuImage.Height, 0, marginContourNomPourcentage, marginContourNomPourcentage, 0 };
                    break;
                case "2":
                    values = new object[] { imageIR.ApercuImage.Width, imageIR.ApercuImage.Height, marginContourNomPourcentage, 0, 0, marginContourNomPourcentage };
                    break;
                default:
                    values = new object[] { imageIR.ApercuImage.Width, imageIR.ApercuImage.Height, 0, 0, marginContourNomPourcentage, marginContourNomPourcentage };
                    break;
            }

            // For polygon, point and polyline views, the name label's parent Border gets the
            // margin; the same converted values apply to each kind.
            if (this.FormeVue is PolygoneContentControlView polygon)
                ((Border)polygon.NomForme.Parent).Margin = (Thickness)marginConverter.Convert(values, null, null, null);

            if (this.FormeVue is PointContentControlView point)
                ((Border)point.NomForme.Parent).Margin = (Thickness)marginConverter.Convert(values, null, null, null);

            if (this.FormeVue is PolylineContentControl line)
                ((Border)line.NomForme.Parent).Margin = (Thickness)marginConverter.Convert(values, null, null, null);

            // The surface view keeps its name border inside its control template, so the border is
            // found there by its part name.
            if (this.FormeVue is SurfaceContentControlView surface)
            {
                var formeTemplate = surface.Template;
                Border border = formeTemplate.FindName("PART_BorderNomForme", surface) as Border;
                border.Margin = (Thickness)marginConverter.Convert(values, null, null, null);
            }
        }

        #endregion
    }
}
