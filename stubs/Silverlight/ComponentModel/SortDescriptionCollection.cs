// Stand-in for Silverlight's System.ComponentModel.SortDescriptionCollection: a list of SortDescription that reports its changes.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace System.ComponentModel
{
    /// <summary>
    /// The sort criteria of a collection view, first one first; every change raises CollectionChanged.
    /// </summary>
    public class SortDescriptionCollection : Collection<SortDescription>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void ClearItems()
        {
            base.ClearItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void InsertItem(int index, SortDescription item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void RemoveItem(int index)
        {
            SortDescription removed = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed, index));
        }

        /// <summary>
        /// A replaced entry raises one Replace notification here, while the WPF and Silverlight
        /// SortDescriptionCollection raise a Remove for the old item and then an Add for the new
        /// one.
        /// </summary>
        protected override void SetItem(int index, SortDescription item)
        {
            SortDescription old = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
