using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Xml.Serialization;
using WeldaTix.Model.Rapport;
using WeldaTix.Model.Images;

namespace WeldaTix.ViewModel
{
    public enum TypeExplorer { ExplorerReleve, ExplorerRapport }
    /// <summary>
    /// One table column: its Nom, the Path it binds to, and an optional Converter.
    /// </summary>
    struct ligneTableau { public string Nom; public string Path; public IValueConverter Converter;}

    /// <summary>
    /// Explorateur de fichiers : liste les images et rapports (.rap) du dossier parcouru. Celui du
    /// relevé ouvre le fichier choisi, celui du rapport en fait la sélection du rapport.
    /// </summary>
    class ExplorerViewModel : ViewModelBase
    {
        #region Attributs

        private MainViewModel mainViewModel;
        private TypeExplorer typeExplorer;
        private string urlParcourir;
        private ObservableCollection<FileInfo> fichiers = new ObservableCollection<FileInfo>();
        private FileInfo fichierSelectionne;
        private ICommand ouvrirFichier;

        #endregion

        #region Proprietes

        /// <summary>
        /// Dossier parcouru ; le changer relit la liste des fichiers.
        /// </summary>
        public string UrlParcourir
        {
            get { return urlParcourir; }
            set
            {
                urlParcourir = value;
                fichiers.Clear();
                if (Directory.Exists(value))
                {
                    foreach (FileInfo fichier in ListerFichiers(value, "*.*").Where(f => ImageModel.IsImageFile(new Uri(f.FullName)) || RapportModel.IsRapFile(new Uri(f.FullName))))
                    {
                        fichiers.Add(fichier);
                    }
                }
                OnPropertyChanged("UrlParcourir");
            }
        }

        public ObservableCollection<FileInfo> Fichiers
        {
            get { return fichiers; }
        }

        /// <summary>
        /// Dans l'explorateur du rapport, la sélection devient le chemin choisi du rapport.
        /// </summary>
        public FileInfo FichierSelectionne
        {
            get { return fichierSelectionne; }
            set
            {
                fichierSelectionne = value;
                if (typeExplorer == TypeExplorer.ExplorerRapport && value != null)
                {
                    mainViewModel.RapViewModel.ExplorerSelectedPath = value.FullName;
                }
                OnPropertyChanged("FichierSelectionne");
            }
        }

        /// <summary>
        /// Ouvre le fichier sélectionné (explorateur du relevé).
        /// </summary>
        public ICommand OuvrirFichier
        {
            get
            {
                return ouvrirFichier ?? (ouvrirFichier = new RelayCommand(() => mainViewModel.RelViewModel.GestionImageViewModel.OpenFile(new Uri(fichierSelectionne.FullName)),
                    () => typeExplorer == TypeExplorer.ExplorerReleve && fichierSelectionne != null));
            }
        }

        #endregion

        #region Constructeurs

        public ExplorerViewModel(MainViewModel mainViewModel, TypeExplorer typeExplorer)
        {
            this.mainViewModel = mainViewModel;
            this.typeExplorer = typeExplorer;
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Fichiers du dossier qui répondent au filtre, triés par nom.
        /// </summary>
        public static List<FileInfo> ListerFichiers(string dossier, string filtre)
        {
            return new DirectoryInfo(dossier).GetFiles(filtre).OrderBy(f => f.Name).ToList();
        }

        /// <summary>
        /// Commence le glisser d'une vignette : la donnée est la liste de fichiers du chemin que
        /// porte son Tag, comme l'attendent les listes du rapport qui la reçoivent.
        /// </summary>
        public void doDragImageExplorer(object sender, MouseButtonEventArgs e)
        {
            string chemin = (sender as FrameworkElement)?.Tag as string;
            if (chemin != null)
            {
                DataObject donnees = new DataObject();
                donnees.SetFileDropList(new System.Collections.Specialized.StringCollection { chemin });
                DragDrop.DoDragDrop(sender as DependencyObject, donnees, DragDropEffects.Copy);
            }
        }

        #endregion
    }
}
