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
    /// Collection view over an IList that sorts and groups the items and adds new items through a
    /// new-item placeholder row. The placeholder is a plain
    /// object, so a grid can recognise its row by an exact type match on object.
    /// The view's order is: the items, the item being added, placeholder (AtEnd).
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
        private NewItemGroup _rootGroup;
        private CultureInfo _culture;
        private object _newItem;
        private object _editItem;

        #endregion Private Members

        /// <summary>
        /// Creates a view over the list; the new-item placeholder starts at the end.
        /// </summary>
        /// <param name="list">the source list; new items are of its IList&lt;T&gt; element type</param>
        public NewItemListCollectionView(IList list)
        {
            _sourceList = list;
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

        #region View contents

        public int IndexOf(object item)
        {
            return ViewList().IndexOf(item);
        }

        public IEnumerator GetEnumerator()
        {
            // A copy, so the grid may edit the view while it walks it.
            return ViewList().GetEnumerator();
        }

        private List<object> ViewList()
        {
            List<object> list = new List<object>(_items);
            if (_newItem != null)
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

        public SortDescriptionCollection SortDescriptions
        {
            get { return _sortDescriptions; }
        }

        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return _groupDescriptions; }
        }

        /// <summary>
        /// Rebuilds the view from the source list: stable sort, groups. Raises Reset.
        /// </summary>
        private void Refresh()
        {
            // A pending edit or new item is committed first, so it is sorted and grouped with
            // the others and the sort and group descriptions never run ahead of the view.
            CommitPending();

            IEnumerable<object> items = _sourceList.Cast<object>();
            if (_sortDescriptions.Count > 0)
            {
                // OrderBy keeps equal items in source order.
                items = items.OrderBy(item => item, new NewItemSortFieldComparer(this));
            }
            _items = items.ToList();

            _rootGroup = null;
            if (_groupDescriptions.Count > 0)
            {
                // Groups appear in the order of their first item, so within a group the sort holds.
                _rootGroup = new NewItemGroup(null, false);
                foreach (object item in _items)
                {
                    AddToGroup(_rootGroup, item, 0, false);
                }
                _items = Flatten(_rootGroup);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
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
                group.Items.Insert(sorted ? FindSortedIndex(item, group.Items) : group.Items.Count, item);
                return;
            }
            GroupDescription description = _groupDescriptions[level];
            object name = description.GroupNameFromItem(item, level, _culture);
            NewItemGroup subgroup = group.Items.Cast<NewItemGroup>().FirstOrDefault(g => description.NamesMatch(g.Name, name));
            if (subgroup == null)
            {
                subgroup = new NewItemGroup(name, level + 1 == _groupDescriptions.Count);
                group.Items.Add(subgroup);
            }
            AddToGroup(subgroup, item, level + 1, sorted);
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
            }
        }

        public bool CanAddNew
        {
            get
            {
                return _editItem == null && _itemType.GetConstructor(Type.EmptyTypes) != null;
            }
        }

        /// <summary>
        /// Commits any pending edit or new item, creates an item of the list's element type, adds it
        /// to the end of the source list, begins its edit and shows it beside the placeholder (Add).
        /// </summary>
        public object AddNew()
        {
            CommitPending();
            object item = Activator.CreateInstance(_itemType);
            _sourceList.Add(item);
            _newItem = item;
            IEditableObject editable = item as IEditableObject;
            if (editable != null)
            {
                editable.BeginEdit();
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, IndexOf(item)));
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
        }

        public bool CanCancelEdit
        {
            get { return _editItem is IEditableObject; }
        }

        /// <summary>
        /// Begins an edit of the item (IEditableObject.BeginEdit), committing any pending edit or
        /// new item first.
        /// </summary>
        public void EditItem(object item)
        {
            CommitPending();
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
            IEditableObject editable = (IEditableObject)_editItem;
            _editItem = null;
            editable.CancelEdit();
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
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// A group of this view, kept for the row order: its items, or its subgroups when not at the
        /// bottom level.
        /// </summary>
        private class NewItemGroup
        {
            public readonly object Name;
            public readonly bool IsBottomLevel;
            public readonly List<object> Items = new List<object>();

            public NewItemGroup(object name, bool isBottomLevel)
            {
                Name = name;
                IsBottomLevel = isBottomLevel;
            }

            /// <summary>
            /// Removes the item from this group or its subgroups; subgroups left empty go too.
            /// </summary>
            internal bool RemoveItem(object item)
            {
                if (IsBottomLevel)
                {
                    return Items.Remove(item);
                }
                NewItemGroup owner = Items.Cast<NewItemGroup>().FirstOrDefault(g => g.RemoveItem(item));
                if (owner != null && owner.Items.Count == 0)
                {
                    Items.Remove(owner);
                }
                return owner != null;
            }
        }
    }
}
