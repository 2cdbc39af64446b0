/*
 * Builds a two-column property table for one infrared image. Row 0 is a bold, read-only header,
 * followed by one row per entry of the image's ListeProprieteAAfficher. Each row shows the
 * property name on the left; the right-hand cell receives the property's Path, the image view
 * model and the Converter.
 */
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using WeldaTix.ViewModel.Releve.ImagesViewModel;


namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Affiche une liste complète des propriétées standards sur une image infrarouge courante
    /// </summary>
    class TableauImageIRViewModel : TableauViewModel
    {
        public TableauImageIRViewModel(MainViewModel mainViewModel, ImageIRViewModel source)
            : base(mainViewModel)
        {
            this.source = source;
            NomTableau = this.MainViewModel.RmRapport.GetString("ImageIR");
        }

        #region *** Accesseur/Mutateur ***

        /// <summary>
        /// The image whose properties are listed. It is set once, by the constructor.
        /// </summary>
        ImageIRViewModel source;

        #endregion

        #region *** Méthodes ***

        public override void AfficheTableau()
        {
            // Row 0 holds the headers, so property rows start at 1; for example, five properties
            // fill rows 1 to 5.
            int ligne = 1;

            clearGrid();

            // Créer les deux en-tetes de colones (Propriété / Valeur)
            RowDefinition gridRow1 = new RowDefinition();
            GridTableau.RowDefinitions.Add(gridRow1);
            gridRow1.Height = GridLength.Auto;

            TextBox infoTextBox0 = new TextBox();
            infoTextBox0.Text = this.MainViewModel.RmRapport.GetString("ImagePropriété");
            infoTextBox0.Background = System.Windows.Media.Brushes.Gainsboro;
            infoTextBox0.FontWeight = FontWeights.Bold;
            infoTextBox0.IsReadOnly = true;
            Border bordureCelulle0 = new Border();
            bordureCelulle0.BorderThickness = new Thickness(1);
            bordureCelulle0.BorderBrush = Brushes.Black;
            Grid.SetRow(bordureCelulle0, 0);
            Grid.SetColumn(bordureCelulle0, 0);
            bordureCelulle0.Child = infoTextBox0;
            GridTableau.Children.Add(bordureCelulle0);

            TextBox infoTextBox1 = new TextBox();
            infoTextBox1.Text = this.MainViewModel.RmRapport.GetString("Valeur");
            infoTextBox1.Background = System.Windows.Media.Brushes.Gainsboro;
            infoTextBox1.FontWeight = FontWeights.Bold;
            infoTextBox1.IsReadOnly = true;
            Border bordureCelulle1 = new Border();
            bordureCelulle1.BorderThickness = new Thickness(1);
            bordureCelulle1.BorderBrush = Brushes.Black;
            bordureCelulle1.Child = infoTextBox1;
            Grid.SetRow(bordureCelulle1, 0);
            Grid.SetColumn(bordureCelulle1, 1);
            GridTableau.Children.Add(bordureCelulle1);

            // Créer les deux cellules de chaque rangée, la première ayant
            // comme valeur le nom de la propriété, la deuxième la valeur.
            foreach (ligneTableau propriete in source.ListeProprieteAAfficher)
            {
                // Unlike the shape table, the label is the property name alone, since only one
                // source is shown.
                addRow();
                createTextoxCelulle0(propriete.Nom, ligne);
                createTextoxCelulle1(propriete.Path, ligne, source, propriete.Converter);
                ligne++;
            }
        }

        #endregion  
    }
}
