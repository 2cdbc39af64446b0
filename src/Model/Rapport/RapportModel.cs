/*
 * Root object of a report saved to disk. It holds the inspections, company and author details, the
 * Word template choice, a title and a comment. The list, company and author are created with the
 * instance, while the template, title and comment start as null. IsRapFile decides from a path's
 * extension whether a URI names such a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WeldaTix.ViewModel;

namespace WeldaTix.Model.Rapport
{
    [Serializable]
    class RapportModel
    {
        /// <summary>
        /// Static, so it is not part of the serialized report data.
        /// </summary>
        private static string extensionRap=".rap";

        #region ATTRIBUTS

        private List<InspectionModel> listeInspectionModel = new List<InspectionModel>();
        private SocieteModel societe = new SocieteModel();
        private AuteurModel auteur = new AuteurModel();
        private TripletTemplateWord templateWord;

        private string titre;
        private string commentaire;

        #endregion

        #region ACCESSEURS

        public List<InspectionModel> ListeInspectionModel
        {
            get { return listeInspectionModel; }
        }

        public SocieteModel Societe
        {
            get { return societe; }
            set { societe = value; }
        }
        public AuteurModel Auteur
        {
            get { return auteur; }
            set { auteur = value; }
        }
        public string Titre
        {
            get { return titre; }
            set { titre = value; }
        }
        public string Commentaire
        {
            get { return commentaire; }
            set { commentaire = value; }
        }
        public TripletTemplateWord TemplateWord
        {
            get { return templateWord; }
            set { templateWord = value; }
        }

        public static string ExtensionRap
        {
            get { return extensionRap; }
        }
        #endregion


        public RapportModel()
        {
        }


        public static bool IsRapFile(Uri uri)
        {
            // The extension is compared in lower case, so a path ending in .RAP or .Rap matches. A
            // path with no extension gives an empty string and fails. The URI must be absolute,
            // because LocalPath is not available on relative URIs.
            string uriSuffixMinuscule = Path.GetExtension(uri.LocalPath).ToLower();
            if (uriSuffixMinuscule == extensionRap)
                return true;
            return false;
        }
    }
}
