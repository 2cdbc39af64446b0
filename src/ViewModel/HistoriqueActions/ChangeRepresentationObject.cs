/*
 * Records one shape edit for UndoRedo: the action kind and the shape, plus, in the subclasses, a
 * geometry snapshot (a box for rectangles and ellipses, a point list for polylines and polygons, a
 * single point for point shapes).
 */
using System.Collections.ObjectModel;
using WeldaTix.ViewModel.Releve.FormesViewModel;
using System.Windows;
using System.Resources;
using System;

namespace WeldaTix.ViewModel.HistoriqueActions
{
    class ChangeRepresentationObject
    {
        public ActionType Action;
        public FormeViewModel Forme;
    }

    class ChangeRepresentationRectangleEllipse : ChangeRepresentationObject
    {
        public Double Width;
        public Double Height;
        public Point PointTopLeft;
    }

    class ChangeRepresentationPolylignePolygone : ChangeRepresentationObject
    {
        public ObservableCollection<Point> ListePoints;
    }

    class ChangeRepresentationPoint : ChangeRepresentationObject
    {
        public Point Point;
    }
}
