/*
 * Shared logic for surface shapes: drag-to-create for rectangles and ellipses, and a temperature
 * distribution histogram drawn with OxyPlot. CreateFormeDown places a view at the click point,
 * CreateFormeMove resizes it from dragStartPoint, and CreateFormeUp applies a default or minimum
 * size and records an insert in the undo history. The histogram is built as a category axis plus
 * one column series of nbBars bins holding the percentage of covered points per temperature
 * interval. Property changes on this object and on its image either rebuild the bin values or only
 * recolour the bars.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using WeldaTix.Model.Formes;
using WeldaTix.Model.Images;
using WeldaTix.View.ReleveView;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.HistoriqueActions;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class SurfaceViewModel : FormeViewModel
    {
        /// <summary>
        /// Canvas position of the mouse-down that starts a rectangle or ellipse. CreateFormeMove
        /// measures the drag from it.
        /// </summary>
        Point dragStartPoint;

        #region Barres de l'histogramme

        /// <summary>
        /// Nombre de spectres de compte que possède la courbe d'histogramme.
        /// </summary>
        public Int32 NbBars
        {
            get
            {
                return nbBars;
            }
            set
            {
                // Clamps to [nbBarsMin, nbBarsMax]. For example, 0 becomes 1 and 500 becomes 200.
                if (value >= nbBarsMax)
                {
                    nbBars = nbBarsMax;
                }
                else if (value <= nbBarsMin)
                {
                    nbBars = nbBarsMin;
                }
                else
                {
                    nbBars = value;
                }
                // The whole plot is rebuilt because the category axis needs exactly nbBars labels.
                GenererPlotHistogrammeTemperature();
                OnPropertyChanged("NbBars");
            }
        }


        /// <summary>
        /// Always visible, so the bar count control is offered for every surface shape.
        /// </summary>
        public Visibility ChangerNbBars
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Nombre de spectres de compte que possède la courbe d'histogramme.
        /// (Valeur modifiable à l'utilisateur)
        /// </summary>
        Int32 nbBars = 50;

        /// <summary>
        /// Nombre minimal de spectres de compte que possède la courbe d'histogramme.
        /// </summary>
        Int32 nbBarsMin = 1;

        /// <summary>
        /// Nombre maximal de spectres de compte que possède la courbe d'histogramme.
        /// </summary>
        Int32 nbBarsMax = 200;


        #endregion

        /// <summary>
        /// Listens to its own notifications and to the image's, so both shape recalculations and
        /// image changes reach the histogram.
        /// </summary>
        public SurfaceViewModel(FormeModel forme, ImageIRViewModel imageIR, bool formeModelDejaCree = false)
            : base(forme, imageIR, formeModelDejaCree)
        {
            this.PropertyChanged += PropertyChangedFunction;
            ImageIR.PropertyChanged += PropertyChangedFunction;
            OnPropertyChanged("Nom");
        }

        /// <summary>
        /// Does nothing until a histogram model exists.
        /// </summary>
        void PropertyChangedFunction(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (modelGraphiqueForme != null)
            {
                // A change in covered points, image temperatures or mean temperature rebuilds the
                // bin counts and the end labels.
                if (e.PropertyName.Equals("CalculPoints") || e.PropertyName.Equals("TemperaturesActuelles") || e.PropertyName.Equals("TempMoy"))
                {
                    MAJGraphiqueTemperature();
                }
                // A palette change only recolours the existing bars.
                if (e.PropertyName.Equals("BitmapPalette"))
                {
                    MAJGraphiqueTemperature_CouleursUniquement();
                }
            }
        }

        /// <summary>
        /// A histogram needs at least one covered point.
        /// </summary>
        protected override bool CanDoGenererGraphique()
        {
            if (formeModel != null && ListePoint != null && ListePoint.Count > 0)
            {
                return true;
            }
            return false;
        }

        public override void DoGenererGraphique()
        {
            // The plot is built once and reused, so reopening the window keeps the current bar
            // count.
            if (modelGraphiqueForme == null)
            {
                GenererPlotHistogrammeTemperature();
            }
            // An existing window is focused instead of opening a second one.
            if (MdiChild == null)
            {
                OuvrirFenetrePlotHistogrammeTemperature();
            }
            else
            {
                MdiChild.Focus();
            }
        }

        /// <summary>
        /// Permet de créer une fenêtre multidocument contenant un graphique d'histogramme de température.
        /// </summary>
        private void OuvrirFenetrePlotHistogrammeTemperature()
        {
            ImageIR.MainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(this);
        }

        /// <summary>
        /// Configure la fenêtre-plot de distribution en température.
        /// </summary>
        public static void ConfigureMdiChildSurface(ref System.Windows.UIElement contenuMdiChild, out Double heightMdiChild, out Double widthMdiChild, out Double minheightMdiChild, out Double minwidthMdiChild)
        {
            // Default window size is 400×250, with a minimum of 140×140. The caller's content is
            // replaced by a new graph view.
            heightMdiChild = 250;
            widthMdiChild = 400;
            minheightMdiChild = 140;
            minwidthMdiChild = 140;
            contenuMdiChild = new GraphiqueFenetreReleveView();
        }

        /// <summary>
        /// Permet de générer le graphe de distribution en température.
        /// </summary>
        public void GenererPlotHistogrammeTemperature()
        {
            // The axes are built before the data, since the data step fills the model created
            // here.
            ModelGraphiqueForme = new PlotModel();
            GenererPlotHistogrammeTemperature_Axes();
            GenererPlotHistogrammeTemperature_Donnees();
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }


        /// <summary>
        /// Création des axes du plotdistribution en température.
        /// </summary>
        private void GenererPlotHistogrammeTemperature_Axes()
        {
            // GapWidth 0 makes the bars touch. Zoom is disabled so the axis always covers the full
            // range.
            CategoryAxis x = new CategoryAxis { Title = ImageIR.MainViewModel.RmReleve.GetString("Températures"), AbsoluteMinimum= 0, MinimumPadding=0, GapWidth=0, TickStyle=TickStyle.None, Position = AxisPosition.Bottom, IsZoomEnabled = false };
            TemperatureConverter conversionUnit = new TemperatureConverter();
            // Only the first and last of the nbBars labels are filled, with the minimum and
            // maximum temperatures converted using parameter 2. For example, 50 bars give 48 blank
            // labels in between.
            x.Labels.Add(conversionUnit.Convert(formeModel.TempMin, null, 2, CultureInfo.InvariantCulture).ToString());
            for (int i = 1; i < nbBars - 1; i++)
            {
                x.Labels.Add("");
            }
            x.Labels.Add(conversionUnit.Convert(formeModel.TempMax, null, 2, CultureInfo.InvariantCulture).ToString());
            ModelGraphiqueForme.Axes.Add(x);

            // The vertical axis shows the percentage of covered points and starts at 0.
            LinearAxis y = new LinearAxis { Title = "%", AbsoluteMinimum = 0, MinimumPadding = 0, Position = AxisPosition.Left, TickStyle = TickStyle.Outside, MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.Dot, IsZoomEnabled = false };
            ModelGraphiqueForme.Axes.Add(y);
        }

        /// <summary>
        /// Création des données du plot distribution en température.
        /// </summary>
        private void GenererPlotHistogrammeTemperature_Donnees()
        {
            // Clearing first means a shape with no points, equal extremes or NaN extremes ends up
            // with an empty plot.
            ModelGraphiqueForme.Series.Clear();
            if (ListePoint.Count > 0)
            {
                // Equal extremes would make the bin width zero and the index calculation divide by
                // zero.
                if (formeModel.TempMin != formeModel.TempMax)
                {
                    if (!Single.IsNaN(formeModel.TempMin) && !Single.IsNaN(formeModel.TempMax))
                    {
                        ColumnSeries courbe = new ColumnSeries();
                        List<ColumnItem> barre = new List<ColumnItem>();
                        for (int i = 0; i < nbBars; i++)
                        {
                            barre.Add(new ColumnItem { Value = 0 });
                        }
                        Int32 index;
                        foreach (PointInt point in ListePoint)
                        {
                            // The bin index is the truncated fraction of the range times nbBars.
                            // For example, with a range of 20 to 30 and 50 bars, 25.3 gives 5.3 ×
                            // 50 / 10 = 26.5, so bin 26.
                            index = (int) (((TemperaturesActuelles[point.Y, point.X] - TempMin) * nbBars) / (TempMax - TempMin));
                            // A temperature equal to TempMax gives nbBars, one past the end, so it
                            // is folded into the last bin.
                            index = (index == nbBars) ? index - 1 : index;
                            barre[index].Value += 1;
                        }

                        Single temperaturecalcul;
                        for (int i = 0; i < barre.Count; i++)
                        {
                            // Each bar is coloured by the temperature at its bin centre. For
                            // example, with a range of 20 to 30 and 50 bars, bar 0 uses 20 + 0.2 ×
                            // 0.5 = 20.1.
                            temperaturecalcul = (TempMax - TempMin) / nbBars * (i + (0.5f)) + TempMin;
                            // The colour comes from the image's palette, its bounds and its
                            // isotherm settings, so bars match how the image itself is drawn.
                            barre[i].Color = Palette.ConvertCouleurToOxyColor(ImageIR.Palettes.CouleurTemperaturePalette(ImageIR.TempMin, ImageIR.TempMax, ImageIR.BorneInfPalette, ImageIR.BorneSupPalette, temperaturecalcul, ImageIR.NumeroPalette, ImageIR.IsothermeMin, ImageIR.IsothermeMax, ImageIR.IsothermeOpacity, ImageIR.IsothermeColor));
                            // The count becomes a percentage of covered points. For example, 10 of
                            // 200 points gives 5.
                            barre[i].Value = barre[i].Value / ListePoint.Count * 100;
                            courbe.Items.Add(barre[i]);
                        }
                        ModelGraphiqueForme.Series.Add(courbe);
                    }
                }
            }
        }

        /// <summary>
        /// Mise à jour du plot distribution en température.
        /// </summary>
        protected void MAJGraphiqueTemperature()
        {
            // The existing axes are kept, so only the end labels need refreshing afterwards.
            GenererPlotHistogrammeTemperature_Donnees();
            // Indexing Labels[nbBars-1] relies on the axis having been built with the current
            // nbBars, which the NbBars setter ensures by rebuilding.
            MAJExtremumPlotDistributionTemperature();
            // The plot has to be invalidated for the new series to be redrawn.
            ModelGraphiqueForme.InvalidatePlot(true);
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }

        /// <summary>
        /// Mise à jour des seules couleurs du graphe distribution en température.
        /// </summary>
        protected void MAJGraphiqueTemperature_CouleursUniquement()
        {
            // Nothing to recolour when the data step added no series.
            if (ModelGraphiqueForme.Series.Count > 0)
            {
                ColumnSeries ancienneCourbe = ModelGraphiqueForme.Series[0] as ColumnSeries;
                // The bars are copied out before the old series is removed. Their values are kept
                // and only their colours change.
                List<ColumnItem> listeBarres = new List<ColumnItem>(ancienneCourbe.Items);
                ModelGraphiqueForme.Series.RemoveAt(0);
                ColumnSeries courbe = new ColumnSeries();
                int i = 0;
                Single temperaturecalcul;
                foreach (ColumnItem barre in listeBarres)
                {
                    // The same bin-centre temperature formula as in the data step, using each
                    // bar's position i.
                    temperaturecalcul = (TempMax - TempMin) / nbBars * (i + (0.5f)) + TempMin;
                    barre.Color = Palette.ConvertCouleurToOxyColor(ImageIR.Palettes.CouleurTemperaturePalette(ImageIR.TempMin, ImageIR.TempMax, ImageIR.BorneInfPalette, ImageIR.BorneSupPalette, temperaturecalcul, ImageIR.NumeroPalette, ImageIR.IsothermeMin, ImageIR.IsothermeMax, ImageIR.IsothermeOpacity, ImageIR.IsothermeColor));
                    courbe.Items.Add(barre);
                    i++;
                }
                ModelGraphiqueForme.Series.Add(courbe);
                ModelGraphiqueForme.InvalidatePlot(true);
                OnPropertyChanged("ModelGraphiqueFormeAnalyse");
            }
        }

        /// <summary>
        /// Mise à jour du plot distribution en température.
        /// </summary>
        private void MAJExtremumPlotDistributionTemperature()
        {
            // Axis 0 is the category axis added first by GenererPlotHistogrammeTemperature_Axes.
            CategoryAxis x = ModelGraphiqueForme.Axes[0] as CategoryAxis;
            TemperatureConverter conversionUnit = new TemperatureConverter();
            x.Labels[0] = conversionUnit.Convert(formeModel.TempMin, null, 2, CultureInfo.InvariantCulture).ToString();
            x.Labels[nbBars-1] = conversionUnit.Convert(formeModel.TempMax, null, 2, CultureInfo.InvariantCulture).ToString();
            OnPropertyChanged("ModelGraphiqueFormeAnalyse");
        }

        public override void CreateFormeDown(MouseButtonEventArgs e, FormesTypes typeForme)
        {
            // Deselects every shape on the canvas before a new one is started.
            if (ImageIR.FormeCanvasViewModel.FormeCanvas != null)
            {
                ImageIR.FormeCanvasViewModel.UnSelectAll();
            }
            // Only clicks on the bare canvas start a new shape.
            if (e.Source == ImageIR.FormeCanvasViewModel.FormeCanvas)
            {
                FormeVue = new SurfaceContentControlView();
                FormeVue.DataContext = this;
                dragStartPoint = e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas);
                // The editing controls are hidden until the mouse is released.
                EditableVisible = Visibility.Hidden;
                // The view starts with its top-left corner at the click point. Its size follows
                // from the drag.
                Canvas.SetLeft(FormeVue, dragStartPoint.X);
                Canvas.SetTop(FormeVue, dragStartPoint.Y);
                Panel.SetZIndex(FormeVue, ImageIR.FormeCanvasViewModel.Zindexmax);
                ImageIR.FormeCanvasViewModel.Zindexmax++;
                ImageIR.FormeCanvasViewModel.FormeCanvas.Children.Add(FormeVue);
                switch (typeForme)
                {
                    case FormesTypes.EllipseType:
                        // Only ellipse and rectangle types get size bindings here. These helpers
                        // cast this to the matching subclass, so the type must match the actual
                        // view model.
                        CreerBindingEtStyleEllipse();
                        break;
                    case FormesTypes.RectangleType:
                        CreerBindingEtStyleRectangle();
                        break;
                }
                e.Handled = true;
            }
        }

        public override void CreateFormeMove(MouseEventArgs e)
        {
            // The rectangle is normalised from the two corners, so dragging up or left works. For
            // example, a start of (100,80) and a current point of (60,120) give a left of 60, a
            // top of 80 and a 40×40 size.
            Point position = e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas);
            double x1 = Math.Min(position.X, dragStartPoint.X);
            double y1 = Math.Min(position.Y, dragStartPoint.Y);

            double w = Math.Max(position.X, dragStartPoint.X) - x1;
            double h = Math.Max(position.Y, dragStartPoint.Y) - y1;
            ((SurfaceContentControlView)FormeVue).MoveThumbHitTestVisible(false);
            // Hit testing on the move thumb is turned off just above, so it does not catch the
            // mouse while the size changes.
            FormeVue.Width = w;
            FormeVue.Height = h;
            Canvas.SetLeft(FormeVue, x1);
            Canvas.SetTop(FormeVue, y1);
            e.Handled = true;
        }

        public override void CreateFormeUp(MouseEventArgs e)
        {
            // A click without a drag leaves a zero or NaN size. It gets a 40×40 box at the cursor,
            // cut at the image edge.
            if (FormeVue.Height == 0 || FormeVue.Width == 0 || Double.IsNaN(FormeVue.Height) || Double.IsNaN(FormeVue.Width))
            {
                // Dimension 1 of the temperature array is the image width. For example, with a
                // width of 320 and a click at X 300, 340 is not below 320, so the width becomes
                // 20.
                FormeVue.Width = ((e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).X + 40) < ImageIR.TemperaturesActuelles.GetLength(1)) ? 40 : (ImageIR.TemperaturesActuelles.GetLength(1) - e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).X);
                FormeVue.Height = ((e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).Y + 40) < ImageIR.TemperaturesActuelles.GetLength(0)) ? 40 : (ImageIR.TemperaturesActuelles.GetLength(0) - e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).Y);
                Canvas.SetLeft(FormeVue, e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).X);
                Canvas.SetTop(FormeVue, e.GetPosition(ImageIR.FormeCanvasViewModel.FormeCanvas).Y);
            }
            // If either side is below the minimum resource, both sides are set to that minimum,
            // giving a square.
            if (FormeVue.Height < (double)Application.Current.Resources["HauteurLargeurMinSurface"] || FormeVue.Width < (double)Application.Current.Resources["HauteurLargeurMinSurface"])
            {
                FormeVue.Height = (double)Application.Current.Resources["HauteurLargeurMinSurface"];
                FormeVue.Width = (double)Application.Current.Resources["HauteurLargeurMinSurface"];
            }
            EditableVisible = Visibility.Visible;
            ((SurfaceContentControlView)FormeVue).MoveThumbHitTestVisible(true);
            // Physical quantities are computed only after the final size is fixed.
            DoGrandeursPhysiques(false);

            // Records the finished rectangle or ellipse for undo and redo.
            ChangeRepresentationRectangleEllipse historique = new ChangeRepresentationRectangleEllipse();
            historique.Action = HistoriqueActions.ActionType.Insert;
            historique.Forme = this;
            ImageIR.Historique.InsertObjectforUndoRedo(historique);

            // The final top-left corner is stored in the subclass's own property, since the view
            // may have been moved since the mouse-down.
            EllipseViewModel ellipse = this as EllipseViewModel;
            if (ellipse != null)
            {
                ellipse.EllipsePointTopLeft = new Point(Canvas.GetLeft(FormeVue), Canvas.GetTop(FormeVue));
            }

            RectangleViewModel rectangle = this as RectangleViewModel;
            if (rectangle != null)
            {
                rectangle.RectanglePointTopLeft = new Point(Canvas.GetLeft(FormeVue), Canvas.GetTop(FormeVue));
            }
        }

        public void CreerBindingEtStyleEllipse()
        {
            // The bindings are two-way, so the width and height set on the view during the drag
            // are pushed to the shape's size properties.
            Binding bind = new Binding("EllipseHeight") { Mode = BindingMode.TwoWay, Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            FormeVue.SetBinding(Control.HeightProperty, bind);
            bind = new Binding("EllipseWidth") { Mode = BindingMode.TwoWay, Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            FormeVue.SetBinding(Control.WidthProperty, bind);
            ((EllipseViewModel)this).EllipsePointTopLeft = new Point(Canvas.GetLeft(FormeVue), Canvas.GetTop(FormeVue));
            // Only the ellipse view gets a dedicated style here.
            FormeVue.Style = Application.Current.Resources["SurfaceContentControlEllipse"] as Style;
        }

        public void CreerBindingEtStyleRectangle()
        {
            // Same two-way size binding as the ellipse, but using the rectangle's properties.
            Binding bind = new Binding("RectangleHeight") { Mode = BindingMode.TwoWay, Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            FormeVue.SetBinding(Control.HeightProperty, bind);
            bind = new Binding("RectangleWidth") { Mode = BindingMode.TwoWay, Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            FormeVue.SetBinding(Control.WidthProperty, bind);
            ((RectangleViewModel)this).RectanglePointTopLeft = new Point(Canvas.GetLeft(FormeVue), Canvas.GetTop(FormeVue));
        }

        /// <summary>
        /// Left empty: rectangles and ellipses build their view in CreateFormeDown, while
        /// PolygoneViewModel overrides this.
        /// </summary>
        public override void CreerVisuel()
        {
        }

    }
}
