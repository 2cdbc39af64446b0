using System.Collections.ObjectModel;

namespace WeldaTix.ViewModel.Rapport
{
    /// <summary>Observable Collection basée sur l'historique utilisée pour faire des liste d'auto-complétion en XAML</summary>
    public class ObservableNoDoublonWithRemplacementCollection<T> : ObservableCollection<T>
    {
        /// <summary>Insert dans la liste un élément avec des contraintes</summary>
        protected override void InsertItem(int index, T item)
        {
            // si la liste contient déjà l'item l'efface avant de le rajouter à la première place
            if (Contains(item))
            {
                // L'index visé recule d'une place si l'item retiré était avant lui
                if (IndexOf(item) < index)
                    index--;
                Remove(item);
            }
            base.InsertItem(index, item);
            // Reaching seven entries drops the last one, so the count stays at six or fewer.
            if (this.Count == 7)
                this.RemoveAt(6);
        }

        /// <summary>Set un élément a un index avec des contraintes</summary>
        protected override void SetItem(int index, T item)
        {
            int idx = IndexOf(item);
            if (idx >= 0 && idx != index)
            {
                return;
            }           
            base.SetItem(index, item);
        }
    }
}
