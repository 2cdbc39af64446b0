/*
 * Relays report-window actions to the inspection that RapViewModel marks as active: stepping to
 * the previous or next inspection in ListeInspectionViewModel, and adding or removing shapes in
 * that inspection's chart list. Each command is built on first read and cached, and its enable
 * check reads the active inspection's position in the list. The constructor hooks the tableau
 * combo box, so selection changes reach the active inspection's ChangeTableau. After every move
 * between inspections, the charts combo box is put back on its first entry.
 */
using System;
using System.Text;
using System.Windows.Input;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System.Windows.Controls;
using WeldaTix.ViewModel.Rapport;
using System.Collections.ObjectModel;
using System.Windows;
using WeldaTix.ViewModel.Converter;

namespace WeldaTix.ViewModel
{
    class GestionInspectionViewModel : ViewModelBase
    {
        //Declaration des variables et déclencheurs de la classe
        private MainViewModel mainViewModel;
      
        /// <summary>
        /// Each command field stays null until its property is first read, then holds the same
        /// instance for later bindings.
        /// </summary>
        private ICommand previousInspection;
        private ICommand nextInspection;
        private ICommand addSelectedForme;
        private ICommand removeSelectedForme;

        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }

        //Accesseurs
        public ICommand PreviousInspection
        {
            get
            {
                if (previousInspection == null)
                {
                    previousInspection = new RelayCommand(()=>this.DoPreviousInspection(), ()=>this.CanDoPreviousInspection());
                }

                return previousInspection;
            }
        }
        public ICommand NextInspection
        {
            get
            {
                if (nextInspection == null)
                {
                    nextInspection = new RelayCommand(() => this.DoNextInspection(), () => this.CanDoNextInspection());
                }

                return nextInspection;
            }
        }
        public ICommand AddSelectedForme
        {
            get
            {
                if (addSelectedForme == null)
                {
                    addSelectedForme = new RelayCommand(() => this.DoAddSelectedForme(), () => this.CanDoAddSelectedForme());
                }

                return addSelectedForme;
            }
        }
        public ICommand RemoveSelectedForme
        {
            get
            {
                if (removeSelectedForme == null)
                {
                    // Removal receives the clicked element as its parameter and is always enabled;
                    // the work is done in DoRemoveSelectedForme.
                    removeSelectedForme = new RelayCommand1Parameter((parameter) => this.DoRemoveSelectedForme(parameter), (parameter) => true);
                }

                return removeSelectedForme;
            }
        }

        public GestionInspectionViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            // MainWindow and its report view must already exist when this object is built, since
            // the handler is attached here once.
            this.mainViewModel.MainWindow.Rapport.RapportAnalyse.comboBoxTableau.SelectionChanged += ChangeTableau;
            
        }

        private void ChangeTableau(object sender, SelectionChangedEventArgs e)
        {
            // With no active inspection the selection change is ignored.
            if (sender is ComboBox && this.mainViewModel.RapViewModel.InspectionActive != null)
            {
                this.mainViewModel.RapViewModel.InspectionActive.ChangeTableau(sender, e);
            }
        }

        private void DoRemoveSelectedForme(object parameter)
        {
            // The parameter must be an Image whose DataContext is the shape to remove; any other
            // parameter type makes this cast throw.
            Image imageSupprimer = (Image)parameter;
            FormeViewModel forme = imageSupprimer.DataContext as FormeViewModel;
            if (forme != null)
            {
                this.mainViewModel.RapViewModel.InspectionActive.RemoveGraphe(forme);
            }
        }

        private bool CanDoAddSelectedForme()
        {
            ListeFormesConverter converter = new ListeFormesConverter();
            if (this.mainViewModel.RapViewModel.InspectionActive != null)
            {
                // The image's shape list and the inspection's current Graphes go to
                // ListeFormesConverter; the add command is enabled only when the result is a
                // non-empty ObservableCollection<FormeViewModel>, and disabled when there is no
                // active inspection or the result is anything else.
                ObservableCollection<FormeViewModel> formes = converter.Convert(new object[] { this.mainViewModel.RapViewModel.InspectionActive.ImageIRViewModel.ListeFormeViewModel,
                    this.mainViewModel.RapViewModel.InspectionActive.Graphes }, null, null, null) as ObservableCollection<FormeViewModel>;

                if (formes != null && formes.Count > 0)
                {
                    return true;
                }
            }
            
            return false;
        }

        private void DoAddSelectedForme()
        {
            FormeViewModel selectedForme = this.mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedItem as FormeViewModel;
            if (selectedForme != null)
            {
                // The chart model is generated only the first time a shape is charted; later adds
                // reuse it.
                if (selectedForme.ModelGraphiqueForme == null)
                {
                    selectedForme.GenerateGrapheModel();
                }

                // AddGraphe appends, so scrolling to the right end brings the new chart into view.
                this.mainViewModel.RapViewModel.InspectionActive.AddGraphe(selectedForme);
                this.mainViewModel.MainWindow.Rapport.RapportAnalyse.scroolGraphesInspection.ScrollToRightEnd();
            }
            
        }

        private bool CanDoPreviousInspection()
        {
            // Enabled only when the active inspection is not first: at index 2 the check is 1 >= 0
            // and passes, while at index 0 it is -1 and fails.
            if (this.mainViewModel.RapViewModel.InspectionActive != null && 
                this.mainViewModel.RapViewModel.ListeInspectionViewModel.IndexOf(this.mainViewModel.RapViewModel.InspectionActive) - 1 >= 0)
            {
                return true;
            }
            return false;

        }

        private void DoPreviousInspection()
        {
            // Relies on the enable check: the new active inspection is the one just before the
            // current one.
            this.mainViewModel.RapViewModel.InspectionActive = this.mainViewModel.RapViewModel.ListeInspectionViewModel[this.mainViewModel.RapViewModel.ListeInspectionViewModel.IndexOf(this.mainViewModel.RapViewModel.InspectionActive) - 1];
            this.mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedIndex = 0;
        }

        private bool CanDoNextInspection()
        {
            // Enabled while a later inspection exists: with Count 3, index 1 gives 2 <= 2 and
            // passes, while index 2 gives 3 <= 2 and fails. An active inspection absent from the
            // list gives IndexOf -1, so any non-empty list passes and the step goes to index 0.
            if (this.mainViewModel.RapViewModel.InspectionActive != null &&
                this.mainViewModel.RapViewModel.ListeInspectionViewModel.IndexOf(this.mainViewModel.RapViewModel.InspectionActive) + 1 <= this.mainViewModel.RapViewModel.ListeInspectionViewModel.Count - 1)
            {
                return true;
            }
            return false;
        }

        private void DoNextInspection()
        {
            // Moves one position forward, then resets the charts combo box just as the previous
            // step does.
            this.mainViewModel.RapViewModel.InspectionActive = this.mainViewModel.RapViewModel.ListeInspectionViewModel[this.mainViewModel.RapViewModel.ListeInspectionViewModel.IndexOf(this.mainViewModel.RapViewModel.InspectionActive) + 1];
            this.mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedIndex = 0;
        }
        
    }
}
