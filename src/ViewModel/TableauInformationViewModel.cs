/*
 * Handles user actions on the ListView listeTableauInformations. A click on a column header sorts
 * the shapes of the active ImageIRViewModel by that column, and a double-click hands the selected
 * row to RelViewModel.DoChangerCibleGrandeursPhysiques. The constructor attaches both handlers, so
 * MainWindow and its table must already exist. The last clicked header and the last direction
 * persist between clicks so that the order can toggle. Sorting moves items within the image's
 * existing collection rather than replacing it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using WeldaTix.ViewModel.Releve.ImagesViewModel;

namespace WeldaTix.ViewModel
{
    class TableauInformationViewModel : ViewModelBase
    {


        /// <summary>
        /// Supplies both the window controls and RelViewModel to the handlers below.
        /// </summary>
        private MainViewModel mainViewModel;
        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
            set { mainViewModel = value; }
        }

        public TableauInformationViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            // GridViewColumnHeader derives from ButtonBase, so one handler on the ListView
            // receives the bubbling Click of every column header.
            this.mainViewModel.MainWindow.Releve.TableauInformations.listeTableauInformations
                    .AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent,
                    new RoutedEventHandler(this.TrierSurClicEnTete));
            this.mainViewModel.MainWindow.Releve.TableauInformations.listeTableauInformations
                        .MouseDoubleClick += FocusForme;
        }

        private void FocusForme(object sender, MouseButtonEventArgs e)
        {
            var liste = sender as ListView;
            if (liste != null)
            {
                // Only the first selected item is used, and a double-click with nothing selected
                // does nothing.
                if (liste.SelectedItems.Count > 0)
                {
                    var selection = liste.SelectedItems[0];
                    mainViewModel.RelViewModel.DoChangerCibleGrandeursPhysiques(selection);
                }
            }
        }

        private void TrierSurClicEnTete(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                // The Padding header fills the space to the right of the last column and is not a
                // real column.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    // Clicking the same header again flips the direction, while a different header
                    // starts ascending. For example, Objet gives ascending, Objet again gives
                    // descending, and then Temp. Max. gives ascending.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    // The header text selects the sort key in Sort. A non-string header becomes
                    // null and matches nothing, but it is still remembered as the last click.
                    string header = headerClicked.Column.Header as string;
                    Sort(header, direction);

                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// This is null until the first click, so the first sort is always ascending.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        /// <summary>
        /// Each sort reorders the existing ListeFormeViewModel in place (Move), so the handlers
        /// subscribed to it keep seeing the shapes added later. OrderBy
        /// is stable, so equal keys keep their previous order.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorting applies only when the active MDI child is an ImageIRViewModel; otherwise the
            // click has no effect.
            ImageIRViewModel imageIR = mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIR != null)
            {
                // Keys are compared with the exact header captions, so renaming a column header in
                // the view requires changing the matching string here.
                if (sortBy == "Objet")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.Nom));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.Nom));
                }
                else if (sortBy == "Temp. Moy.")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.TempMoy));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.TempMoy));

                }
                else if (sortBy == "Temp. Max.")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.TempMax));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.TempMax));
                }
                else if (sortBy == "Temp. Min.")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.TempMin));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.TempMin));
                }
                else if (sortBy == "Emissivite")
                {
                    // The last three columns sort by GrandeursPhysiquesActuelles values rather
                    // than by the shape's own temperature properties.
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.GrandeursPhysiquesActuelles.Emissivite));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.GrandeursPhysiquesActuelles.Emissivite));
                }
                else if (sortBy == "Temp. Amb.")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.GrandeursPhysiquesActuelles.TempAmbiante));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.GrandeursPhysiquesActuelles.TempAmbiante));
                }
                else if (sortBy == "Dist. Effec.")
                {
                    if (direction.Equals(ListSortDirection.Ascending))
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderBy(i => i.GrandeursPhysiquesActuelles.DistanceEffective));
                    else
                        Reordonner(imageIR.ListeFormeViewModel, imageIR.ListeFormeViewModel.OrderByDescending(i => i.GrandeursPhysiquesActuelles.DistanceEffective));
                }
                else
                {
                    // An unknown caption leaves the collection untouched.
                    return;
                }
            }
        }

        //Réordonne la liste existante selon l'ordre trié (sans la remplacer)
        private static void Reordonner(ObservableCollection<FormeViewModel> liste, IEnumerable<FormeViewModel> ordre)
        {
            // ToList snapshots the sorted order before any Move changes the collection that the
            // query reads from.
            List<FormeViewModel> trie = ordre.ToList();
            // Positions before i are already final, so each item is found at index i or later and
            // moved up to i. For example, when [B, C, A] is sorted to [A, B, C], A moves from 2 to
            // 0 to give [A, B, C], and B and C are already in place.
            for (int i = 0; i < trie.Count; i++)
            {
                int ancien = liste.IndexOf(trie[i]);
                if (ancien != i)
                    liste.Move(ancien, i);
            }
        }
    }
}
