// Stand-in for the OxyPlot.Wpf library, written from the program's calls: the Plot control that
// shows a PlotModel, redraws when the model is invalidated and passes mouse input to the model
// through OxyPlot.Core's PlotController.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    /// <summary>Shows a <see cref="PlotModel"/>; usable in XAML as &lt;oxy:Plot Model="{Binding ...}"/&gt;.</summary>
    public class Plot : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(Plot),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((Plot)d).OnModelChanged()));

        private PlotModel attached;
        private IPlotController controller;
        private TrackerHitResult tracker;
        private OxyRect? zoomRectangle;

        /// <summary>
        /// Key presses are not passed to the controller in this stub, unlike OxyPlot.Wpf, where
        /// keyboard gestures such as resetting the axes also go through the controller.
        /// </summary>
        public Plot()
        {
            this.Focusable = true;
            this.ClipToBounds = true;
            this.Loaded += (s, e) => this.OnModelChanged();
            // Frees the model so a new view (e.g. the same window opened again) can show it.
            this.Unloaded += (s, e) => this.Attach(null);
        }

        /// <summary>The model shown by the control.</summary>
        public PlotModel Model
        {
            get => (PlotModel)this.GetValue(ModelProperty);
            set => this.SetValue(ModelProperty, value);
        }

        /// <summary>Input controller: OxyPlot.Core's default <see cref="PlotController"/>.</summary>
        public IPlotController Controller => this.controller ?? (this.controller = new PlotController());

        public PlotModel ActualModel => this.Model;

        Model IView.ActualModel => this.Model;

        /// <summary>
        /// This stub always uses OxyPlot.Core's default controller, while OxyPlot.Wpf lets a custom
        /// controller be set through its Controller property.
        /// </summary>
        public IController ActualController => this.Controller;

        public OxyRect ClientArea => new OxyRect(0, 0, this.ActualWidth, this.ActualHeight);

        private void OnModelChanged()
        {
            if (this.IsLoaded || this.attached != null) this.Attach(this.Model);
            // The program fills a new model after assigning it, so the update waits until then.
            this.Dispatcher.BeginInvoke(new Action(() => this.InvalidatePlot(true)), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void Attach(PlotModel model)
        {
            if (ReferenceEquals(model, this.attached)) return;
            if (this.attached != null) ((IPlotModel)this.attached).AttachPlotView(null);
            this.attached = model;
            if (model != null) ((IPlotModel)model).AttachPlotView(this);
        }

        /// <summary>Called by PlotModel.InvalidatePlot: updates the model (with its data if asked) and redraws.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.InvalidatePlot(updateData)));
                return;
            }

            var model = this.Model;
            if (model != null) ((IPlotModel)model).Update(updateData);
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A transparent fill at least, so the whole area receives mouse input.
            dc.DrawRectangle(this.Background ?? Brushes.Transparent, null, new Rect(this.RenderSize));
            var model = this.Model;
            if (model == null || this.ActualWidth <= 0 || this.ActualHeight <= 0) return;

            var rc = new WpfRenderContext(dc);
            ((IPlotModel)model).Render(rc, this.ActualWidth, this.ActualHeight);
            rc.ResetClip();

            if (this.zoomRectangle is OxyRect z)
                rc.DrawRectangle(z, OxyColor.FromArgb(40, 255, 255, 0), OxyColors.Black, 1);

            // This stub draws the tracker as plain text in a box, while OxyPlot.Wpf shows it
            // through a tracker control whose look can be templated.
            if (this.tracker != null && !string.IsNullOrEmpty(this.tracker.Text))
            {
                var p = this.tracker.Position;
                var size = rc.MeasureText(this.tracker.Text, model.DefaultFont, model.DefaultFontSize, 400);
                rc.DrawRectangle(new OxyRect(p.X + 8, p.Y - size.Height - 10, size.Width + 8, size.Height + 4), OxyColor.FromArgb(230, 255, 255, 225), OxyColors.Black, 1);
                rc.DrawText(new ScreenPoint(p.X + 12, p.Y - size.Height - 8), this.tracker.Text, OxyColors.Black, model.DefaultFont, model.DefaultFontSize, 400, 0, OxyPlot.HorizontalAlignment.Left, OxyPlot.VerticalAlignment.Top, null);
            }
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            this.tracker = trackerHitResult;
            this.InvalidateVisual();
        }

        public void HideTracker()
        {
            this.tracker = null;
            this.InvalidateVisual();
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
            this.zoomRectangle = rectangle;
            this.InvalidateVisual();
        }

        public void HideZoomRectangle()
        {
            this.zoomRectangle = null;
            this.InvalidateVisual();
        }

        public void SetClipboardText(string text) => Clipboard.SetText(text);

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan: this.Cursor = Cursors.Hand; break;
                case CursorType.ZoomRectangle: this.Cursor = Cursors.SizeNWSE; break;
                case CursorType.ZoomHorizontal: this.Cursor = Cursors.SizeWE; break;
                case CursorType.ZoomVertical: this.Cursor = Cursors.SizeNS; break;
                default: this.Cursor = Cursors.Arrow; break;
            }
        }

        private static OxyModifierKeys Modifiers()
        {
            var m = OxyModifierKeys.None;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) m |= OxyModifierKeys.Shift;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) m |= OxyModifierKeys.Control;
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) m |= OxyModifierKeys.Alt;
            return m;
        }

        private T Args<T>(MouseEventArgs e) where T : OxyMouseEventArgs, new()
        {
            var p = e.GetPosition(this);
            return new T { Position = new ScreenPoint(p.X, p.Y), ModifierKeys = Modifiers() };
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Handled) return;
            this.Focus();
            this.CaptureMouse();
            var args = this.Args<OxyMouseDownEventArgs>(e);
            args.ClickCount = e.ClickCount;
            switch (e.ChangedButton)
            {
                case MouseButton.Left: args.ChangedButton = OxyMouseButton.Left; break;
                case MouseButton.Middle: args.ChangedButton = OxyMouseButton.Middle; break;
                case MouseButton.Right: args.ChangedButton = OxyMouseButton.Right; break;
                case MouseButton.XButton1: args.ChangedButton = OxyMouseButton.XButton1; break;
                case MouseButton.XButton2: args.ChangedButton = OxyMouseButton.XButton2; break;
            }

            e.Handled = this.ActualController.HandleMouseDown(this, args);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!e.Handled) e.Handled = this.ActualController.HandleMouseMove(this, this.Args<OxyMouseEventArgs>(e));
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Handled) return;
            e.Handled = this.ActualController.HandleMouseUp(this, this.Args<OxyMouseEventArgs>(e));
            this.ReleaseMouseCapture();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled) return;
            var args = this.Args<OxyMouseWheelEventArgs>(e);
            args.Delta = e.Delta;
            e.Handled = this.ActualController.HandleMouseWheel(this, args);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.ActualController.HandleMouseEnter(this, this.Args<OxyMouseEventArgs>(e));
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.ActualController.HandleMouseLeave(this, this.Args<OxyMouseEventArgs>(e));
        }
    }
}
