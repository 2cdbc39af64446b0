// Stand-in for the WPF.MDI library: only the members WeldaTix calls, written from its calls.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF.MDI
{
    /// <summary>
    /// Fenêtre fille d'un MdiContainer : barre de titre (déplacement à la souris, réduire, fermer),
    /// contenu, poignée de redimensionnement dans le coin bas-droit.
    /// </summary>
    public class MdiChild : FrameworkElement
    {
        /// <summary>Hauteur de la barre de titre : celle des légendes du système, que l'application ajoute à la hauteur du contenu.</summary>
        internal static double HauteurTitre => SystemParameters.CaptionHeight;

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            "Content", typeof(UIElement), typeof(MdiChild),
            new PropertyMetadata(null, (d, e) => ((MdiChild)d).hote.Child = (UIElement)e.NewValue));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(MdiChild), new PropertyMetadata(""));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position", typeof(Point), typeof(MdiChild),
            new PropertyMetadata(new Point(0, 0), (d, e) => ((MdiChild)d).Container?.InvalidateSize()));

        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
            "WindowState", typeof(WindowState), typeof(MdiChild),
            new PropertyMetadata(WindowState.Normal, (d, e) => ((MdiChild)d).EtatChange()));

        public static readonly DependencyProperty MinimizeBoxProperty = DependencyProperty.Register(
            "MinimizeBox", typeof(bool), typeof(MdiChild),
            new PropertyMetadata(true, (d, e) => ((MdiChild)d).boutonReduire.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent(
            "Closing", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MdiChild));

        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public Point Position { get { return (Point)GetValue(PositionProperty); } set { SetValue(PositionProperty, value); } }
        public WindowState WindowState { get { return (WindowState)GetValue(WindowStateProperty); } set { SetValue(WindowStateProperty, value); } }
        public bool MinimizeBox { get { return (bool)GetValue(MinimizeBoxProperty); } set { SetValue(MinimizeBoxProperty, value); } }

        /// <summary>Levé par Close() avec un ClosingEventArgs ; Cancel = true annule la fermeture.</summary>
        public event RoutedEventHandler Closing { add { AddHandler(ClosingEvent, value); } remove { RemoveHandler(ClosingEvent, value); } }

        /// <summary>Conteneur qui affiche la fenêtre (mis par MdiContainer.Children).</summary>
        internal MdiContainer Container { get; set; }

        private readonly Border cadre, hote;
        private readonly Thumb poignee;
        private readonly Button boutonReduire;
        private Point? prise;      // point saisi dans la barre de titre pendant un déplacement
        private bool enFermeture, fermee;

        public MdiChild()
        {
            Focusable = true;
            var titre = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0), TextTrimming = TextTrimming.CharacterEllipsis, Foreground = SystemColors.ActiveCaptionTextBrush };
            titre.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = this });
            boutonReduire = BoutonTitre("_", (s, e) => WindowState = WindowState == WindowState.Minimized ? WindowState.Normal : WindowState.Minimized);
            var barre = new DockPanel { Height = HauteurTitre, Background = SystemColors.ActiveCaptionBrush };
            barre.Children.Add(BoutonTitre("✕", (s, e) => Close()));
            barre.Children.Add(boutonReduire);
            barre.Children.Add(titre);
            barre.MouseLeftButtonDown += (s, e) => { prise = e.GetPosition(this); barre.CaptureMouse(); e.Handled = true; };
            barre.MouseMove += (s, e) =>
            {
                var surface = VisualParent as UIElement; // la surface du conteneur, défilement compris
                if (prise == null || surface == null) return;
                Point p = e.GetPosition(surface), q = prise.Value;
                Position = new Point(Math.Max(0, p.X - q.X), Math.Max(0, p.Y - q.Y));
            };
            barre.MouseLeftButtonUp += (s, e) => { prise = null; barre.ReleaseMouseCapture(); };
            barre.LostMouseCapture += (s, e) => prise = null;

            hote = new Border { ClipToBounds = true };
            poignee = new Thumb { Width = 10, Height = 10, Cursor = Cursors.SizeNWSE, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
            poignee.DragDelta += (s, e) =>
            {
                Width = Math.Max(MinWidth, Math.Max(0, ActualWidth + e.HorizontalChange));
                Height = Math.Max(MinHeight, Math.Max(0, ActualHeight + e.VerticalChange));
            };
            var corps = new Grid();
            corps.Children.Add(hote);
            corps.Children.Add(poignee);
            var pile = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(barre, Dock.Top);
            pile.Children.Add(barre);
            pile.Children.Add(corps);
            cadre = new Border { Child = pile, BorderThickness = new Thickness(1), BorderBrush = SystemColors.ActiveBorderBrush, Background = SystemColors.ControlBrush };
            AddLogicalChild(cadre);
            AddVisualChild(cadre);

            // Un clic dans la fenêtre lui donne le focus ; la fenêtre qui a le focus passe devant.
            PreviewMouseDown += (s, e) => { if (!IsKeyboardFocusWithin) Focus(); };
            IsKeyboardFocusWithinChanged += (s, e) => { if ((bool)e.NewValue) Container?.BringToFront(this); };
        }

        /// <summary>Donne le focus à la fenêtre, sauf s'il est déjà dans son contenu (le canevas garde alors le clavier).</summary>
        public new bool Focus() => IsKeyboardFocusWithin || base.Focus();

        private static Button BoutonTitre(string texte, RoutedEventHandler clic)
        {
            var b = new Button { Content = texte, Width = 22, Margin = new Thickness(1), Padding = new Thickness(0), Focusable = false };
            DockPanel.SetDock(b, Dock.Right);
            b.Click += clic;
            return b;
        }

        private void EtatChange()
        {
            bool reduite = WindowState == WindowState.Minimized;
            hote.Visibility = poignee.Visibility = reduite ? Visibility.Collapsed : Visibility.Visible;
            Container?.InvalidateSize();
        }

        /// <summary>
        /// Lève Closing ; si aucun gestionnaire n'annule, retire la fenêtre de son conteneur.
        /// Un Close() appelé depuis un gestionnaire de Closing confirme la fermeture en cours.
        /// </summary>
        public void Close()
        {
            if (fermee) return;
            if (enFermeture) { Retirer(); return; }
            var args = new ClosingEventArgs(ClosingEvent, this);
            enFermeture = true;
            try { RaiseEvent(args); }
            finally { enFermeture = false; }
            if (!args.Cancel) Retirer();
        }

        private void Retirer()
        {
            if (fermee) return;
            fermee = true;
            Container?.Children.Remove(this);
        }

        protected override int VisualChildrenCount => 1;
        protected override Visual GetVisualChild(int index) => index == 0 ? cadre : throw new ArgumentOutOfRangeException(nameof(index));
        protected override IEnumerator LogicalChildren => new object[] { cadre }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint) { cadre.Measure(constraint); return cadre.DesiredSize; }
        protected override Size ArrangeOverride(Size arrangeBounds) { cadre.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }
    }
}
