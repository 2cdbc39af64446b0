/*
 * Point shape view that creates an empty name label and canvas and exposes them through plain
 * settable properties, plus a public MoveThumbPoint field.
 */
using System.Windows.Controls;
using System.Windows;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class PointContentControlView : FormeContentControlView
    {
        /// <summary>
        /// Protected, so derived views can reach the label without going through NomForme.
        /// </summary>
        protected TextBlock nomForme;

        public TextBlock NomForme
        {
            get
            {
                return nomForme;
            }

            set
            {
                nomForme = value;
            }
        }

        private Canvas canvasForme;

        public Canvas CanvasForme
        {
            get
            {
                return canvasForme;
            }

            set
            {
                canvasForme = value;
            }
        }

        public PointContentControlView()
        {
            this.canvasForme = new Canvas();
            this.nomForme = new TextBlock();
        }

        /// <summary>
        /// Never assigned in this class, so it stays null until other code sets it.
        /// </summary>
        public MoveThumbPoint PointContentControl;
    }
}
