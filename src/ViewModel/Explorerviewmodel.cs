using System;
using System.Windows.Data;
using System.Windows;
using WeldaTix.Model.Releve;
using System.IO;
using System.Xml.Serialization;
using WeldaTix.Model.Rapport;

namespace WeldaTix.ViewModel
{
    public enum TypeExplorer { ExplorerReleve, ExplorerRapport }
    /// <summary>
    /// One table column: its Nom, the Path it binds to, and an optional Converter.
    /// </summary>
    struct ligneTableau { public string Nom; public string Path; public IValueConverter Converter;}
}
