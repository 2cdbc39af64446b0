/*
 * Manages the report resources tab, which has two lists of image tiles: open images
 * (spImagesOuvertes) and inspections (spInspectionsOuvertes). Moving an ExplorerImageIR tile from
 * one list to the other also adds or removes an InspectionViewModel in both the view-model list
 * and the report model list. It also rebinds the tile border to either ExplorerSelectedPath or
 * InspectionSelectedPath. These two path strings on RapViewModel hold the selection state: clicks
 * toggle them, double-clicks and file drops move tiles, and the Can methods read them for command
 * enabling. Open MDI children are found by their local path when an inspection is previewed or
 * edited.
 */
using WeldaTix.ViewModel.Converter;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WeldaTix.View.RapportView;

namespace WeldaTix.ViewModel.Rapport
{
    /// <summary>
    /// Its constructor subscribes to controls of MainWindow's report views, so it can only be built
    /// once those views exist.
    /// </summary>
    class RessourceTabViewModel : ViewModelBase
    {
        private MainViewModel mainViewModel;
        public MainViewModel MainViewModel
        {
            get
            {
                return mainViewModel;
            }
        }

        /// <summary>
        /// Dropping files on the inspection list turns them into inspections, and dropping them on
        /// the open-images list turns them back. A double-click on the preview image or the
        /// analysis image opens the survey for editing.
        /// </summary>
        public RessourceTabViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;

            mainViewModel.MainWindow.Rapport.RapportRessources.listeInspections.Drop += new DragEventHandler(doDropInspections);
            mainViewModel.MainWindow.Rapport.RapportRessources.listeImagesOuvertes.Drop += new DragEventHandler(doDropImagesIROuvertes);
            mainViewModel.MainWindow.Rapport.RapportRessources.ApercuImageHitTestable.MouseLeftButtonDown += new MouseButtonEventHandler(DoEditerReleve);
            mainViewModel.MainWindow.Rapport.RapportAnalyse.RapportAnalyseImage.ImageIRHitTestable.MouseLeftButtonDown += new MouseButtonEventHandler(DoEditerReleveInspectionActive);
        }

        /// <summary>
        /// The tile's Tag holds the image's local path, and the rest of this class uses that string
        /// to identify tiles. Two click handlers are attached: one for selection, reached through
        /// RapViewModel, and one for drag start from the explorer view model. The inspection flag
        /// decides which list the tile joins and which selection path its border follows.
        /// </summary>
        public ExplorerImageIR GenererExplorerImageIR(ImageIRViewModel imageIRVM, bool inspection)
        {
            ExplorerImageIR explorerImageIR = new ExplorerImageIR();
            explorerImageIR.DataContext = imageIRVM;
            explorerImageIR.imageExplorer.Tag = imageIRVM.Uri.LocalPath;
            explorerImageIR.imageExplorer.MouseLeftButtonDown += new MouseButtonEventHandler(mainViewModel.RapViewModel.RessourceTabViewModel.OnSelection);
            explorerImageIR.imageExplorer.MouseLeftButtonDown += new MouseButtonEventHandler(mainViewModel.RelViewModel.ExplorerViewModel.doDragImageExplorer);
            if (!inspection)
            {
                // The border brush follows ExplorerSelectedPath through
                // StringCompareToBrushConverter, with this tile's path as the parameter. So the
                // brush is re-evaluated whenever the explorer selection changes to or away from
                // this path.
                Binding dragNDropStyle = new Binding("ExplorerSelectedPath");
                dragNDropStyle.Source = mainViewModel.RapViewModel;
                dragNDropStyle.Mode = BindingMode.OneWay;
                dragNDropStyle.ConverterParameter = explorerImageIR.imageExplorer.Tag;
                dragNDropStyle.Converter = new StringCompareToBrushConverter();
                explorerImageIR.imageBorderExplorer.SetBinding(Border.BorderBrushProperty, dragNDropStyle);
                mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items.Add(explorerImageIR);
            }
            else
            {
                Binding dragNDropStyleInspection = new Binding("InspectionSelectedPath");
                dragNDropStyleInspection.Source = mainViewModel.RapViewModel;
                dragNDropStyleInspection.Mode = BindingMode.OneWay;
                dragNDropStyleInspection.ConverterParameter = explorerImageIR.imageExplorer.Tag;
                dragNDropStyleInspection.Converter = new StringCompareToBrushConverter();
                explorerImageIR.imageBorderExplorer.SetBinding(Border.BorderBrushProperty, dragNDropStyleInspection);
                mainViewModel.MainWindow.Rapport.RapportRessources.spInspectionsOuvertes.Items.Add(explorerImageIR);
            }

            return explorerImageIR;
        }

        // pour ajouter un inspection
        public void DoAjouterInspection(string path)
        {
            // Tiles are matched by exact string equality between Tag and path, so a path that
            // differs only in case or form is not found.
            UIElement img = null;
            foreach (ExplorerImageIR item in mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items) // si dans les images ouvertes
            {
                if (((item.imageExplorer).Tag).ToString().Equals(path))
                {
                    img = item;
                    break;
                }
            }

            if (img != null)
            {
                // ExplorerSelectedPath is set before the move because AddInspection copies it into
                // InspectionSelectedPath and then clears it.
                mainViewModel.RapViewModel.ExplorerSelectedPath = path;
                AddInspection((ExplorerImageIR)img);
            }
            else // n'est pas dans l'explorer, il faut la trouver dans le mdi
            {
                // When no open-images tile has the path, the file is opened first. The tile list
                // is searched again only if an MDI image with that exact LocalPath is present
                // afterwards, and nothing moves unless a tile for the path is then in the
                // open-images list.
                mainViewModel.RelViewModel.GestionImageViewModel.OpenFile(new Uri(path), false, null);
                ImageIRViewModel currentImageIRVM = null;
                // The loop does not break, so if several MDI images share the path, the last one
                // wins.
                foreach (MdiChildViewModel mdiChildVM in mainViewModel.RelViewModel.MdiChildren)
                {
                    ImageIRViewModel imageIRViewModel = mdiChildVM as ImageIRViewModel;
                    if (imageIRViewModel != null && imageIRViewModel.Uri.LocalPath.Equals(path))
                    {
                        currentImageIRVM = imageIRViewModel; // current = ImageIRViewModel ouvert dans le mdi
                    }
                }

                if (currentImageIRVM != null)
                {
                    foreach (ExplorerImageIR item in mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items) // si dans les images ouvertes
                    {
                        if (((item.imageExplorer).Tag).ToString().Equals(path))
                        {
                            mainViewModel.RapViewModel.ExplorerSelectedPath = path;
                            AddInspection(item);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tile's DataContext must be an ImageIRViewModel, otherwise the cast throws before
        /// anything changes. The new inspection is added to both lists, and the border is rebound
        /// to InspectionSelectedPath because the tile now lives in the inspection list. Then the
        /// tile moves across, the list scrolls to show it, and the selection follows it.
        /// </summary>
        private void AddInspection(ExplorerImageIR explorerImageIR) // on ajoute l'inspection collection
        {
            AddInListeInspection(new InspectionViewModel(mainViewModel, (ImageIRViewModel)explorerImageIR.DataContext)); // on ajoute l'inspection à la collection

            // A count of one means the list was empty before this add, so the first inspection
            // becomes active. Later additions leave the active inspection unchanged.
            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count == 1)
            {
                mainViewModel.RapViewModel.InspectionActive = mainViewModel.RapViewModel.ListeInspectionViewModel[0];
            }

            Binding dragNDropStyle = new Binding("InspectionSelectedPath");
            dragNDropStyle.Source = mainViewModel.RapViewModel;
            dragNDropStyle.Mode = BindingMode.OneWay;
            dragNDropStyle.ConverterParameter = explorerImageIR.imageExplorer.Tag;
            dragNDropStyle.Converter = new StringCompareToBrushConverter();
            explorerImageIR.imageBorderExplorer.SetBinding(Border.BorderBrushProperty, dragNDropStyle);

            mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items.Remove(explorerImageIR);
            mainViewModel.MainWindow.Rapport.RapportRessources.spInspectionsOuvertes.Items.Add(explorerImageIR);
            mainViewModel.MainWindow.Rapport.RapportRessources.scrollviewerInspections.ScrollToBottom();
            // The copy must happen before the clear below; swapping the two lines would leave both
            // selections null.
            mainViewModel.RapViewModel.InspectionSelectedPath = mainViewModel.RapViewModel.ExplorerSelectedPath;
            mainViewModel.RapViewModel.ExplorerSelectedPath = null;
            CommandManager.InvalidateRequerySuggested();
            mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedIndex = 0;
        }

        /// <summary>
        /// The view-model list and the report's model list are always changed together through this
        /// pair of methods, so they keep the same members.
        /// </summary>
        private void AddInListeInspection(InspectionViewModel inspectionViewModel)
        {
            mainViewModel.RapViewModel.ListeInspectionViewModel.Add(inspectionViewModel);
            mainViewModel.RapViewModel.Rapport.ListeInspectionModel.Add(inspectionViewModel.InspectionModel);
        }

        private void RemoveInListeInspection(InspectionViewModel inspectionViewModel)
        {
            mainViewModel.RapViewModel.ListeInspectionViewModel.Remove(inspectionViewModel);
            mainViewModel.RapViewModel.Rapport.ListeInspectionModel.Remove(inspectionViewModel.InspectionModel);
        }

        /// <summary>
        /// The inspection is matched by reference to the image view model. Only the two lists
        /// change: the tile, the active inspection and both selection paths are left as they are.
        /// </summary>
        public void RemoveListeInspectionViewModel(ImageIRViewModel imageIRVM)
        {
            InspectionViewModel inspecVM = null;
            // If no inspection matches, inspecVM stays null and there is nothing to remove.
            foreach (InspectionViewModel inspecVMInListe in mainViewModel.RapViewModel.ListeInspectionViewModel)
            {
                if (inspecVMInListe.ImageIRViewModel == imageIRVM)
                {
                    inspecVM = inspecVMInListe;
                }
            }

            if (inspecVM != null)
                RemoveInListeInspection(inspecVM);
        }

        /// <summary>
        /// Enabled only while a tile in the open-images list is selected.
        /// </summary>
        public bool CanDoAjouterInspection()
        {
            if (mainViewModel.RapViewModel.ExplorerSelectedPath != null)
            {
                return true;
            }
            return false;
        }

        // pour supprimer un inspection
        public void DoSupprimerInspection(string path)
        {
            // Only tiles currently in the inspection list are looked at. A path that is not an
            // inspection is ignored, for example a file dropped back on the list it is already in.
            UIElement img = null;
            foreach (ExplorerImageIR item in mainViewModel.MainWindow.Rapport.RapportRessources.spInspectionsOuvertes.Items) // si dans les images ouvertes
            {
                if (((item.imageExplorer).Tag).ToString().Equals(path))
                {
                    img = item;
                    break;
                }
            }

            if (img != null)
            {
                mainViewModel.RapViewModel.InspectionSelectedPath = path;
                SupprInspection((ExplorerImageIR)img);
            }
        }

        /// <summary>
        /// The tile leaves the inspection list. If no inspection is left, the tab at index 1 is
        /// shown and nothing is active. If the removed inspection was the active one, the first
        /// remaining inspection takes over. The border is then rebound to the explorer selection,
        /// the tile returns to the open-images list, and the preview is cleared.
        /// </summary>
        private void SupprInspection(ExplorerImageIR explorerImageIR)
        {
            // On retire l'inspection de la collection
            InspectionViewModel inspecVM = null;
            foreach (InspectionViewModel inspectionVMInListe in mainViewModel.RapViewModel.ListeInspectionViewModel)
            {
                if (inspectionVMInListe.ImageIRViewModel == (ImageIRViewModel)(explorerImageIR.DataContext))
                {
                    inspecVM = inspectionVMInListe;
                }
            }

            if (inspecVM != null)
            {
                RemoveInListeInspection(inspecVM);
            }

            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count == 0)
            {
                mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex = 1;
                mainViewModel.RapViewModel.InspectionActive = null;
            }
            else if (inspecVM == mainViewModel.RapViewModel.InspectionActive)
            {
                mainViewModel.RapViewModel.InspectionActive = mainViewModel.RapViewModel.ListeInspectionViewModel[0];
            }

            Binding dragNDropStyle = new Binding("ExplorerSelectedPath");
            dragNDropStyle.Source = mainViewModel.RapViewModel;
            dragNDropStyle.Mode = BindingMode.OneWay;
            dragNDropStyle.ConverterParameter = explorerImageIR.imageExplorer.Tag;
            dragNDropStyle.Converter = new StringCompareToBrushConverter();
            explorerImageIR.imageBorderExplorer.SetBinding(Border.BorderBrushProperty, dragNDropStyle);

            mainViewModel.MainWindow.Rapport.RapportRessources.spInspectionsOuvertes.Items.Remove(explorerImageIR);
            mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items.Add(explorerImageIR);
            mainViewModel.MainWindow.Rapport.RapportRessources.ApercuImage.DataContext = null;
            // DoSupprimerInspection set InspectionSelectedPath to this tile's path, so the moved
            // tile stays selected in its new list.
            mainViewModel.RapViewModel.ExplorerSelectedPath = mainViewModel.RapViewModel.InspectionSelectedPath;
            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count == 0)
            {
                mainViewModel.RapViewModel.InspectionSelectedPath = null;
            }
            else
            {
                // The loop breaks on its first item, so the selection moves to the first remaining
                // inspection. For example, after removing B from A, B, C, the selection becomes
                // A's path.
                foreach (InspectionViewModel item in mainViewModel.RapViewModel.ListeInspectionViewModel)
                {
                    mainViewModel.RapViewModel.InspectionSelectedPath = item.ImageIRViewModel.Uri.LocalPath;
                    break;
                }
            }
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanDoSupprimerInspection()
        {
            if (mainViewModel.RapViewModel.InspectionSelectedPath != null)
            {
                return true;
            }
            return false;
        }

        // pour la sélection d'image
        public void OnSelection(object sender, MouseButtonEventArgs e)
        {
            // Get sender image
            string path = null;
            // Only images whose Tag is set count, which covers the tiles built by
            // GenererExplorerImageIR.
            Image senderImage = sender as Image;

            if (senderImage != null && senderImage.Tag != null)
            {
                path = senderImage.Tag.ToString();
            }

            if (path != null)
            {
                // The list a tile belongs to is found by going six Parent levels up and checking
                // the name. Any null parent or failed cast throws, the empty catch swallows it,
                // and inspection stays false, so the click is handled as an open-images click.
                bool inspection = false;
                try
                {
                    FrameworkElement parent = (FrameworkElement)senderImage.Parent;
                    FrameworkElement grandParent = (FrameworkElement)parent.Parent;
                    FrameworkElement grandParent2 = (FrameworkElement)grandParent.Parent;
                    FrameworkElement grandParent3 = (FrameworkElement)grandParent2.Parent;
                    FrameworkElement grandParent4 = (FrameworkElement)grandParent3.Parent;
                    FrameworkElement grandParent5 = (FrameworkElement)grandParent4.Parent;
                    if (grandParent5.Name.Equals("spInspectionsOuvertes"))
                    {
                        inspection = true;
                    }
                }
                catch { }

                if (!inspection) // si la source de l'image est de l'explorateur
                {
                    // WPF first raises the click with ClickCount 1, so the first half of a
                    // double-click has already toggled the selection. The second half then moves
                    // the tile and clears the explorer selection, even if nothing was moved.
                    if (e.ClickCount == 2)
                    {
                        DoAjouterInspection(path);
                        mainViewModel.RapViewModel.ExplorerSelectedPath = null;
                    }
                    else if (mainViewModel.RapViewModel.ExplorerSelectedPath != null && mainViewModel.RapViewModel.ExplorerSelectedPath.Equals(path))
                    {
                        mainViewModel.RapViewModel.ExplorerSelectedPath = null; // désélection
                    }
                    else
                    {
                        mainViewModel.RapViewModel.ExplorerSelectedPath = path;
                    }
                }
                else // si la source de l'image est des inspections
                {
                    // In the inspection list a click only toggles selection; a double-click there
                    // does nothing more.
                    if (mainViewModel.RapViewModel.InspectionSelectedPath != null && mainViewModel.RapViewModel.InspectionSelectedPath.Equals(path))
                    {
                        mainViewModel.RapViewModel.InspectionSelectedPath = null; // désélection
                    }
                    else
                    {
                        mainViewModel.RapViewModel.InspectionSelectedPath = path;
                    }
                }

                // Asks WPF to re-run the Can methods, because command enabling depends on the two
                // selection paths.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// The preview shows the MDI image whose LocalPath equals InspectionSelectedPath. When no
        /// image matches, DataContext becomes null and the preview is cleared.
        /// </summary>
        public void MiseAJoursApercu()
        {
            ImageIRViewModel imageToPreview = null;

            foreach (MdiChildViewModel mdiChildVM in mainViewModel.RelViewModel.MdiChildren)
            {
                ImageIRViewModel imageIRViewModel = mdiChildVM as ImageIRViewModel;
                if (imageIRViewModel != null && imageIRViewModel.Uri.LocalPath.Equals(mainViewModel.RapViewModel.InspectionSelectedPath))
                {
                    imageToPreview = imageIRViewModel; // current = ImageIRViewModel ouvert dans le mdi
                }
            }

            mainViewModel.MainWindow.Rapport.RapportRessources.ApercuImage.DataContext = imageToPreview;
        }

        /// <summary>
        /// Nothing happens unless the selected inspection's image is open in the MDI area. If it
        /// is, that image gets focus, ribbon tab 0 is selected and survey mode is opened.
        /// </summary>
        public void DoEditerReleve()
        {
            if (mainViewModel.RapViewModel.InspectionSelectedPath != null)
            {
                ImageIRViewModel imageToWorkOn = null;

                foreach (MdiChildViewModel mdiImageVM in mainViewModel.RelViewModel.MdiChildren)
                {
                    ImageIRViewModel imageIRViewModel = mdiImageVM as ImageIRViewModel;
                    if (imageIRViewModel != null && imageIRViewModel.Uri.LocalPath.Equals(mainViewModel.RapViewModel.InspectionSelectedPath))
                    {
                        imageToWorkOn = imageIRViewModel; // current = ImageIRViewModel ouvert dans le mdi
                    }
                }

                if (imageToWorkOn != null)
                {
                    imageToWorkOn.MdiChild.Focus(); // on rend l'image active
                    mainViewModel.MainWindow.Rubban.Ribbon.SelectedIndex = 0; // on revient dans le ruban releve
                    mainViewModel.DoOuvrirModeReleveCommand(); // on change le mode pour montrer la palette de couleur
                }
            }
        }

        /// <summary>
        /// A single click is ignored; only a double-click leads to editing.
        /// </summary>
        public void DoEditerReleve(object sender, MouseButtonEventArgs e) // version avec souris
        {
            if (e.ClickCount == 2)
            {
                DoEditerReleve();
            }
        }

        /// <summary>
        /// Unlike DoEditerReleve, this one finds the image through InspectionActive by reference
        /// instead of through the selected path.
        /// </summary>
        public void DoEditerReleveInspectionActive(object sender, MouseButtonEventArgs e) // version avec souris II
        {
            if (e.ClickCount == 2)
            {
                ImageIRViewModel imageToWorkOn = null;

                foreach (MdiChildViewModel mdiImageVM in mainViewModel.RelViewModel.MdiChildren)
                {
                    ImageIRViewModel imageIRViewModel = mdiImageVM as ImageIRViewModel;
                    if (imageIRViewModel != null && imageIRViewModel == mainViewModel.RapViewModel.InspectionActive.ImageIRViewModel)
                    {
                        imageToWorkOn = imageIRViewModel; // current = ImageIRViewModel ouvert dans le mdi
                    }
                }

                if (imageToWorkOn != null)
                {
                    imageToWorkOn.MdiChild.Focus(); // on rend l'image active
                    mainViewModel.MainWindow.Rubban.Ribbon.SelectedIndex = 0; // on revient dans le ruban releve
                    mainViewModel.DoOuvrirModeReleveCommand(); // on change le mode pour montrer la palette de couleur
                }
            }
        }

        public bool CanDoEditerReleve()
        {
            if (mainViewModel.RapViewModel.InspectionSelectedPath == null)
                return false;
            return true;
        }

        /// <summary>
        /// Switches to the tab at index 2 only when at least one inspection exists.
        /// </summary>
        public void DoPasserOngletAnalyse()
        {
            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0)
            {
                mainViewModel.MainWindow.Rapport.Onglets.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// The tab switch happens first regardless. Then the inspection whose path equals the
        /// selection becomes active, and the active inspection stays as it is when the selection
        /// matches none.
        /// </summary>
        public void DoPasserOngletAnalyseSpeficique()
        {
            DoPasserOngletAnalyse();

            if (mainViewModel.RapViewModel.InspectionSelectedPath != null)
            {
                foreach (InspectionViewModel item in mainViewModel.RapViewModel.ListeInspectionViewModel)
                {
                    if (item.ImageIRViewModel.Uri.LocalPath.Equals(mainViewModel.RapViewModel.InspectionSelectedPath))
                    {
                        mainViewModel.RapViewModel.InspectionActive = item;
                    }
                }
            }
        }

        public bool CanDoPasserOngletAnalyse()
        {
            if (mainViewModel.RapViewModel.ListeInspectionViewModel.Count > 0)
                return true;

            return false;
        }

        // pour autoriser le drop
        public void doDropInspections(object sender, DragEventArgs e)
        {
            if (e.Data is DataObject)
            {
                DataObject dataObject = e.Data as DataObject;
                if (dataObject != null && dataObject.ContainsFileDropList())
                {

                    StringCollection filePaths = dataObject.GetFileDropList();

                    foreach (string filename in filePaths)
                    {
                        DoAjouterInspection(filename);
                    }
                }
            }
        }

        /// <summary>
        /// Each dropped file is moved back from the inspection list. Files that are not inspections
        /// are ignored by DoSupprimerInspection.
        /// </summary>
        private void doDropImagesIROuvertes(object sender, DragEventArgs e)
        {
            if (e.Data is DataObject)
            {
                DataObject dataObject = e.Data as DataObject;
                if (dataObject != null && dataObject.ContainsFileDropList())
                {

                    StringCollection filePaths = dataObject.GetFileDropList();

                    foreach (string filename in filePaths)
                    {
                        DoSupprimerInspection(filename);
                    }
                }
            }
        }

        /// <summary>
        /// The image is first moved back out of the inspections if needed, so its tile is then
        /// found in the open-images list. It is matched by view-model reference and removed, and
        /// the explorer selection is cleared if it pointed at that tile.
        /// </summary>
        public void DoSupprimerImageOuverte(ImageIRViewModel imageIRVM)
        {
            mainViewModel.RapViewModel.RessourceTabViewModel.DoSupprimerInspection(imageIRVM.Uri.LocalPath);
            ExplorerImageIR imgIrInspectionSelected = null;
            foreach (ExplorerImageIR item in mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items)
            {
                if (item.DataContext != null && item.DataContext == imageIRVM)
                {
                    imgIrInspectionSelected = item;
                }
            }

            if (imgIrInspectionSelected != null)
            {
                mainViewModel.MainWindow.Rapport.RapportRessources.spImagesOuvertes.Items.Remove(imgIrInspectionSelected);
                if (mainViewModel.RapViewModel.ExplorerSelectedPath != null && mainViewModel.RapViewModel.ExplorerSelectedPath.Equals(imgIrInspectionSelected.imageExplorer.Tag))
                {
                    mainViewModel.RapViewModel.ExplorerSelectedPath = null;
                }
            }
        }

        /// <summary>
        /// Collection-change handler that makes the graph combo box's ItemsSource multi-binding
        /// re-read its sources, then selects the first entry. Nothing is refreshed when no
        /// multi-binding is set on ItemsSource.
        /// </summary>
        public void UpdateBindingGrapheList(object sender, NotifyCollectionChangedEventArgs e)
        {
            MultiBindingExpression expression = BindingOperations.GetMultiBindingExpression(this.MainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques, ComboBox.ItemsSourceProperty);

            if (expression != null)
            {
                expression.UpdateTarget();
            }

            mainViewModel.MainWindow.Rapport.RapportAnalyse.ComboboxGraphiques.SelectedIndex = 0;
        }
    }
}
