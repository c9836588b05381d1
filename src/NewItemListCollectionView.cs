using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// Collection view over an IList that sorts and groups the items (it does not filter), keeps a current
    /// item, and adds new items through a new-item placeholder row. The placeholder is a plain
    /// object, so a grid can recognise its row by an exact type match on object.
    /// The view's order is: placeholder (AtBeginning), the item being added (AtBeginning), the
    /// items, the item being added (otherwise), placeholder (AtEnd).
    /// Changing the sort, grouping, culture or placeholder position commits a pending
    /// edit or new item first.
    /// </summary>
    public class NewItemListCollectionView : ICollectionView, IEditableCollectionView, INotifyCollectionChanged
    {
        #region Private Members

        private IList _sourceList;
        private Type _itemType;
        /// <summary>
        /// The items in view order, without the placeholder and without the item being added.
        /// </summary>
        private List<object> _items = new List<object>();
        private object _placeholder = new object();
        private NewItemPlaceholderPosition _placeholderPosition = NewItemPlaceholderPosition.AtEnd;
        private SortDescriptionCollection _sortDescriptions = new SortDescriptionCollection();
        private ObservableCollection<GroupDescription> _groupDescriptions = new ObservableCollection<GroupDescription>();
        private ObservableCollection<object> _groups = new ObservableCollection<object>();
        private ReadOnlyObservableCollection<object> _readOnlyGroups;
        private NewItemGroup _rootGroup;
        private CultureInfo _culture;
        private object _currentItem;
        private int _currentPosition = -1;
        private object _newItem;
        private object _editItem;
        private int _deferLevel;
        private bool _refreshPending;

        #endregion Private Members

        /// <summary>
        /// Creates a view over the list; the new-item placeholder starts at the end and the first
        /// item is current.
        /// </summary>
        /// <param name="list">the source list; new items are of its IList&lt;T&gt; element type</param>
        public NewItemListCollectionView(IList list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            _sourceList = list;
            _readOnlyGroups = new ReadOnlyObservableCollection<object>(_groups);
            foreach (Type type in list.GetType().GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    _itemType = type.GetGenericArguments()[0];
                    break;
                }
            }
            _sortDescriptions.CollectionChanged += delegate { Refresh(); };
            _groupDescriptions.CollectionChanged += delegate { Refresh(); };
            Refresh();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event EventHandler CurrentChanged;

        public event CurrentChangingEventHandler CurrentChanging;

        #region View contents

        /// <summary>
        /// Number of entries the view enumerates, placeholder included.
        /// </summary>
        public int Count
        {
            get { return ViewList().Count; }
        }

        public object GetItemAt(int index)
        {
            return ViewList()[index];
        }

        public int IndexOf(object item)
        {
            return ViewList().IndexOf(item);
        }

        public bool Contains(object item)
        {
            return IndexOf(item) >= 0;
        }

        /// <summary>
        /// True when the view holds no item; the placeholder does not count.
        /// </summary>
        public bool IsEmpty
        {
            get { return _items.Count == 0 && _newItem == null; }
        }

        public IEnumerable SourceCollection
        {
            get { return _sourceList; }
        }

        public IEnumerator GetEnumerator()
        {
            // A copy, so the grid may edit the view while it walks it.
            return ViewList().GetEnumerator();
        }

        private List<object> ViewList()
        {
            List<object> list = new List<object>(_items.Count + 2);
            bool atBeginning = _placeholderPosition == NewItemPlaceholderPosition.AtBeginning;
            if (atBeginning)
            {
                list.Add(_placeholder);
                if (_newItem != null)
                {
                    list.Add(_newItem);
                }
            }
            list.AddRange(_items);
            if (!atBeginning && _newItem != null)
            {
                list.Add(_newItem);
            }
            if (_placeholderPosition == NewItemPlaceholderPosition.AtEnd)
            {
                list.Add(_placeholder);
            }
            return list;
        }

        #endregion View contents

        #region Sorting and grouping

        public bool CanFilter
        {
            get { return false; }
        }

        public bool CanGroup
        {
            get { return true; }
        }

        public bool CanSort
        {
            get { return true; }
        }

        /// <summary>
        /// Culture for comparing strings when sorting and naming groups; null compares with the
        /// invariant culture.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                if (_culture != value)
                {
                    _culture = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Always null: the view does not filter, so setting it throws.
        /// </summary>
        public Predicate<object> Filter
        {
            get { return null; }
            set { throw new NotSupportedException("This view does not filter."); }
        }

        public SortDescriptionCollection SortDescriptions
        {
            get { return _sortDescriptions; }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return _groupDescriptions; }
        }

        /// <summary>
        /// The top-level groups (CollectionViewGroup) in view order, or null without grouping.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups
        {
            get { return _groupDescriptions.Count > 0 ? _readOnlyGroups : null; }
        }

        public IDisposable DeferRefresh()
        {
            _deferLevel++;
            return new DeferHelper(this);
        }

        /// <summary>
        /// Rebuilds the view from the source list: stable sort, groups. Raises Reset.
        /// The current item stays current if it is still in view, otherwise the first item is.
        /// </summary>
        public void Refresh()
        {
            if (_deferLevel > 0)
            {
                _refreshPending = true;
                return;
            }
            // A pending edit or new item is committed first, so it is sorted and grouped with
            // the others and the sort and group descriptions never run ahead of the view.
            CommitPending();
            _refreshPending = false;

            IEnumerable<object> items = _sourceList.Cast<object>();
            if (_sortDescriptions.Count > 0)
            {
                // OrderBy keeps equal items in source order.
                items = items.OrderBy(item => item, new NewItemSortFieldComparer(this));
            }
            _items = items.ToList();

            _rootGroup = null;
            _groups.Clear();
            if (_groupDescriptions.Count > 0)
            {
                // Groups appear in the order of their first item, so within a group the sort holds.
                _rootGroup = new NewItemGroup(null, false);
                foreach (object item in _items)
                {
                    AddToGroup(_rootGroup, item, 0, false);
                }
                _items = Flatten(_rootGroup);
                foreach (object group in _rootGroup.Items)
                {
                    _groups.Add(group);
                }
            }

            object current = _currentItem;
            if (current == null || IndexOf(current) < 0)
            {
                current = _items.Count > 0 ? _items[0] : null;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            SetCurrent(current, current == null ? -1 : IndexOf(current), false);
        }

        /// <summary>
        /// Puts an item into the view: at its sorted place, within its group
        /// when grouped, else at the end.
        /// </summary>
        private void InsertIntoView(object item)
        {
            if (_rootGroup != null)
            {
                AddToGroup(_rootGroup, item, 0, true);
                _items = Flatten(_rootGroup);
                _groups.Clear();
                foreach (object group in _rootGroup.Items)
                {
                    _groups.Add(group);
                }
            }
            else
            {
                _items.Insert(FindSortedIndex(item, _items), item);
            }
        }

        private void RemoveFromView(object item)
        {
            _items.Remove(item);
            if (_rootGroup != null)
            {
                _rootGroup.RemoveItem(item);
                _groups.Clear();
                foreach (object group in _rootGroup.Items)
                {
                    _groups.Add(group);
                }
            }
        }

        private int FindSortedIndex(object item, IList list)
        {
            if (_sortDescriptions.Count == 0)
            {
                return list.Count;
            }
            // A new comparer each time: it copies the sort descriptions when it is made.
            return new NewItemSortFieldComparer(this).FindInsertIndex(item, list);
        }

        private void AddToGroup(NewItemGroup group, object item, int level, bool sorted)
        {
            if (group.IsBottomLevel)
            {
                group.Insert(sorted ? FindSortedIndex(item, group.Items) : group.Items.Count, item);
                return;
            }
            GroupDescription description = _groupDescriptions[level];
            object name = description.GroupNameFromItem(item, level, _culture);
            NewItemGroup subgroup = group.Items.Cast<NewItemGroup>().FirstOrDefault(g => description.NamesMatch(g.Name, name));
            if (subgroup == null)
            {
                subgroup = new NewItemGroup(name, level + 1 == _groupDescriptions.Count);
                group.Insert(group.Items.Count, subgroup);
            }
            AddToGroup(subgroup, item, level + 1, sorted);
            group.Recount();
        }

        private static List<object> Flatten(NewItemGroup group)
        {
            if (group.IsBottomLevel)
            {
                return group.Items.ToList();
            }
            return group.Items.Cast<NewItemGroup>().SelectMany(g => Flatten(g)).ToList();
        }

        #endregion Sorting and grouping

        #region Currency

        public object CurrentItem
        {
            get { return _currentItem; }
        }

        /// <summary>
        /// Index of the current item in the view (placeholder included); -1 before the first.
        /// </summary>
        public int CurrentPosition
        {
            get { return _currentPosition; }
        }

        public bool IsCurrentAfterLast
        {
            get { return _currentPosition >= Count; }
        }

        public bool IsCurrentBeforeFirst
        {
            get { return _currentPosition < 0; }
        }

        public bool MoveCurrentTo(object item)
        {
            int index = item == null ? -1 : IndexOf(item);
            return SetCurrent(index >= 0 ? item : null, index, true);
        }

        public bool MoveCurrentToFirst()
        {
            return MoveCurrentToPosition(Count > 0 ? 0 : -1);
        }

        public bool MoveCurrentToLast()
        {
            return MoveCurrentToPosition(Count - 1);
        }

        public bool MoveCurrentToNext()
        {
            return _currentPosition < Count && MoveCurrentToPosition(_currentPosition + 1);
        }

        public bool MoveCurrentToPrevious()
        {
            return _currentPosition >= 0 && MoveCurrentToPosition(_currentPosition - 1);
        }

        public bool MoveCurrentToPosition(int position)
        {
            List<object> view = ViewList();
            if (position < -1 || position > view.Count)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            object item = (position >= 0 && position < view.Count) ? view[position] : null;
            return SetCurrent(item, position, true);
        }

        /// <summary>
        /// Makes item current, raising CurrentChanging (which may cancel when cancelable) and
        /// CurrentChanged when the item or position changes. Returns whether the current item is
        /// in the view.
        /// </summary>
        private bool SetCurrent(object item, int position, bool cancelable)
        {
            if (!object.Equals(_currentItem, item) || _currentPosition != position)
            {
                CurrentChangingEventArgs args = new CurrentChangingEventArgs(cancelable);
                if (CurrentChanging != null)
                {
                    CurrentChanging(this, args);
                }
                if (!args.Cancel)
                {
                    _currentItem = item;
                    _currentPosition = position;
                    if (CurrentChanged != null)
                    {
                        CurrentChanged(this, EventArgs.Empty);
                    }
                }
            }
            return _currentPosition >= 0 && _currentPosition < Count;
        }

        /// <summary>
        /// After an item left the view at index: the current item keeps its place, or when it was
        /// the one removed, the item now at index (or the one before it) becomes current.
        /// </summary>
        private void FixCurrency(object removedItem, int index)
        {
            if (_currentItem != null && !object.Equals(_currentItem, removedItem) && IndexOf(_currentItem) >= 0)
            {
                _currentPosition = IndexOf(_currentItem);
                return;
            }
            List<object> view = ViewList();
            int position = Math.Min(index, view.Count - 1);
            if (position >= 0 && view[position] == _placeholder)
            {
                position = view.Count > 1 ? (position > 0 ? position - 1 : position + 1) : -1;
            }
            SetCurrent(position >= 0 ? view[position] : null, position, false);
        }

        #endregion Currency

        #region IEditableCollectionView Members

        /// <summary>
        /// Setting it commits a pending edit or new item, then raises Reset.
        /// </summary>
        public NewItemPlaceholderPosition NewItemPlaceholderPosition
        {
            get { return _placeholderPosition; }
            set
            {
                if (_placeholderPosition == value)
                {
                    return;
                }
                CommitPending();
                _placeholderPosition = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                FixCurrency(null, Math.Max(_currentPosition, 0));
            }
        }

        public bool CanAddNew
        {
            get
            {
                return !IsEditingItem && _itemType != null && !_itemType.IsAbstract && !_itemType.IsInterface
                    && (_itemType.IsValueType || _itemType.GetConstructor(Type.EmptyTypes) != null)
                    && !_sourceList.IsFixedSize && !_sourceList.IsReadOnly;
            }
        }

        public bool IsAddingNew
        {
            get { return _newItem != null; }
        }

        public object CurrentAddItem
        {
            get { return _newItem; }
        }

        /// <summary>
        /// Creates an item of the list's element type, adds it to the end of the source list,
        /// begins its edit, shows it beside the placeholder (Add) and makes it current.
        /// </summary>
        public object AddNew()
        {
            if (!CanAddNew)
            {
                throw new InvalidOperationException("AddNew is not allowed for this view.");
            }
            CommitNew();

            object item = Activator.CreateInstance(_itemType);
            _sourceList.Add(item);
            _newItem = item;
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.BeginEdit();
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, IndexOf(item)));
            MoveCurrentTo(item);
            return item;
        }

        /// <summary>
        /// Ends the new item's edit and moves it to its place: its sorted index (its group when
        /// grouped), else the end. When sorted or grouped this raises Remove at the old index and
        /// Add at the new one.
        /// </summary>
        public void CommitNew()
        {
            if (_newItem == null)
            {
                return;
            }
            object item = _newItem;
            int oldIndex = IndexOf(item);
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.EndEdit();
            }
            _newItem = null;
            InsertIntoView(item);
            RaiseMoved(item, oldIndex);
        }

        /// <summary>
        /// Cancels the new item's edit and takes it out of the source list (Remove).
        /// </summary>
        public void CancelNew()
        {
            if (_newItem == null)
            {
                return;
            }
            object item = _newItem;
            int index = IndexOf(item);
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.CancelEdit();
            }
            _newItem = null;
            _sourceList.Remove(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            FixCurrency(item, index);
        }

        public bool IsEditingItem
        {
            get { return _editItem != null; }
        }

        public object CurrentEditItem
        {
            get { return _editItem; }
        }

        public bool CanCancelEdit
        {
            get { return _editItem is IEditableObject; }
        }

        /// <summary>
        /// Begins an edit of the item (IEditableObject.BeginEdit), committing any other pending
        /// edit or new item first. Editing the item being added does nothing more.
        /// </summary>
        public void EditItem(object item)
        {
            if (item == _placeholder)
            {
                throw new ArgumentException("The new item placeholder cannot be edited.", "item");
            }
            if (IsAddingNew)
            {
                if (object.Equals(item, _newItem))
                {
                    return;
                }
                CommitNew();
            }
            CommitEdit();
            _editItem = item;
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.BeginEdit();
            }
        }

        /// <summary>
        /// Ends the edit (IEditableObject.EndEdit). When sorted or grouped the item is
        /// placed again: Remove at the old index, Add at the new one.
        /// </summary>
        public void CommitEdit()
        {
            if (_editItem == null)
            {
                return;
            }
            object item = _editItem;
            _editItem = null;
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.EndEdit();
            }
            if (_sortDescriptions.Count > 0 || _rootGroup != null)
            {
                int oldIndex = IndexOf(item);
                RemoveFromView(item);
                InsertIntoView(item);
                RaiseMoved(item, oldIndex);
            }
        }

        /// <summary>
        /// Rolls the item back (IEditableObject.CancelEdit).
        /// </summary>
        public void CancelEdit()
        {
            if (_editItem == null)
            {
                return;
            }
            if (!CanCancelEdit)
            {
                throw new InvalidOperationException("CancelEdit is not supported for the current edit item.");
            }
            IEditableObject editable = (IEditableObject)_editItem;
            _editItem = null;
            editable.CancelEdit();
        }

        public bool CanRemove
        {
            get { return !_sourceList.IsFixedSize && !_sourceList.IsReadOnly; }
        }

        public void Remove(object item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes the entry at the view index from the view and the source list (Remove).
        /// Removing the item being added cancels it; any other pending edit is committed first.
        /// </summary>
        public void RemoveAt(int index)
        {
            object item = GetItemAt(index);
            if (item == _placeholder)
            {
                throw new InvalidOperationException("The new item placeholder cannot be removed.");
            }
            if (object.Equals(item, _newItem))
            {
                CancelNew();
                return;
            }
            CommitPending();
            index = IndexOf(item);
            _sourceList.Remove(item);
            RemoveFromView(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            FixCurrency(item, index);
        }

        #endregion IEditableCollectionView Members

        private void CommitPending()
        {
            CommitEdit();
            CommitNew();
        }

        /// <summary>
        /// Reports an item that left oldIndex: Remove there, then Add where it is now. Nothing
        /// when it stays at the same index of an unsorted, ungrouped view.
        /// </summary>
        private void RaiseMoved(object item, int oldIndex)
        {
            int newIndex = IndexOf(item);
            if (newIndex == oldIndex && _sortDescriptions.Count == 0 && _rootGroup == null)
            {
                return;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, oldIndex));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, newIndex));
            FixCurrency(null, Math.Max(oldIndex, 0));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// A group of this view: its items, or its subgroups when not at the bottom level.
        /// </summary>
        private class NewItemGroup : CollectionViewGroup
        {
            private bool _isBottomLevel;

            public NewItemGroup(object name, bool isBottomLevel) : base(name)
            {
                _isBottomLevel = isBottomLevel;
            }

            public override bool IsBottomLevel
            {
                get { return _isBottomLevel; }
            }

            internal void Insert(int index, object entry)
            {
                ProtectedItems.Insert(index, entry);
                Recount();
            }

            internal void Recount()
            {
                ProtectedItemCount = _isBottomLevel ? ProtectedItems.Count : ProtectedItems.Cast<NewItemGroup>().Sum(g => g.ItemCount);
            }

            /// <summary>
            /// Removes the item from this group or its subgroups; subgroups left empty go too.
            /// </summary>
            internal bool RemoveItem(object item)
            {
                bool removed;
                if (_isBottomLevel)
                {
                    removed = ProtectedItems.Remove(item);
                }
                else
                {
                    NewItemGroup owner = ProtectedItems.Cast<NewItemGroup>().FirstOrDefault(g => g.RemoveItem(item));
                    removed = owner != null;
                    if (removed && owner.ItemCount == 0)
                    {
                        ProtectedItems.Remove(owner);
                    }
                }
                Recount();
                return removed;
            }
        }

        /// <summary>
        /// Ends a DeferRefresh block; the outermost one refreshes if anything asked for it.
        /// </summary>
        private class DeferHelper : IDisposable
        {
            private NewItemListCollectionView _view;

            public DeferHelper(NewItemListCollectionView view)
            {
                _view = view;
            }

            public void Dispose()
            {
                if (_view != null)
                {
                    _view._deferLevel--;
                    if (_view._deferLevel == 0 && _view._refreshPending)
                    {
                        _view.Refresh();
                    }
                    _view = null;
                }
            }
        }
    }
}
