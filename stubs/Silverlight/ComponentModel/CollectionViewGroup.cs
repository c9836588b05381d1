// Stand-in for Silverlight's System.ComponentModel.CollectionViewGroup: one group of a grouped collection view.
using System.Collections.ObjectModel;

namespace System.ComponentModel
{
    /// <summary>
    /// A named group of a collection view. Items holds the items, or the subgroups when the group is
    /// not at the bottom level; ItemCount counts the items at the bottom.
    /// </summary>
    public abstract class CollectionViewGroup
    {
        private object _name;
        private ObservableCollection<object> _items;
        private ReadOnlyObservableCollection<object> _readOnlyItems;
        private int _itemCount;

        protected CollectionViewGroup(object name)
        {
            _name = name;
            _items = new ObservableCollection<object>();
            _readOnlyItems = new ReadOnlyObservableCollection<object>(_items);
        }

        public object Name
        {
            get { return _name; }
        }

        public ReadOnlyObservableCollection<object> Items
        {
            get { return _readOnlyItems; }
        }

        public int ItemCount
        {
            get { return _itemCount; }
        }

        public abstract bool IsBottomLevel { get; }

        protected ObservableCollection<object> ProtectedItems
        {
            get { return _items; }
        }

        protected int ProtectedItemCount
        {
            get { return _itemCount; }
            set { _itemCount = value; }
        }
    }
}
