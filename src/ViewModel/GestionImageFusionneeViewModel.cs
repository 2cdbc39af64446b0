using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using WeldaTix.Model;
using WeldaTix.Model.Images;
using WeldaTix.ViewModel.Releve.ImagesViewModel;
using WPF.MDI;

namespace WeldaTix.ViewModel
{
    /// <summary>
    /// Représente le ViewModel gérant la fenêtre : sous onglet de calcul / Traitement des images / Fusionner image numérique et IR
    /// </summary>
    class GestionImageFusionneeViewModel : ViewModelBase
    {

        #region private members
        private MainViewModel mainViewModel;
        private ICommand ouvrirImageFusionnee;
        /// <summary>
        /// Keyed by camera identifier and sensor id joined as one string, valued by the top-left
        /// offset in reduced-scale pixels (multiplied by cooefficientTailleMatrice), not display
        /// pixels.
        /// </summary>
        private SerializableDictionary<string, PointInt> correspondanceNoSerieCameraPosition = new SerializableDictionary<string, PointInt>();

        #endregion

        #region public members
        
        /// <summary>
        /// Notre ViewModel parent
        /// </summary>
        public MainViewModel MainViewModel
        {
            get
            {
                return this.mainViewModel;
            }
            set
            {
                this.mainViewModel = value;
            }
        }

        /// <summary>
        /// Action qui permet de tenter l'ouverture de l'image fusionnée
        /// </summary>
        public ICommand OuvrirImageFusionnee
        {
            get
            {
                if (this.ouvrirImageFusionnee == null)
                    this.ouvrirImageFusionnee = new RelayCommand(() => this.DoOuvrirImageFusionnee(), () => this.CanDoOuvrirImageFusionnee());
                return this.ouvrirImageFusionnee;
            }
        }
        
        /// <summary>
        /// Permet la sauvegarde des positions des caméras connues au cours de la création de l'image fusionnée.
        /// </summary>
        public SerializableDictionary<string, PointInt> CorrespondanceNoSerieCameraPosition
        {
            get
            {
                return this.correspondanceNoSerieCameraPosition;
            }
            set
            {
                this.correspondanceNoSerieCameraPosition = value;
                OnPropertyChanged("CorrespondanceNoSerieCameraPosition");
            }
        }

        #endregion

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        /// <param name="mainViewModel">Le parent du ViewModel</param>
        public GestionImageFusionneeViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            // The positions are written only when the main window closes, so offsets learned in a
            // session that ends without Closing being raised are lost.
            mainViewModel.MainWindow.Closing += this.ClosingMainWindow;
            LoadCorrespondanceNoSerieCameraPosition();
        }

        /// <summary>
        /// Cherche le fichier de sauvegarde des caméras déja positionnées dans les images fusionnees
        /// </summary>
        private void LoadCorrespondanceNoSerieCameraPosition()
        {

            //On les récupère si elles existent
            try
            {
                // Missing, unreadable or malformed file all fall into the catch below; the session
                // then starts with no remembered position.
                using (XmlReader reader = XmlReader.Create(App.DataDirectory.LocalPath + "correspondanceNoSerieCameraPosition.xml"))
                {
                    correspondanceNoSerieCameraPosition.ReadXml(reader);
                }
            }
            catch
            {
                // A fresh dictionary replaces any entries already read before the failure, so a
                // partly valid file contributes nothing.
                correspondanceNoSerieCameraPosition = new SerializableDictionary<string, PointInt>();
            }
        }

        /// <summary>
        /// Permet la sauvegarde des positions des caméras déja positionnées dans les images fusionnees
        /// </summary>
        private void ClosingMainWindow(object sender, CancelEventArgs e)
        {
            // Overwrites the previous file on each close; any exception here escapes into the
            // Closing handler.
            using (XmlWriter writer = XmlWriter.Create(App.DataDirectory.LocalPath + "correspondanceNoSerieCameraPosition.xml"))
            {
                correspondanceNoSerieCameraPosition.WriteXml(writer);
            }
        }

        /// <summary>
        /// Test si l'on peux ouvrir une image fusionnee
        /// </summary>
        /// <returns>True si l'on peux ouvrir une image fusionnee sinon, false.</returns>
        private bool CanDoOuvrirImageFusionnee()
        {
            // Enabled only while the active MDI child is an infrared image that has a paired
            // visible image.
            ImageIRViewModel imageIRVM = this.mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;
            if (imageIRVM != null)
                if (imageIRVM.ImageNumVM != null)
                    return true;
            return false;
        }

        /// <summary>
        /// Tente d'ouvrir une image fusionnee
        /// </summary>
        private void DoOuvrirImageFusionnee()
        {
            ImageIRViewModel imageIRVM = this.mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel;

            if (imageIRVM != null)
                OpenImageFusionnee(imageIRVM);
        }
        
        /// <summary>
        /// Ouvre ou affiche l'image fusionnee
        /// </summary>
        /// <param name="imageIRVM">La ViewModel de l'imageIR utilisee pour la fusion</param>
        public void OpenImageFusionnee(ImageIRViewModel imageIRVM)
        {
            // The fused view model is created once per infrared image and reused afterwards,
            // keeping its position and opacity when the window is reopened.
            if (imageIRVM.ImageFusionneeViewModel == null)
            {
                ImageFusionneeViewModel imageFusionnee = new ImageFusionneeViewModel(this.mainViewModel, imageIRVM, imageIRVM.ImageNumVM);
                imageIRVM.ImageFusionneeViewModel = imageFusionnee;
            }

            //Si elle n'est pas déjà ouvert, on l'ouvre
            if (!mainViewModel.RelViewModel.MdiChildren.Contains(imageIRVM.ImageFusionneeViewModel))
            {
                // Positioning hooks the window's Loaded event, so it must run after the child is
                // opened and has a window to attach to.
                this.mainViewModel.RelViewModel.GestionImageViewModel.OpenMdiChild(imageIRVM.ImageFusionneeViewModel);
                imageIRVM.ImageFusionneeViewModel.PositionnerImageFusionneeOuvertureMdiChild();
            }
            else
                imageIRVM.ImageFusionneeViewModel.MdiChild.Focus();
        }
    }

    /// <summary>
    /// Permet de sseriliaser un dictionnaire
    /// </summary>
    /// <typeparam name="TKey">La clé</typeparam>
    /// <typeparam name="TValue">Ca valeur</typeparam>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {

        /// <summary>
        /// Lis le fichier pour en extraire les valeurs de mon dictionnaires
        /// </summary>
        /// <param name="reader">Le XmlReader</param>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Read before advancing: after Read() an empty root element can no longer be told
            // apart from one with children.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            bool lectureReussie = true;

            // Skips any node that is not an item, so the Items wrapper written by WriteXml and
            // whitespace are stepped over; lectureReussie stops the loop at end of input.
            while (reader.NodeType != XmlNodeType.EndElement && lectureReussie != false)
            {
                if (reader.Name == "item")
                {
                    reader.ReadStartElement("item");

                    reader.ReadStartElement("key");
                    TKey key = (TKey)keySerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadStartElement("value");
                    TValue value = (TValue)valueSerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    // Add throws on a duplicate key, so a file listing the same camera twice makes
                    // the whole load fail.
                    this.Add(key, value);

                    reader.ReadEndElement();
                    // Moves past whitespace so the next loop test sees the following item or the
                    // closing element.
                    reader.MoveToContent();
                }
                else
                {
                    lectureReussie = reader.Read();
                }
            }
        }

        /// <summary>
        /// Sauvegarde dans le fichier les valeurs de mon dictionnaire
        /// </summary>
        /// <param name="writer">Le XmlWriter</param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Writes a full document with an Items root, which ReadXml accepts because it skips
            // non-item nodes.
            writer.WriteStartDocument();
            writer.WriteStartElement("Items");
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();

        }

        /// <summary>
        /// Retourne null
        /// </summary>
        /// <returns>null</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

    }
}
