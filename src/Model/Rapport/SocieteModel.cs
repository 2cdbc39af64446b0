/*
 * Holds company details for a report and a logo that starts as a bundled icon. The logo is a WPF
 * BitmapSource the formatter skips. Before saving, it is converted to a System.Drawing bitmap kept
 * in an auto-property whose backing field is written. After loading, it is converted back.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;

namespace WeldaTix.Model.Rapport
{
    [Serializable]
    class SocieteModel
    {

        private string nomSociete;
        private string tel;
        private string adresse;

       
        [NonSerialized]
        private BitmapSource logoSociete = new BitmapImage(new Uri("pack://application:,,,/WeldaTix;component/Ressources/Icones/1460_PaintPalette_256x256.png"));
        private System.Drawing.Bitmap SERIALIZ_logoSociete { get; set; }

        #region ACCESSEURS

        public string NomSociete
        {
            get { return nomSociete; }
            set { nomSociete = value; }
        }

        public string Tel
        {
            get { return tel; }
            set { tel = value; }
        }

        public string Adresse
        {
            get { return adresse; }
            set { adresse = value; }
        }

        public BitmapSource LogoSociete
        {
            get { return logoSociete; }
            set { logoSociete = value; }
        }

        #endregion


        #region SERIALISATION

        [OnSerializing]
        private void PreSerialisation(StreamingContext context)
        {
            // Frees the copy left by a previous save before replacing it.
            SERIALIZ_logoSociete?.Dispose();
            SERIALIZ_logoSociete = Model.Serialization.BitmapFromSource(logoSociete);
        }

        [OnDeserialized]
        private void PostDeSerialisation(StreamingContext context)
        {
            // The formatter does not run field initializers when it rebuilds an object, so this
            // line is what sets the logo after loading.
            LogoSociete = Serialization.BitmapToBitmapSource(SERIALIZ_logoSociete);
        }

        #endregion

    }
}
