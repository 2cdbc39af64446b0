/*
 * Groups one inspection in a report: the infrared image, a visible image, the fused view, the
 * shapes plotted as graphs, a campaign name, recommendations and a priority. The constructor takes
 * the fused view from the infrared image, so both start out referring to the same object; the
 * visible image is assigned afterwards through its setter.
 */
using System;
using System.Collections.Generic;
using WeldaTix.Model.Formes;
using WeldaTix.Model.Images;

namespace WeldaTix.Model.Rapport
{
    [Serializable]
    class InspectionModel
    {
        private ImageIR imageIR;
        private ImageModel imageNumerique;
        private ImageFusionnee imageFusionne;

        /// <summary>
        /// Created empty and exposed without a setter, so shapes are added to this list in place.
        /// </summary>
        private List<FormeModel> graphes = new List<FormeModel>();

        private string nomCampagne;
        private string recommandations;

        private Priorite priorite;

        #region ACCESSEURS

        /// <summary>
        /// Données Image IR
        /// </summary>
        public ImageIR ImageIR
        {
            get { return this.imageIR; }
        }
        public ImageModel ImageNumerique
        {
            get { return imageNumerique; }
            set { imageNumerique = value; }
        }
        public ImageFusionnee ImageFusionne
        {
            get { return imageFusionne; }
            set { imageFusionne = value; }
        }
        public List<FormeModel> Graphes
        {
            get { return graphes; }
        }

        public string NomCampagne
        {
            get { return nomCampagne; }
            set { nomCampagne = value; }
        }
        public string Recommandations
        {
            get { return recommandations; }
            set { recommandations = value; }
        }

        public Priorite Priorite
        {
            get { return priorite; }
            set { priorite = value; }
        }
        #endregion

        public InspectionModel(ImageIR imageIR)
        {
            this.imageIR = imageIR;
            // Copies the reference held by imageIR at this moment; assigning ImageFusionne later
            // does not change the infrared image's own reference.
            imageFusionne = imageIR.ImageFusionnee;
        }


    }
}
