/*
 * Builds a two-column property table for a set of shapes. Row 0 is a bold, read-only header
 * (property, value), followed by one row per displayed property of each shape, labelled with the
 * shape's name and the property name. The value cell receives the property's Path, the shape
 * itself and the property's Converter. The grid is built from whatever sources holds when
 * AfficheTableau runs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.Model.Formes;
using System.Collections.Generic;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Affiche une liste complète des formes actuellement dans le rapport
    /// </summary>
    class TableauFormesViewModel : TableauViewModel
    {
        public TableauFormesViewModel(MainViewModel mainViewModel, ObservableCollection<FormeViewModel> sources)
            : base(mainViewModel)
        {
            // The given collection replaces the empty one from the initializer, and no change
            // notification is raised during construction.
            this.sources = sources;
            NomTableau = this.MainViewModel.RmRapport.GetString("Formes");
        }

        #region ***** Accesseur/Mutateur *****

        ObservableCollection<FormeViewModel> sources = new ObservableCollection<FormeViewModel>();
        /// <summary>
        /// La liste des formes à afficher
        /// </summary>
        public ObservableCollection<FormeViewModel> Sources
        {
            get { return sources; }
            set
            {
                sources = value;
                OnPropertyChanged("Sources");
            }
        }
        #endregion

        #region ***** Méthodes *****

        private List<FormeModel> createFormeModelList(ObservableCollection<FormeViewModel> sources)
        {
            List<FormeModel> retour = new List<FormeModel>();
            foreach (FormeViewModel vm in sources)
            {
                retour.Add(vm.FormeModel);
            }
            return retour;
        }

        public override void AfficheTableau()
        {
            // Row 0 is the header, so data rows start at 1.
            int ligne = 1;

            // Row definitions and cells are removed before the rebuild, so calling AfficheTableau
            // again does not stack rows on top of earlier ones.
            GridTableau.RowDefinitions.Clear();
            GridTableau.Children.Clear();

            clearGrid();

            // Créer les deux en-tetes de colones (Propriété / Valeur)
            RowDefinition gridRow1 = new RowDefinition();
            gridRow1.Height = GridLength.Auto;
            GridTableau.RowDefinitions.Add(gridRow1);

            TextBox infoTextBox0 = new TextBox();
            infoTextBox0.Text = this.MainViewModel.RmRapport.GetString("FormePropriété");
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
            foreach (FormeViewModel forme in sources)
            {
                // Example: two shapes with three properties each fill rows 1 to 6, labelled as
                // Name: Property. addRow is called once per row, before that row's two cells are
                // created.
                foreach (ligneTableau propriete in forme.ListeProprieteAAfficher)
                {
                    addRow();
                    createTextoxCelulle0(forme.Nom + ": " + propriete.Nom, ligne);
                    createTextoxCelulle1(propriete.Path, ligne, forme, propriete.Converter);
                    ligne++;
                }
            }
        }

        #endregion
    }
}
