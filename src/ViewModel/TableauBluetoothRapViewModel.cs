/*
 * Builds the Bluetooth section of the report as a WPF grid. Each device from TabBluetoothViewModel
 * gets a bold header row with its name and address, followed by a nested three-column grid that
 * lists its measures. The measure name is plain text, while the value and use are one-way bindings
 * to the BtDeviceViewMeausure, so those cells follow later changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WPF.MDI;
using WeldaTix.Model.Images;
using System.Windows.Data;
using System.Windows.Media;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.Model.Images.Chunk;
using WeldaTix.ViewModel.Releve.BluetoothViewModel;
using WeldaTix.ViewModel.Converter;

namespace WeldaTix.ViewModel
{
    class TableauBluetoothRapViewModel : TableauViewModel
    {
        private TabBluetoothViewModel TabBluetooth;

        #region Constructeur
        /// <summary>
        /// Removes column index 1 of the base grid; everything this class adds is placed in column
        /// 0.
        /// </summary>
        public TableauBluetoothRapViewModel(MainViewModel mainViewModel, TabBluetoothViewModel Tab) : base(mainViewModel)
        {
            TabBluetooth = Tab;
            GridTableau.ColumnDefinitions.RemoveAt(1);
            NomTableau = MainViewModel.RmRapport.GetString("Bluetooth");
        }
        #endregion

        /// <summary>
        /// Rebuilds the grid from scratch on each call. i counts rows of the outer grid, two per
        /// device (the header, then the nested grid), and j counts rows inside the current nested
        /// grid.
        /// </summary>
        public override void AfficheTableau()
        {

            int i = 0;  // Numéro de la ligne à afficher
            int j = 0;  // Numéro de la ligne à afficher

            int NBDevice = TabBluetooth.NBDevice;
            List<BtDeviceViewMeausure> listmeasure;

            // Rows and children are cleared first so that repeated calls do not stack old rows.
            GridTableau.RowDefinitions.Clear();
            GridTableau.Children.Clear();
            clearGrid();

            for (int l = 0; l < NBDevice; l++)
            {
                RowDefinition ligneTableau = new RowDefinition();
                ligneTableau.Height = GridLength.Auto;
                GridTableau.RowDefinitions.Add(ligneTableau);

                TextBox device = new TextBox();
                // The header text is the device name and address, both fetched by the same index
                // l.
                device.Text = TabBluetooth.GetNameDevice(l) + " " + TabBluetooth.GetAddressDevice(l);
                device.Background = Brushes.Gainsboro;
                device.FontWeight = FontWeights.Bold;
                device.IsReadOnly = true;
                device.TextAlignment = TextAlignment.Center;
                ImageBrush icone = new ImageBrush(TabBluetooth.GetIconeDevice(l));
                icone.Stretch = Stretch.None;
                icone.AlignmentX = AlignmentX.Right;

                Border border = new Border();
                border.BorderThickness = new Thickness(1);
                border.BorderBrush = Brushes.Black;
                Grid.SetRow(border, i);
                Grid.SetColumn(border, 0);
                border.Child = device;
                GridTableau.Children.Add(border);

                addRow();
                // i moves past the header so that the nested grid lands on the next outer row, and
                // j restarts for the new device.
                i++;
                j = 0;

                Grid tabdevice = new Grid();
                ColumnDefinition colonne1 = new ColumnDefinition();
                tabdevice.ColumnDefinitions.Add(colonne1);
                ColumnDefinition colonne2 = new ColumnDefinition();
                tabdevice.ColumnDefinitions.Add(colonne2);
                ColumnDefinition colonne3 = new ColumnDefinition();
                tabdevice.ColumnDefinitions.Add(colonne3);

                Grid.SetRow(tabdevice, i);
                Grid.SetColumn(tabdevice, 0);
                GridTableau.Children.Add(tabdevice);

                // The nested grid gets one row here and one more after each measure, so n measures
                // leave n + 1 rows with the last one empty. With 2 measures, rows 0 and 1 hold
                // cells and row 2 stays blank.
                addRow(tabdevice);

                listmeasure = TabBluetooth.GetListMeasureDevice(l);

                foreach (BtDeviceViewMeausure uneMesure in listmeasure)
                {
                    ImageBrush imageMesure = new ImageBrush(uneMesure.IconeMeasure);

                    createTextoxCelulle(tabdevice, uneMesure.Measure.name, j, 0, null);
                    // Bound to the Measure and MeasureUse properties, whose setters raise
                    // notification, so the value and use cells update when a measure is applied or
                    // withdrawn.
                    createTextoxCelulleBinding(tabdevice, "Measure", j, 1, uneMesure, new MeasureConverter());
                    createTextoxCelulleBinding(tabdevice, "MeasureUse", j, 2, uneMesure, new MesureUseStringConverter());
                    addRow(tabdevice);
                    j++;
                }
                addRow();
                // Moves past the nested grid, ready for the next device's header.
                i++;
            }
        }

        /// <summary>
        /// Adds an auto-height row, so each row sizes to its cells.
        /// </summary>
        protected void addRow(Grid tab)
        {
            RowDefinition ligneTableau = new RowDefinition();
            ligneTableau.Height = GridLength.Auto;
            tab.RowDefinitions.Add(ligneTableau);
        }

        protected void createTextoxCelulle(Grid tab, String text, int ligne, int colonne, ImageBrush icone)
        {
            TextBox celulle = new TextBox();
            celulle.IsReadOnly = true;
            celulle.Text = text;

            // Without an icon the cell keeps the default TextBox background. With one, the image
            // is drawn unscaled at the cell's right edge.
            if (icone != null)
            {
                icone.AlignmentX = AlignmentX.Right;
                icone.Stretch = Stretch.None;
                celulle.Background = icone;
            }
            Border border = new Border();
            border.BorderThickness = new Thickness(0.5);
            border.BorderBrush = Brushes.Black;
            Grid.SetRow(border, ligne);
            Grid.SetColumn(border, colonne);
            border.Child = celulle;
            tab.Children.Add(border);
        }

        /// <summary>
        /// source is the object the path resolves against. OneWay suits these read-only cells, and
        /// a null converter leaves the value to WPF's default conversion to text.
        /// </summary>
        protected void createTextoxCelulleBinding(Grid tab, String bindingPath, int ligne, int colonne, MdiChildViewModel source, IValueConverter converter)
        {
            TextBox celulle = new TextBox();
            celulle.IsReadOnly = true;
            Binding binding = new Binding(bindingPath);
            binding.Source = source;
            binding.Mode = BindingMode.OneWay;

            if (converter != null)
            {
                binding.Converter = converter;
            }

            celulle.SetBinding(TextBox.TextProperty, binding);

            Border border = new Border();
            border.BorderThickness = new Thickness(0.5);
            border.BorderBrush = Brushes.Black;
            Grid.SetRow(border, ligne);
            Grid.SetColumn(border, colonne);
            border.Child = celulle;
            tab.Children.Add(border);
        }
    }
}
