/*
 * Lists the shape kinds, plus a no-shape value and a delete value.
 */
namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    enum FormesTypes
    {
        NoneType,
        EllipseType,
        RectangleType,
        LigneType,
        PolylineType,
        PolygoneType,
        PointType,
        VernierType,
        DeleteType
    }
}
