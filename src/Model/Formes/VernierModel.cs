/*
 * Serializable holder for a single percentage value, set through the constructor and exposed
 * unchanged through a read-write property.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WeldaTix.Model.Formes
{
    [Serializable]
    class VernierModel{

        private Double pourcentage;

        public double Pourcentage
        {
            get { return pourcentage; }
            set { pourcentage = value; }
        }

        public VernierModel(Double pourcentage){
            this.Pourcentage = pourcentage;
        }
    }
}
