namespace WeldaTix.ViewModel.Releve.FormesViewModel
{
    /// <summary>
    /// Base commune des poignées posées sur un sommet (polygone, polyligne) : MoveThumbPolygone et
    /// MoveThumbPolyline les replacent par leur Margin quand la forme entière est déplacée.
    /// </summary>
    abstract class ThumbPointView : ResizeThumb
    {
    }
}
