/*
 * Abstract base for view models that show a two-column table in a Grid built in code. The
 * constructor adds the two columns, and subclasses implement AfficheTableau with protected
 * helpers. clearGrid drops rows and cells but keeps the columns, and addRow appends an auto-height
 * row. Each cell method puts a read-only TextBox in a thin black Border at a given row and column,
 * holding either fixed text or a one-way binding to an MDI child view model.
 */
using WeldaTix.View;
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WeldaTix.ViewModel
{
    abstract class TableauViewModel : ViewModelBase
    {
        protected MainViewModel mainViewModel;

        /// <summary>
        /// Columns are added only once, in the constructor, so a Grid assigned through the setter
        /// gets no columns from initGrid.
        /// </summary>
        private Grid gridTableau = new Grid();
        public MainViewModel MainViewModel
        {
            get
            {
                return mainViewModel;
            }
        }

        private string nomTableau;
        public string NomTableau
        {
            get { return nomTableau; }
            set
            {
                nomTableau = value;
                OnPropertyChanged("NomTableau");
            }
        }

        public Grid GridTableau
        {
            get { return gridTableau; }
            set
            {
                gridTableau = value;
                OnPropertyChanged("GridTableau");
            }
        }

        public TableauViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            initGrid();
        }

        private void initGrid()
        {
            ColumnDefinition col1 = new ColumnDefinition();
            GridTableau.ColumnDefinitions.Add(col1);
            ColumnDefinition col2 = new ColumnDefinition();
            GridTableau.ColumnDefinitions.Add(col2);
        }

        /// <summary>
        /// The cell methods do not add rows. A row must exist before cells use its index, because
        /// WPF places out-of-range rows in the last row.
        /// </summary>
        protected void addRow()
        {
            RowDefinition newRow = new RowDefinition();
            newRow.Height = GridLength.Auto;
            GridTableau.RowDefinitions.Add(newRow);
        }

        protected void createTextoxCelulle0(string text, int ligne)
        {
            createTextoxCelulle0(text, ligne, null);
        }

        /// <summary>
        /// Column 0 is the label column; the optional icon is shown inside the label cell.
        /// </summary>
        protected void createTextoxCelulle0(string text, int ligne, ImageBrush icone)
        {
            createTextoxCelulle(text, ligne, 0, icone);
        }

        protected void createTextoxCelulle(string text, int ligne, int colonne, ImageBrush icone)
        {
            TextBox txtbox = new TextBox();
            txtbox.IsReadOnly = true;
            txtbox.Text = text;
            if (icone != null)
            {
                // The passed brush itself is changed so the icon sits unstretched at the right of
                // the cell background.
                icone.AlignmentX = AlignmentX.Right;
                icone.Stretch = Stretch.None;
                txtbox.Background = icone;
            }
            Border border = new Border()
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black
            };
            Grid.SetRow(border, ligne);
            Grid.SetColumn(border, colonne);
            border.Child = txtbox;
            GridTableau.Children.Add(border);
        }

        protected void createTextoxCelulle1(string bindingPath, int ligne, MdiChildViewModel source, IValueConverter converter)
        {
            createTextoxCelulleBinding(bindingPath, ligne, 1, source, converter);
        }

        /// <summary>
        /// The binding is one-way and the box is read-only, so the table only displays source
        /// values; the converter is applied only when one is given.
        /// </summary>
        protected void createTextoxCelulleBinding(string bindingPath, int ligne, int colonne, MdiChildViewModel source, IValueConverter converter)
        {
            TextBox txtbox = new TextBox();
            txtbox.IsReadOnly = true;
            Binding binding = new Binding(bindingPath);
            binding.Source = source;
            binding.Mode = BindingMode.OneWay;
            if (converter != null)
            {
                binding.Converter = converter;
            }
            txtbox.SetBinding(TextBox.TextProperty, binding);
            Border border = new Border()
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.Black
            };
            Grid.SetRow(border, ligne);
            Grid.SetColumn(border, colonne);
            border.Child = txtbox;
            GridTableau.Children.Add(border);
        }

        /// <summary>
        /// Column definitions are kept, so the table can be rebuilt without calling initGrid again.
        /// </summary>
        protected void clearGrid()
        {
            GridTableau.RowDefinitions.Clear();
            GridTableau.Children.Clear();
        }

        public abstract void AfficheTableau();
    }
}
