using System;
using System.Collections.Generic;
using WeldaTix.Model.Images;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    abstract class FormeModel : IMaterielModel
    {
        #region ATTRIBUTS

        // l'image IR à laquelle cette forme est rattachée
        protected ImageIR imageIR;

        // toutes les températures grandeurs physiques utiles
        private float[,] temperaturesActuelles;
        protected List<PointInt> listePoint;
        protected int zIndex;
        protected GrandeursPhysiques grandeursPhysiquesActuelles;

        protected float tempMin;
        protected float tempMax;
        protected float tempMoy;

        protected string nom;
        bool grapheAssocieOuvert;


        #endregion

        #region ACCESSEURS

        public ImageIR ImageIR
        {
            get { return imageIR; }
            set { imageIR = value; }
        }
        public float[,] TemperaturesActuelles
        {
            get { return temperaturesActuelles; }
            set { temperaturesActuelles = value; }
        }
        public List<PointInt> ListePoint
        {
            get { return listePoint; }
        }
        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; }
        }
        public GrandeursPhysiques GrandeursPhysiquesActuelles
        {
            get { return grandeursPhysiquesActuelles; }
            set { grandeursPhysiquesActuelles = value; }
        }
        public float TempMin
        {
            get { return tempMin; }
        }
        public float TempMax
        {
            get { return tempMax; }
        }
        public float TempMoy
        {
            get { return tempMoy; }
        }
        public string Nom
        {
            get { return nom; }
            set { nom = value; }
        }
        public bool GrapheAssocieOuvert
        {
            get { return grapheAssocieOuvert; }
            set { grapheAssocieOuvert = value; }
        }


        #endregion

        public FormeModel()
        {
            listePoint = new List<PointInt>();
            grandeursPhysiquesActuelles = new GrandeursPhysiques();
        }

        public void CalculPointsRecouvert()
        {
            this.CalculPoints();
        }

        /// <summary>
        /// Ajoute un Pointint à la liste de point de la forme,
        /// ET ajuste la temp Max et Min de la forme si nécessaire
        /// </summary>
        /// <param name="pointInt"></param>
        /// <returns>La température du PointInt ajouté</returns>
        public float AjouterPoint(PointInt pointInt) // return temp ajouté 
        {
            if (pointInt.X >= 0 && pointInt.Y >= 0 && pointInt.X < TemperaturesActuelles.GetLength(1) && pointInt.Y < TemperaturesActuelles.GetLength(0))
            {
                float newTemp = TemperaturesActuelles[pointInt.Y, pointInt.X]; // on recupere la température du point

                // on ajuste les propriétés tempMax et tempMin
                tempMax = Math.Max(tempMax, newTemp);
                tempMin = Math.Min(tempMin, newTemp);

                ListePoint.Add(pointInt);

                return newTemp;
            }
            else
            {
                if (pointInt.X == -1 && pointInt.Y == -1) // cas spécial créer par le premier constructeur de FormeModel (lors création prochaine forme)
                    ListePoint.Add(pointInt);
            }
            return 0;
        }

        /// <summary>
        /// Recalcule les 3 propriétés statistiques de la forme
        /// </summary>
        public void RecalculerStat()
        {
            tempMin = float.MaxValue;
            tempMax = float.MinValue;
            tempMoy = 0;

            float newTemp;
            int nbPoints = 0; // sans les séparateurs (-1,-1) des polylignes
            foreach (PointInt pointInt in ListePoint)
            {
                if (pointInt.X != -1 || pointInt.Y != -1)
                {
                    newTemp = TemperaturesActuelles[pointInt.Y, pointInt.X];
                    nbPoints++;
                    tempMoy += newTemp;
                    tempMax = Math.Max(tempMax, newTemp);
                    tempMin = Math.Min(tempMin, newTemp);
                }

            }
            tempMoy /= nbPoints;
        }

        public abstract void CalculPoints();
    }
}
