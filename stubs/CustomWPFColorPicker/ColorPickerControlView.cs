// Stand-in for the CustomWPFColorPicker library: only the members WeldaTix calls, written from its calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CustomWPFColorPicker
{
    /// <summary>
    /// Choix d'une couleur : une grille de couleurs toutes faites, trois curseurs R, G, B et un aperçu.
    /// CurrentColor est un SolidColorBrush (ce que produit ColorToSolidColorBrushValueConverter côté WeldaTix).
    /// </summary>
    public class ColorPickerControlView : UserControl
    {
        public static readonly DependencyProperty CurrentColorProperty = DependencyProperty.Register(
            "CurrentColor", typeof(SolidColorBrush), typeof(ColorPickerControlView),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPickerControlView)d).AfficherCouleur()));

        public SolidColorBrush CurrentColor
        {
            get { return (SolidColorBrush)GetValue(CurrentColorProperty); }
            set { SetValue(CurrentColorProperty, value); }
        }

        private static readonly Color[] Palette =
        {
            Colors.Black, Colors.Gray, Colors.Silver, Colors.White, Colors.Maroon, Colors.Red, Colors.Orange, Colors.Yellow,
            Colors.Olive, Colors.Lime, Colors.Green, Colors.Teal, Colors.Cyan, Colors.Blue, Colors.Navy, Colors.Magenta,
        };

        private readonly Slider r, g, b;
        private readonly Border apercu = new Border { Height = 24, Margin = new Thickness(2), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        private bool miseAJour;

        public ColorPickerControlView()
        {
            var grille = new UniformGrid { Columns = 8 };
            foreach (Color c in Palette)
            {
                var bouton = new Button { Width = 22, Height = 22, Margin = new Thickness(1), Background = new SolidColorBrush(c), ToolTip = c.ToString() };
                bouton.Click += (s, e) => Choisir(c);
                grille.Children.Add(bouton);
            }
            var pile = new StackPanel { Margin = new Thickness(4), MinWidth = 200 };
            pile.Children.Add(grille);
            r = AjouterCurseur(pile, "R");
            g = AjouterCurseur(pile, "G");
            b = AjouterCurseur(pile, "B");
            pile.Children.Add(apercu);
            Content = pile;
            AfficherCouleur();
        }

        private Slider AjouterCurseur(Panel parent, string nom)
        {
            var ligne = new DockPanel { Margin = new Thickness(0, 2, 0, 0) };
            var etiquette = new TextBlock { Text = nom, Width = 14, VerticalAlignment = VerticalAlignment.Center };
            var valeur = new TextBlock { Width = 28, TextAlignment = TextAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
            var curseur = new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1 };
            curseur.ValueChanged += (s, e) =>
            {
                valeur.Text = ((int)curseur.Value).ToString();
                if (!miseAJour) Choisir(Color.FromArgb(CurrentColor?.Color.A ?? 255, (byte)r.Value, (byte)g.Value, (byte)b.Value));
            };
            DockPanel.SetDock(etiquette, Dock.Left);
            DockPanel.SetDock(valeur, Dock.Right);
            ligne.Children.Add(etiquette);
            ligne.Children.Add(valeur);
            ligne.Children.Add(curseur);
            parent.Children.Add(ligne);
            return curseur;
        }

        private void Choisir(Color c)
        {
            // Un nouveau pinceau à chaque choix : la liaison bidirectionnelle renvoie la couleur à la source.
            var pinceau = new SolidColorBrush(c);
            pinceau.Freeze();
            CurrentColor = pinceau;
        }

        // Met les curseurs et l'aperçu à la couleur courante sans la réécrire.
        private void AfficherCouleur()
        {
            if (r == null) return;
            Color c = CurrentColor?.Color ?? Colors.Black;
            miseAJour = true;
            r.Value = c.R; g.Value = c.G; b.Value = c.B;
            miseAJour = false;
            apercu.Background = CurrentColor;
        }
    }
}
