using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SoldaNor.Classes
{
    /// <summary>
    /// An ObservableCollection that adds many items with one Reset and announces a changed item
    /// with Replace. Clear raises Reset, as in ObservableCollection.
    /// </summary>
    public class SmartObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Items.Add(item);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Raises Replace for an item in the collection, so observers redraw it.
        /// </summary>
        public void Replace(T item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                SetItem(index, item);
            }
        }
    }
}
