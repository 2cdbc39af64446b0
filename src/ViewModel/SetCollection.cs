/*
 * An ObservableCollection that holds each value at most once. Adding an item that is already
 * present is dropped, and setting a slot to a value found at another index is ignored.
 */
using System;
using System.Collections.ObjectModel;

namespace WeldaTix.ViewModel
{
    [Serializable()]
    public class SetCollection<T> : ObservableCollection<T>
    {
        protected override void InsertItem(int index, T item)
        {
            if (Contains(item)) return;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            int currentIndex = IndexOf(item);
            // Setting a slot to the value it already holds is still allowed.
            if (currentIndex >= 0 && currentIndex != index) return;
            base.SetItem(index, item);
        }
    }
}
