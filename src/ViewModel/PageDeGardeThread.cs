/*
 * Loads the cover page template when constructed and fills it in Remplir. The logo placeholder
 * paragraph is replaced by the company logo, scaled so its longer side is 250. Text placeholders
 * are then replaced with the report, company and author details, the camera details and the
 * current date. The filled document is read through PageDeGardeDocx.
 */
using System;
using System.Collections.Generic;
using Novacode;

namespace WeldaTix.ViewModel
{
    class PageDeGardeThread
    {
        private RapViewModel rapViewModel;
 
        public DocX PageDeGardeDocx;

        public PageDeGardeThread(RapViewModel rapViewModel, string cheminPageDeGarde)
        {
            this.rapViewModel = rapViewModel;

            // Loaded in the constructor, so an unreadable template fails here and not on the fill
            // thread.
            PageDeGardeDocx = DocX.Load(cheminPageDeGarde);
        }

        public void Remplir()
        {
            RemplirLogo();

            RemplirInformations();
        }

        private void RemplirInformations()
        {

            var listeChaineACherche = new List<string>();
            var listeRemplacementChaine = new List<string>();

            listeChaineACherche.Add("<<<Title>>>");
            listeRemplacementChaine.Add(rapViewModel.Titre);

            listeChaineACherche.Add("<<<CompanyName>>>");
            listeRemplacementChaine.Add(rapViewModel.Societe.NomSociete);

            listeChaineACherche.Add("<<<CompanyAddress>>>");
            listeRemplacementChaine.Add(rapViewModel.Societe.Adresse);

            listeChaineACherche.Add("<<<CompanyPhone>>>");
            listeRemplacementChaine.Add(rapViewModel.Societe.Tel);

            listeChaineACherche.Add("<<<ControllerName>>>");
            listeRemplacementChaine.Add(rapViewModel.Auteur.NomAuteur);

            listeChaineACherche.Add("<<<ControllerPhone>>>");
            listeRemplacementChaine.Add(rapViewModel.Auteur.Tel);

            listeChaineACherche.Add("<<<ControllerEMail>>>");
            listeRemplacementChaine.Add(rapViewModel.Auteur.Mail);

            listeChaineACherche.Add("<<<CameraModel>>>");
            // Camera model and serial number come from the first inspection only; with no
            // inspections, this index throws.
            listeRemplacementChaine.Add(rapViewModel.ListeInspectionViewModel[0].ImageIRViewModel.ChunkInfo.IDENT_);
            
            listeChaineACherche.Add("<<<CameraNumberSeries>>>");
            listeRemplacementChaine.Add(rapViewModel.ListeInspectionViewModel[0].ImageIRViewModel.ChunkInfo.SENSID_);

            listeChaineACherche.Add("<<<Comments>>>");
            listeRemplacementChaine.Add(rapViewModel.Commentaire);

            listeChaineACherche.Add("<<<Date>>>");
            // The "/" in this format is replaced by the current culture's date separator.
            listeRemplacementChaine.Add(DateTime.Now.ToString("M/d/yyyy"));

            // Placeholders and replacements are paired by position, so both lists must be added to
            // in the same order.
            PageDeGardeDocx.ReplaceText(listeChaineACherche, listeRemplacementChaine);
        }

        private void RemplirLogo()
        {
            var indexParagraph = PageDeGardeDocx.ResearchParagraph("<<<Logo>>>");

            if (indexParagraph >= 0)
            {
                var paragraph = PageDeGardeDocx.Paragraphs[indexParagraph];

                // The picture goes into a new paragraph with the same alignment, then the
                // placeholder paragraph is removed.
                var paragraphTemporaire = paragraph.InsertParagraphAfterSelf("");
                paragraphTemporaire.Alignment = paragraph.Alignment;

                Image image;
                var logoInsert = rapViewModel.Societe.LogoSociete.Clone();
                image = PageDeGardeDocx.AddImage(ApercuViewModel.ObtenirStreamDepuisBitmapSource(logoInsert));

                // A 1000 wide by 500 high logo gives max 1000, so the picture is 250 * 500 / 1000
                // = 125 high and 250 * 1000 / 1000 = 250 wide; height comes first in
                // CreatePicture.
                var max = (int)Math.Max(rapViewModel.Societe.LogoSociete.Height, rapViewModel.Societe.LogoSociete.Width);
                var picture = image.CreatePicture(250 * (int)rapViewModel.Societe.LogoSociete.Height / max, 250 * (int)rapViewModel.Societe.LogoSociete.Width / max);


                paragraphTemporaire.AppendPicture(picture);
                paragraph.Remove(false);
            }
        }
    }
}
