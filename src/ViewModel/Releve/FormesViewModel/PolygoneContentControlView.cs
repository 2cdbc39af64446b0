/*
 * Polygon shape view that holds a name label, a canvas and a Polyline, plus public fields for
 * resize thumbs and a move thumb. Only the label and canvas are created by the constructor.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Collections.Generic;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    class PolygoneContentControlView : FormeContentControlView
    {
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

        /// <summary>
        /// No Polyline is created here, so this returns null until something assigns one.
        /// </summary>
        public Polyline Polyligne
        {
            get
            {
                return polyligne;
            }

            set
            {
                polyligne = value;
            }
        }

        private Polyline polyligne;
        /// <summary>
        /// Starts as an empty list, so callers can add thumbs without a null check. The class never
        /// fills it itself.
        /// </summary>
        public List<ResizeThumbPolygone> ListePointControl = new List<ResizeThumbPolygone>();
        /// <summary>
        /// Not assigned here, so it is null until set elsewhere.
        /// </summary>
        public MoveThumbPolygone MoveControl;

        public PolygoneContentControlView()
        {
            this.canvasForme = new Canvas();
            this.nomForme = new TextBlock();
        }
    }
}
