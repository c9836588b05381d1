// Stand-in for Silverlight's Selector, ListBox, ListBoxItem, ComboBox, ComboBoxItem, TabControl, TabItem, SelectionChangedEventArgs, SelectionMode and Dock: selection state and events; no drop-down or tab strip is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public enum SelectionMode
    {
        Single,
        Multiple,
        Extended
    }

    public enum Dock
    {
        Left,
        Top,
        Right,
        Bottom
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The removedItems argument is dropped and there is no RemovedItems property, so handlers
        /// see only what was added, unlike Silverlight, whose SelectionChangedEventArgs carries
        /// both the removed and the added items.
        /// </summary>
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Selector
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ListBox),
            new PropertyMetadata(SelectionMode.Single, OnSelectionModeChanged));

        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        public IList SelectedItems
        {
            // This hands out the Selector's own internal list, so adding to or removing from it
            // changes the selection without raising SelectionChanged or updating SelectedIndex,
            // SelectedItem or IsSelected, unlike Silverlight, where editing SelectedItems updates
            // the selection and raises the event.
            get { return SelectedList; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }

        /// <summary>
        /// A click in Multiple mode adds or removes the item; otherwise it selects only that item.
        /// </summary>
        internal override void UserSelect(int index)
        {
            // Extended mode takes the single-selection path here because no Ctrl or Shift state is
            // read, unlike Silverlight, where those keys held in Extended mode add to or extend
            // the selection.
            if (SelectionMode == SelectionMode.Multiple)
            {
                ToggleSelected(index);
            }
            else
            {
                base.UserSelect(index);
            }
        }

        static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = (ListBox)d;
            if ((SelectionMode)e.NewValue == SelectionMode.Single && listBox.SelectedList.Count > 1)
            {
                listBox.SelectIndex(listBox.SelectedIndex);
            }
        }
    }

    public class ListBoxItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem),
            new PropertyMetadata(false, OnIsSelectedChanged));

        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector.OnContainerIsSelectedChanged((UIElement)d, (bool)e.NewValue);
        }
    }

    public class ComboBox : Selector
    {
        public event EventHandler DropDownOpened;
        public event EventHandler DropDownClosed;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ComboBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ComboBoxItem;
        }

        /// <summary>
        /// A user's pick opens the drop-down, selects, and closes it again.
        /// </summary>
        internal override void UserSelect(int index)
        {
            // With no drop-down drawn, the two events fire back to back within this one call, and
            // only for a pick made through UserSelect; in Silverlight they follow the popup
            // actually opening and closing, which can be far apart.
            DropDownOpened?.Invoke(this, EventArgs.Empty);
            base.UserSelect(index);
            DropDownClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ComboBoxItem : ListBoxItem
    {
    }

    /// <summary>
    /// Silverlight's TabControl is an ItemsControl with Selector-like selection; here it shares the Selector code.
    /// The first tab is selected as soon as there is one.
    /// </summary>
    public class TabControl : Selector
    {
        public static readonly DependencyProperty TabStripPlacementProperty = DependencyProperty.Register("TabStripPlacement", typeof(Dock), typeof(TabControl),
            new PropertyMetadata(Dock.Top));

        public Dock TabStripPlacement { get { return (Dock)GetValue(TabStripPlacementProperty); } set { SetValue(TabStripPlacementProperty, value); } }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabItem;
        }

        internal override void OnSelectionResynced()
        {
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectIndex(0);
            }
        }
    }

    public class TabItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TabItem),
            new PropertyMetadata(null, OnChildPropertyChanged));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TabItem),
            new PropertyMetadata(false, OnIsSelectedChanged));

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            return ControlSupport.WithHeader(this, Header, base.GetVisualChildren());
        }

        static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector.OnContainerIsSelectedChanged((UIElement)d, (bool)e.NewValue);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Single selection kept in SelectedIndex, SelectedItem and SelectedValue (Multiple mode keeps a list);
    /// SelectionChanged is raised synchronously, and only when the selection really changes.
    /// Values set before the items exist (XAML attributes, early bindings) wait until a matching item arrives.
    /// </summary>
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector),
            new PropertyMetadata(-1, OnSelectedIndexChanged));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector),
            new PropertyMetadata(null, OnSelectedItemChanged));
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(object), typeof(Selector),
            new PropertyMetadata(null, OnSelectedValueChanged));
        public static readonly DependencyProperty SelectedValuePathProperty = DependencyProperty.Register("SelectedValuePath", typeof(string), typeof(Selector),
            new PropertyMetadata("", OnSelectedValuePathChanged));

        readonly List<object> selected = new List<object>();
        bool syncing;
        int pendingIndex = -1;
        object pendingItem;
        object pendingValue;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public object SelectedValue { get { return GetValue(SelectedValueProperty); } set { SetValue(SelectedValueProperty, value); } }
        public string SelectedValuePath { get { return (string)GetValue(SelectedValuePathProperty); } set { SetValue(SelectedValuePathProperty, value); } }

        internal List<object> SelectedList
        {
            get { return selected; }
        }

        /// <summary>
        /// What the driver's <c>select NAME ITEM</c> does: picks the item shown as <paramref name="shown"/>, or "#N" by index.
        /// </summary>
        internal bool SelectByText(string shown)
        {
            int index = -1;
            int number;
            if (shown != null && shown.StartsWith("#", StringComparison.Ordinal) && int.TryParse(shown.Substring(1), out number))
            {
                index = number;
            }
            else
            {
                for (int i = 0; i < Items.Count && index < 0; i++)
                {
                    if (GetItemText(Items[i]) == shown)
                    {
                        index = i;
                    }
                }
                for (int i = 0; i < Items.Count && index < 0; i++)
                {
                    if (string.Equals(GetItemText(Items[i]).Trim(), (shown ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        index = i;
                    }
                }
            }
            if (index < 0 || index >= Items.Count)
            {
                return false;
            }
            UserSelect(index);
            return true;
        }

        internal virtual void UserSelect(int index)
        {
            SelectIndex(index);
        }

        /// <summary>
        /// Selects exactly the item at index (-1: nothing) and raises SelectionChanged for the difference.
        /// </summary>
        internal void SelectIndex(int index)
        {
            pendingIndex = -1;
            pendingItem = null;
            pendingValue = null;
            object item = index >= 0 && index < Items.Count ? Items[index] : null;
            List<object> removed = new List<object>();
            List<object> added = new List<object>();
            foreach (object old in selected)
            {
                if (index < 0 || !Equals(old, item))
                {
                    removed.Add(old);
                }
            }
            if (index >= 0 && !selected.Contains(item))
            {
                added.Add(item);
            }
            selected.Clear();
            if (index >= 0)
            {
                selected.Add(item);
            }
            Sync(index);
            Raise(removed, added);
        }

        /// <summary>
        /// Multiple mode: adds or removes one item; the first selected item is the SelectedItem.
        /// </summary>
        internal void ToggleSelected(int index)
        {
            object item = Items[index];
            List<object> removed = new List<object>();
            List<object> added = new List<object>();
            if (selected.Contains(item))
            {
                selected.Remove(item);
                removed.Add(item);
            }
            else
            {
                selected.Add(item);
                added.Add(item);
            }
            Sync(selected.Count > 0 ? Items.IndexOf(selected[0]) : -1);
            Raise(removed, added);
        }

        /// <summary>
        /// Brings SelectedIndex, SelectedItem, SelectedValue and the containers' IsSelected in line with the selection,
        /// keeping any binding on them (a TwoWay one pushes).
        /// </summary>
        void Sync(int index)
        {
            object item = index >= 0 ? Items[index] : null;
            bool wasSyncing = syncing;
            syncing = true;
            try
            {
                ControlSupport.SetCurrentValue(this, SelectedIndexProperty, index);
                ControlSupport.SetCurrentValue(this, SelectedItemProperty, item);
                ControlSupport.SetCurrentValue(this, SelectedValueProperty, ValueOf(item));
                for (int i = 0; i < Containers.Count; i++)
                {
                    bool isSelected = selected.Contains(Items[i]);
                    ListBoxItem listBoxItem = Containers[i] as ListBoxItem;
                    TabItem tabItem = Containers[i] as TabItem;
                    if (listBoxItem != null && listBoxItem.IsSelected != isSelected)
                    {
                        ControlSupport.SetCurrentValue(listBoxItem, ListBoxItem.IsSelectedProperty, isSelected);
                    }
                    if (tabItem != null && tabItem.IsSelected != isSelected)
                    {
                        ControlSupport.SetCurrentValue(tabItem, TabItem.IsSelectedProperty, isSelected);
                    }
                }
            }
            finally
            {
                syncing = wasSyncing;
            }
        }

        void Raise(List<object> removed, List<object> added)
        {
            if (removed.Count == 0 && added.Count == 0)
            {
                return;
            }
            SelectionChangedEventHandler handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
            }
        }

        object ValueOf(object item)
        {
            return ControlSupport.ReadPath(item, SelectedValuePath);
        }

        int IndexOfValue(object value)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Equals(ValueOf(Items[i]), value))
                {
                    return i;
                }
            }
            return -1;
        }

        static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            if (selector.syncing)
            {
                return;
            }
            int index = (int)e.NewValue;
            if (index < -1)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            if (index < selector.Items.Count)
            {
                selector.SelectIndex(index);
            }
            else
            {
                selector.pendingIndex = index;
            }
        }

        /// <summary>
        /// An item that is not in Items clears the selection without writing the value back (so a TwoWay
        /// source keeps what it set), and is selected if it arrives later.
        /// </summary>
        static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            if (selector.syncing)
            {
                return;
            }
            object item = e.NewValue;
            int index = item == null ? -1 : selector.Items.IndexOf(item);
            if (item == null || index >= 0)
            {
                selector.SelectIndex(index);
                return;
            }
            List<object> removed = new List<object>(selector.selected);
            selector.selected.Clear();
            selector.syncing = true;
            try
            {
                ControlSupport.SetCurrentValue(selector, SelectedIndexProperty, -1);
                ControlSupport.SetCurrentValue(selector, SelectedValueProperty, null);
            }
            finally
            {
                selector.syncing = false;
            }
            selector.pendingItem = item;
            selector.Raise(removed, new List<object>());
        }

        static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            if (selector.syncing)
            {
                return;
            }
            object value = e.NewValue;
            int index = value == null ? -1 : selector.IndexOfValue(value);
            if (index < 0 && value != null && selector.Items.Count == 0)
            {
                selector.pendingValue = value;
                return;
            }
            selector.SelectIndex(index);
        }

        static void OnSelectedValuePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            selector.syncing = true;
            try
            {
                ControlSupport.SetCurrentValue(selector, SelectedValueProperty, selector.ValueOf(selector.SelectedItem));
            }
            finally
            {
                selector.syncing = false;
            }
        }

        /// <summary>
        /// IsSelected set on a ListBoxItem or TabItem (from XAML or code) selects it in its Selector.
        /// </summary>
        internal static void OnContainerIsSelectedChanged(UIElement container, bool isSelected)
        {
            Selector selector = container.VisualParent as Selector;
            if (selector == null || selector.syncing)
            {
                return;
            }
            int index = selector.IndexFromContainer(container);
            if (index < 0)
            {
                return;
            }
            object item = selector.Items[index];
            ListBox listBox = selector as ListBox;
            if (listBox != null && listBox.SelectionMode != SelectionMode.Single)
            {
                if (isSelected != selector.selected.Contains(item))
                {
                    selector.ToggleSelected(index);
                }
            }
            else if (isSelected)
            {
                selector.SelectIndex(index);
            }
            else if (selector.selected.Contains(item))
            {
                selector.SelectIndex(-1);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            List<object> removed = new List<object>();
            foreach (object item in selected)
            {
                if (!Items.Contains(item))
                {
                    removed.Add(item);
                }
            }
            foreach (object item in removed)
            {
                selected.Remove(item);
            }
            int preselected = -1;
            for (int i = 0; i < Containers.Count && preselected < 0 && selected.Count == 0; i++)
            {
                ListBoxItem listBoxItem = Containers[i] as ListBoxItem;
                TabItem tabItem = Containers[i] as TabItem;
                if ((listBoxItem != null && listBoxItem.IsSelected) || (tabItem != null && tabItem.IsSelected))
                {
                    preselected = i;
                }
            }
            if (removed.Count > 0 || selected.Count > 0)
            {
                Sync(selected.Count > 0 ? Items.IndexOf(selected[0]) : -1);
                Raise(removed, new List<object>());
            }
            if (selected.Count == 0)
            {
                int index = preselected;
                if (pendingIndex >= 0 && pendingIndex < Items.Count)
                {
                    index = pendingIndex;
                }
                else if (pendingItem != null && Items.Contains(pendingItem))
                {
                    index = Items.IndexOf(pendingItem);
                }
                else if (pendingValue != null && IndexOfValue(pendingValue) >= 0)
                {
                    index = IndexOfValue(pendingValue);
                }
                if (index >= 0)
                {
                    SelectIndex(index);
                }
            }
            OnSelectionResynced();
        }

        internal virtual void OnSelectionResynced()
        {
        }
    }
}
