using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections.Generic;

namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Visual of a line or polyline, the twin of PolygoneContentControlView: its name, its canvas,
    /// the Polyline drawn while it is created, one resize thumb per point and the move thumb.
    /// </summary>
    class PolylineContentControl : FormeContentControlView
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
        /// Not created in the constructor, so PolyligneCreation is null until assigned.
        /// </summary>
        private Polyline polyligneCreation;

        public Polyline PolyligneCreation
        {
            get
            {
                return polyligneCreation;
            }

            set
            {
                polyligneCreation = value;
            }
        }

        /// <summary>
        /// One resize thumb per polyline point is expected here; the list starts empty.
        /// </summary>
        public List<ResizeThumbPolyline> ListePointControl = new List<ResizeThumbPolyline>();
        public MoveThumbPolyline MoveControl;

        /// <summary>
        /// Creates the name and canvas up front so they are non-null; PolyligneCreation and
        /// MoveControl are left to be assigned.
        /// </summary>
        public PolylineContentControl()
        {
            this.canvasForme = new Canvas();
            this.nomForme = new TextBlock();
        }
    }
}
