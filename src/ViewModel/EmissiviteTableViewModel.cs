/*
 * Provides the view model for a window that shows emissivity values for materials, in two lists.
 * The first is a fixed set of localized entries, rebuilt each time the window opens. The second
 * holds user entries, loaded from an XML file in the application data directory and rewritten in
 * full after each add, delete or reset. Commands and a DataGrid double-click take the chosen row's
 * value, average it when it is a range, write it into the emissivity text box of the main window's
 * measurement view, and flash that group box's background. Only one table window exists at a time:
 * it is created on open and the reference is dropped when the window closes.
 */
#pragma warning disable 1591

namespace WeldaTix.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WeldaTix.View.ReleveView.OutilsView;

    using System.Xml;
    using System.Xml.XPath;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using WeldaTix.ViewModel.Releve.ImagesViewModel;
    using System.Windows.Media.Animation;
    using System.Windows.Media;
    using System.IO;
    using System.Globalization;
    /// <summary>
    /// Binds the emissivity table window to a fixed material list and a user-editable list, and
    /// pushes a chosen value into the main window's emissivity field.
    /// </summary>
    internal class EmissiviteTableViewModel : ViewModelBase
    {
        #region FIELDS
        /// <summary>
        /// Supplies the resource manager that localizes material names and messages, and the main
        /// window whose emissivity field is updated. It must be set before the fixed list is built.
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// Location of the user table file. It stays null if building the path throws in the
        /// constructor; loading then skips the file.
        /// </summary>
        private Uri xmlEmissivityUserTable;

        /// <summary>
        /// Fixed materials. It is cleared and refilled by RefreshListPermanante, so it is never
        /// edited by the user.
        /// </summary>
        private ObservableCollection<TableEmissiviteItem> listeEmissivitePermanante = new ObservableCollection<TableEmissiviteItem>();
        /// <summary>
        /// User entries, each marked with Etat "Perso". This is the only list that add, delete and
        /// reset change, and the only one written to XML.
        /// </summary>
        private ObservableCollection<TableEmissiviteItem> listeEmissivitePerso = new ObservableCollection<TableEmissiviteItem>();
        #region Command
        private ICommand ouvrirTable;
        private ICommand ajouterElementTableEmissivite;
        private ICommand resetTableEmissivite;
        private ICommand deleteElementTableEmissivite;
        private ICommand validElementEmissivite;
        #endregion
        /// <summary>
        /// The open table window, or null when none is shown. DoOuvrirTable sets it and closeTable
        /// clears it, and most commands check it before they touch the grid.
        /// </summary>
        private TableEmissiviteView tableEmissiviteView;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// The setter only replaces the reference. Lists that were already built keep the names
        /// they got from the earlier view model's resource manager.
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
        /// Exposed without a setter, so bindings always see the same collection instance. It is
        /// refilled in place with Clear and Add.
        /// </summary>
        public ObservableCollection<TableEmissiviteItem> ListeEmissivitePermanante
        {
            get
            {
                return this.listeEmissivitePermanante;
            }
        }

        /// <summary>
        /// Same collection instance for the whole life of this view model. The XML file is
        /// rewritten from its current contents after each change.
        /// </summary>
        public ObservableCollection<TableEmissiviteItem> ListeEmissivitePerso
        {
            get
            {
                return this.listeEmissivitePerso;
            }
        }

        #region Command

        /// <summary>
        /// Each command is created lazily on first read and then cached, so every binding shares
        /// one instance.
        /// </summary>
        public ICommand OuvrirTable
        {
            get
            {
                if (this.ouvrirTable == null)
                {
                    this.ouvrirTable =
                        new RelayCommand(
                            () => this.DoOuvrirTable(),
                            () => true);
                }

                return this.ouvrirTable;
            }
        }

        public ICommand AjouterElementTableEmissivite
        {
            get
            {
                if (this.ajouterElementTableEmissivite == null)
                {
                    this.ajouterElementTableEmissivite =
                        new RelayCommand(
                            () => this.DoAjouterElementTableEmissivite(),
                            () => true);
                }
                return this.ajouterElementTableEmissivite;
            }
            
        }

        /// <summary>
        /// Disabled while the user list is empty, through CanDoResetTableEmissivite.
        /// </summary>
        public ICommand ResetTableEmissivite
        {
            get
            {
                if (this.resetTableEmissivite == null)
                {
                    this.resetTableEmissivite =
                        new RelayCommand(
                            () => this.DoResetTableEmissivite(),
                            () => this.CanDoResetTableEmissivite());
                }
                return this.resetTableEmissivite;
            }
            
        }

        /// <summary>
        /// Takes the table's DataGrid as the command parameter. The value it applies is taken from
        /// the window's own grid selection.
        /// </summary>
        public ICommand ValidElementEmissivite
        {
            get
            {
                if (this.validElementEmissivite == null)
                {
                    this.validElementEmissivite =
                        new RelayCommand1Parameter(
                            param => this.DoValidElementEmissivite(param),
                            param => this.CanDoValidElementEmissivite(param));
                }
                return this.validElementEmissivite;
            }
        }

        /// <summary>
        /// Enabled only when the single selected row belongs to the user list, so fixed entries
        /// can't be deleted.
        /// </summary>
        public ICommand DeleteElementTableEmissivite
        {
            get
            {
                if (this.deleteElementTableEmissivite == null)
                {
                    this.deleteElementTableEmissivite =
                        new RelayCommand1Parameter(
                            param => this.DoDeleteElementTableEmissivite(param),
                            param => this.CanDoDeleteElementTableEmissivite(param));
                }
                return this.deleteElementTableEmissivite;
            }
        }

        #endregion Command
        #endregion

        /// <summary>
        /// The field is assigned before the lists are built because
        /// generateListeEmissivitePermanante reads RmReleve through the MainViewModel property.
        /// </summary>
        public EmissiviteTableViewModel(MainViewModel mainViewModel)
        {

            this.mainViewModel = mainViewModel;
            this.listeEmissivitePerso = new ObservableCollection<TableEmissiviteItem>();
            // A failure while building the path is swallowed. The Uri then stays null and no user
            // entries are loaded.
            try
            {
                this.xmlEmissivityUserTable = new Uri(App.DataDirectory.LocalPath + "/xmlEmissivityUserTable.xml");
            }
            catch 
            { 
            }
            this.generateListeEmissivitePermanante();
            this.generateListeEmissivitePerso();
        }

        #region METHODE

        /// <summary>
        /// Accepts a value strictly above zero and at most one, with a comma or a dot as the
        /// separator. Traces: "0,5" and "0.05" pass; "0", "0," and "0,00" fail because the first
        /// pattern needs a nonzero digit after the separator; "1", "1," and "1,000" pass; "1,5",
        /// "10" and ".5" fail. Ranges such as "0,44-0,36" are rejected, so user entries are always
        /// single values.
        /// </summary>
        private bool isEmisisiteValide(string emissivite)
        {
            Regex rg = new Regex("^0");
            if (rg.IsMatch(emissivite))
            {
                // Starts with 0: a separator must follow, then digits containing at least one
                // nonzero digit.
                rg = new Regex("^0[\\.,]{1}[0-9]*[1-9]+[0-9]*$");
                return rg.IsMatch(emissivite);
            }
            // Starts with 1: only a bare "1", or "1" followed by a separator and zeros only, is
            // allowed.
            rg = new Regex("^1");
            if (rg.IsMatch(emissivite))
            {
                rg = new Regex("^1$");
                if (rg.IsMatch(emissivite))
                {
                    return true;
                }
                rg = new Regex("^1{1}[\\.,]{1}0*$");
                return rg.IsMatch(emissivite);
            }
            return false;
        }
        /// <summary>
        /// Accepts a material name of one to fifty characters. An empty name is rejected.
        /// </summary>
        private bool isMateriauValide(string materiau)
        {
           Regex rg = new Regex("^.{1,50}$");
           return rg.IsMatch(materiau);
        }
        /// <summary>
        /// Populates the user emissivity list from the XML file
        /// </summary>
        private void generateListeEmissivitePerso()
        {
            // Nothing is loaded when the path is unknown or the file does not exist yet. The list
            // keeps whatever it already holds.
            if (this.xmlEmissivityUserTable != null && File.Exists(this.xmlEmissivityUserTable.LocalPath))
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while it loads.
                xml.XmlResolver = null;
                XmlNodeList xnItems = null;

                try
                {
                    xml.Load(this.xmlEmissivityUserTable.LocalPath);
                    xnItems = xml.DocumentElement.SelectNodes("/Items/Item");
                }
                catch
                {
                    return;
                }

                if (xnItems != null)
                {
                    TableEmissiviteItem item;
                    foreach (XmlNode xn in xnItems)
                    {
                        item = new TableEmissiviteItem();
                        // Each Item needs both child elements, and both must pass the same checks
                        // used when adding from the window. Items that fail are skipped without a
                        // message, and the file is not changed at this point.
                        if (xn != null && xn.SelectSingleNode("Valeur") != null && xn.SelectSingleNode("Materiau") != null
                            && xn.SelectSingleNode("Valeur").InnerText != null && this.isEmisisiteValide(xn.SelectSingleNode("Valeur").InnerText)
                            && xn.SelectSingleNode("Materiau").InnerText != null && this.isMateriauValide(xn.SelectSingleNode("Materiau").InnerText))
                        {
                            item.Valeur = xn.SelectSingleNode("Valeur").InnerText;
                            item.Materiau = xn.SelectSingleNode("Materiau").InnerText;
                            // Etat is not stored in the file; every loaded entry is marked
                            // "Perso", the same marker used when adding.
                            item.Etat = "Perso";
                            this.listeEmissivitePerso.Add(item);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the whole user file with the current list as an Items root holding one Item
        /// per entry, with Materiau then Valeur. An empty list produces an empty Items element. The
        /// reader locates the children by name, so their order does not matter when loading.
        /// </summary>
        private void addListeItemXML()
        {
            using (XmlWriter writer = XmlWriter.Create(this.xmlEmissivityUserTable.LocalPath))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Items");

                foreach (TableEmissiviteItem item in this.listeEmissivitePerso)
                {
                    writer.WriteStartElement("Item");
                    writer.WriteElementString("Materiau", item.Materiau);
                    writer.WriteElementString("Valeur", item.Valeur);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Adds the fixed materials in display order. The name comes from the resource manager by
        /// key and the value is a literal that may be a single value or a range written "low-high".
        /// Etat alternates for row styling: Count is read before each Add, so the first entry gets
        /// "Pair" (0 % 2 == 0), the second "Impair", and so on.
        /// </summary>
        private void generateListeEmissivitePermanante()
        {
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AcierInoxydable18_8"), Valeur = "0,16", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AcierInoxydable304"), Valeur = "0,44-0,36", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AcierInoxydable310"), Valeur = "0,90-0,97", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AlliagesNickelChromeFil"), Valeur = "0,65-0,79", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AlliagesNickelChrome"), Valeur = "0,64-0,76", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AlliagesNickelChromeRef"), Valeur = "0,95-0,98", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AlliagesNickelArgent"), Valeur = "0,14", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumPoli"), Valeur = "0,09", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumToleCom"), Valeur = "0,09", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumAnodiseChromeOxyde"), Valeur = "0,55", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumFaiblementOxyde"), Valeur = "0,10-0,20", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumFortementOxyde"), Valeur = "0,30-0,40", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("AluminiumAnodise"), Valeur = "0,97", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Asphalte"), Valeur = "0,96", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Beton"), Valeur = "0,92", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Bois(chene)"), Valeur = "0,90", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("BriqueRouge"), Valeur = "0,93", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("BriqueRefractaire"), Valeur = "0,75", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Calcimine"), Valeur = "0,90", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Caoutchouc"), Valeur = "0,95", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("ChromePoli"), Valeur = "0,08-0,36", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("CuivreBrillant"), Valeur = "0,05", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("CuivreOxyde"), Valeur = "0,60-0,70", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("CuivreFortementOxyde"), Valeur = "0,78", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("CuivreLiquide"), Valeur = "0,16-0,13", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Eau"), Valeur = "0,96", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("EmailBlanc"), Valeur = "0,90", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("EtainFerBlancCommercial"), Valeur = "0,07", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("EtainForteOxydation"), Valeur = "0,60", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("FerEtAcierFortementOxyde"), Valeur = "0,88", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("GraphiteNoirDeFumee"), Valeur = "0,95", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("LaitonBrillantPoli"), Valeur = "0,03", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("LaitonOxyde"), Valeur = "0,61-0,59", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("MagnesiumMagnesie"), Valeur = "0,55-0,20", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("MagnesiumMercure"), Valeur = "0,09-0,12", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("NickelPoliParAnodisation"), Valeur = "0,05", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("NickelElectrolyse"), Valeur = "0,01", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("NickelFilDeNickel"), Valeur = "0,09-0,19", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("NickelEnFeuilleOxyde"), Valeur = "0,37-0,48", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("NickelOxyde"), Valeur = "0,59-0,86", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("OrBrillant"), Valeur = "0,02", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Peinture"), Valeur = "0,92-0,94", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("PlatreRevetementBrut"), Valeur = "0,91", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("PlatreCarreauPlatre"), Valeur = "0,87", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("PlombPur"), Valeur = "0,06-0,08", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("PlombFaiblementOxyde"), Valeur = "0,20-0,45", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("PVC"), Valeur = "0,93", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("TuileEnTerreCuite"), Valeur = "0,88", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("Verre(Surface)"), Valeur = "0,94", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("VerreRefractaire"), Valeur = "0,85-0,95", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("ZincOxydation"), Valeur = "0,01", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("ZincPlaqueDeFerGalvanise"), Valeur = "0,23", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
            this.listeEmissivitePermanante.Add(new TableEmissiviteItem { Materiau = this.MainViewModel.RmReleve.GetString("ZincPoudreDeZincOxyde"), Valeur = "0,28", Etat = this.listeEmissivitePermanante.Count % 2 == 0 ? "Pair" : "Impair" });
        }

        /// <summary>
        /// Clearing first keeps the alternating Etat values starting from "Pair" and stops the
        /// entries from being added twice. It also re-reads the localized names from the resource
        /// manager.
        /// </summary>
        public void RefreshListPermanante()
        {
            this.listeEmissivitePermanante.Clear();
            this.generateListeEmissivitePermanante();
        }

        #region METHODES COMMANDE

        /// <summary>
        /// A second call while a window is open does nothing, so only one table window exists at a
        /// time.
        /// </summary>
        private void DoOuvrirTable()
        {
            if (this.tableEmissiviteView == null)
            {
                this.tableEmissiviteView = new View.ReleveView.OutilsView.TableEmissiviteView();
                // The fixed list is rebuilt before the window is shown, so the grid binds to
                // freshly localized names.
                this.RefreshListPermanante();
                this.tableEmissiviteView.Owner = this.mainViewModel.MainWindow;
                this.tableEmissiviteView.DataContext = this;
                this.tableEmissiviteView.DataGridTableEmissivite.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.ChangeValueEmissivite_MouseDoubleClick);
                // closeTable clears the reference on Closing, so the next call builds a new
                // window.
                this.tableEmissiviteView.Closing += new CancelEventHandler(this.closeTable);
                this.tableEmissiviteView.Show();
            }
        }

        /// <summary>
        /// Reads the two text boxes of the open window. It assumes tableEmissiviteView is not null,
        /// which holds while the window that raises this command is open.
        /// </summary>
        private void DoAjouterElementTableEmissivite()
        { 
            string emissivite = this.tableEmissiviteView.AddEmissivite.Text;
            string materiel = this.tableEmissiviteView.AddMateriel.Text;
            // The entry is appended at the end of the user list. No duplicate check is made, so
            // the same material can be added more than once.
            if (this.isEmisisiteValide(emissivite) && this.isMateriauValide(materiel))
            {
                this.ListeEmissivitePerso.Add(new TableEmissiviteItem { Materiau = materiel, Valeur = emissivite, Etat = "Perso" });
                this.tableEmissiviteView.AddEmissivite.Text = "";
                this.tableEmissiviteView.AddMateriel.Text = "";
                // Persists right away, so the file always matches the list after a successful add.
                this.addListeItemXML();
            }
            else if(!this.isEmisisiteValide(emissivite) && !this.isMateriauValide(materiel))
            {
                MessageBox.Show(this.MainViewModel.RmReleve.GetString("MatériauIncorrect") + " - " + this.MainViewModel.RmReleve.GetString("EmissivitéIncorrecte"));
            }
            else
            {
                if (!this.isEmisisiteValide(emissivite))
                    MessageBox.Show(this.MainViewModel.RmReleve.GetString("EmissivitéIncorrecte"));
                else
                    MessageBox.Show(this.MainViewModel.RmReleve.GetString("MatériauIncorrect"));
            }

        }

        /// <summary>
        /// Only drops the reference. The closing is never cancelled, and the view model keeps both
        /// lists for the next opening.
        /// </summary>
        private void closeTable(object sender, CancelEventArgs e)
        {
            this.tableEmissiviteView = null;
        }

        /// <summary>
        /// Double-clicking a row applies its value in the same way as DoValidElementEmissivite, but
        /// leaves the table window open.
        /// </summary>
        private void ChangeValueEmissivite_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender != null && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                var dg = sender as DataGrid;

                if (dg != null && dg.SelectedItems != null && dg.SelectedItems.Count == 1)
                {
                    // The value comes from the first selected cell of the window's grid. With
                    // exactly one selected item, that cell belongs to the chosen row.
                    string emissivite = ((TableEmissiviteItem)this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item).Valeur;
                    // Takes the part before the first '-' and turns a comma into a dot before
                    // parsing with the invariant culture. For "0,44-0,36" this gives 0.44, and for
                    // "0,16" it gives 0.16.
                    float emissiviteValue1 = float.Parse(emissivite.Split('-')[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                    // The emissivity field is written only when the active document is an IR image
                    // view model. The highlight animation below still runs when it is not.
                    if (this.mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel != null)
                    {
                        if (emissivite.Split('-').Length > 1)
                        {
                            // For a range the midpoint is used: (0.44 + 0.36) / 2 is about 0.40.
                            // The float is turned into text with the current culture's number
                            // format.
                            float emissiviteValue2 = float.Parse(emissivite.Split('-')[1].Replace(',', '.'), CultureInfo.InvariantCulture);
                            this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.Text = "" + (emissiviteValue1 + emissiviteValue2) / 2;
                        }
                        else
                        {
                            this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.Text = "" + emissiviteValue1;
                        }
                        // Pushes the new text to the bound source at once, so the value reaches
                        // the view model without waiting for the text box to lose focus.
                        this.MainViewModel.DoUpdateSourceBinding(this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite);
                    }

                    // Fades the group box background from a light orange to a near white over two
                    // seconds, to show which field changed.
                    ColorAnimation colorAnimation = new ColorAnimation();
                    colorAnimation.To = (Color)ColorConverter.ConvertFromString("#f8fafc");
                    colorAnimation.From = (Color)ColorConverter.ConvertFromString("#ffdfb1");
                    colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(2));

                    this.mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.GroupBox.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
                }
            }
        }

        /// <summary>
        /// Requires an open window, the grid passed as parameter, and exactly one selected item
        /// whose first selected cell has an item.
        /// </summary>
        private bool CanDoValidElementEmissivite(object param)
        {
            DataGrid dg = param as DataGrid;
            if (this.tableEmissiviteView != null && dg != null && dg.SelectedItems != null && dg.SelectedItems.Count == 1)
            {
                if (this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item != null)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Also requires a non-empty user list and that the selected item is in it, so rows from
        /// the fixed list leave the command disabled.
        /// </summary>
        private bool CanDoDeleteElementTableEmissivite(object param)
        {
            DataGrid dg = param as DataGrid;
            if (this.tableEmissiviteView != null && dg != null && dg.SelectedItems != null && dg.SelectedItems.Count == 1 && this.ListeEmissivitePerso.Count != 0)
            {
                if (this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item != null)
                {
                    var item = (TableEmissiviteItem)this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item;
                    if (this.ListeEmissivitePerso.Contains(item))
                        return true;
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Repeats the checks of CanDoValidElementEmissivite, then applies the value as the
        /// double-click handler does.
        /// </summary>
        private void DoValidElementEmissivite(object param)
        {
            DataGrid dg = param as DataGrid;
            if (this.tableEmissiviteView != null && dg != null && dg.SelectedItems != null && dg.SelectedItems.Count == 1)
            {
                if (this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item != null)
                {
                    string emissivite = ((TableEmissiviteItem)this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item).Valeur;
                    // For a range such as "0,90-0,97" the field receives the midpoint, about
                    // 0.935. A single value is copied as parsed.
                    float emissiviteValue1 = float.Parse(emissivite.Split('-')[0].Replace(',', '.'), CultureInfo.InvariantCulture);
                    if (this.mainViewModel.RelViewModel.MdiChildActive as ImageIRViewModel != null)
                    {
                        if (emissivite.Split('-').Length > 1)
                        {
                            float emissiviteValue2 = float.Parse(emissivite.Split('-')[1].Replace(',', '.'), CultureInfo.InvariantCulture);
                            this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.Text = "" + (emissiviteValue1 + emissiviteValue2) / 2;
                        }
                        else
                        {
                            this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite.Text = "" + emissiviteValue1;
                        }
                        this.MainViewModel.DoUpdateSourceBinding(this.MainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.ChampEmissivite);
                    }

                    ColorAnimation colorAnimation = new ColorAnimation();
                    colorAnimation.To = (Color)ColorConverter.ConvertFromString("#f8fafc");
                    colorAnimation.From = (Color)ColorConverter.ConvertFromString("#ffdfb1");
                    colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(2));

                    this.mainViewModel.MainWindow.Releve.GrandeurPhysiqueReleveView.GroupBox.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
                    // Closing raises Closing, and closeTable then clears tableEmissiviteView.
                    this.tableEmissiviteView.Close();

                }
            }
        }

        /// <summary>
        /// Removes the selected user entry and rewrites the file. Fixed entries fail the Contains
        /// test and are left alone.
        /// </summary>
        private void DoDeleteElementTableEmissivite(object param)
        {
            DataGrid dg = param as DataGrid;
            if (this.tableEmissiviteView != null && dg != null && dg.SelectedItems != null && dg.SelectedItems.Count == 1 && this.ListeEmissivitePerso.Count != 0)
            {
                if (this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item != null)
                {
                    var item = (TableEmissiviteItem)this.tableEmissiviteView.DataGridTableEmissivite.SelectedCells[0].Item;
                    if (this.ListeEmissivitePerso.Contains(item))
                    {
                        this.ListeEmissivitePerso.Remove(item);
                        this.addListeItemXML();
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation in a Yes/No box owned by the table window. Any answer other than
        /// Yes leaves the list and the file unchanged.
        /// </summary>
        private void DoResetTableEmissivite()
        {
            if (this.tableEmissiviteView != null)
            {
                MessageBoxResult messageReset = MessageBox.Show(tableEmissiviteView, this.MainViewModel.RmReleve.GetString("AvertissementRAZTableEmissivite"), this.MainViewModel.RmReleve.GetString("DemandeDeConfirmation"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (messageReset == MessageBoxResult.Yes)
                {
                    // Clears every user entry. The file is then rewritten with an empty Items
                    // element rather than deleted.
                    this.ListeEmissivitePerso.Clear();
                    this.addListeItemXML();
                }
            }
        }

        /// <summary>
        /// Drives whether the reset command is enabled. It turns false once the last user entry is
        /// deleted or the list is reset.
        /// </summary>
        private bool CanDoResetTableEmissivite()
        {
            return this.ListeEmissivitePerso.Count > 0;
        }
        #endregion

        #endregion METHODE
    }
}
#pragma warning restore 1591
