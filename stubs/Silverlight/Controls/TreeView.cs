// Stand-in for Silverlight's HeaderedItemsControl, TreeView and TreeViewItem: headers, nested items, expansion and one selected item; nothing is drawn.
using System.Collections.Generic;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class HeaderedItemsControl : ItemsControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(HeaderedItemsControl),
            new PropertyMetadata(null, OnChildPropertyChanged));

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            return ControlSupport.WithHeader(this, Header, base.GetVisualChildren());
        }
    }

    public class TreeView : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(TreeView),
            new PropertyMetadata(null));

        TreeViewItem selectedContainer;
        bool selecting;

        /// <summary>
        /// The keyboard expands (Right, Add) or collapses (Left, Subtract) the selected item.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            bool expand = e.Key == Key.Right || e.Key == Key.Add;
            if (selectedContainer != null && !e.Handled && (expand || e.Key == Key.Left || e.Key == Key.Subtract))
            {
                // Only expand and collapse are handled; Up, Down, Home and End are ignored here,
                // unlike Silverlight's TreeView, which moves the selection with them.
                selectedContainer.IsExpanded = expand;
                e.Handled = true;
            }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItem;
        }

        /// <summary>
        /// What the driver's <c>select</c> does: selects the first item (at any depth) whose header shows <paramref name="shown"/>.
        /// </summary>
        internal bool SelectByText(string shown)
        {
            TreeViewItem found = Find(this, shown);
            if (found == null)
            {
                return false;
            }
            found.IsSelected = true;
            return true;
        }

        static TreeViewItem Find(ItemsControl parent, string shown)
        {
            foreach (DependencyObject container in parent.Containers)
            {
                TreeViewItem item = container as TreeViewItem;
                if (item == null)
                {
                    continue;
                }
                if (ShownText(item.Header) == shown)
                {
                    return item;
                }
                TreeViewItem inner = Find(item, shown);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        internal void OnContainerSelectionChanged(TreeViewItem container, bool isSelected)
        {
            if (selecting)
            {
                return;
            }
            TreeViewItem oldContainer = selectedContainer;
            if (isSelected)
            {
                selectedContainer = container;
            }
            else if (container == selectedContainer)
            {
                selectedContainer = null;
            }
            else
            {
                return;
            }
            selecting = true;
            try
            {
                if (isSelected && oldContainer != null && oldContainer != container)
                {
                    oldContainer.IsSelected = false;
                }
            }
            finally
            {
                selecting = false;
            }
            object newItem = null;
            if (selectedContainer != null)
            {
                ItemsControl owner = selectedContainer.VisualParent as ItemsControl;
                int index = owner == null ? -1 : owner.IndexFromContainer(selectedContainer);
                newItem = index >= 0 ? owner.Items[index] : selectedContainer;
            }
            SetValueInternal(SelectedItemProperty, newItem);
        }
    }

    public class TreeViewItem : HeaderedItemsControl
    {
        /// <summary>
        /// Changing IsExpanded raises no Expanded or Collapsed event in this stub, unlike
        /// Silverlight's TreeViewItem, which raises one on each change.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TreeViewItem),
            new PropertyMetadata(false));
        /// <summary>
        /// Selection changes raise no Selected or Unselected event on the item here, unlike
        /// Silverlight's TreeViewItem.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TreeViewItem),
            new PropertyMetadata(false, OnIsSelectedChanged));

        public bool IsExpanded { get { return (bool)GetValue(IsExpandedProperty); } set { SetValue(IsExpandedProperty, value); } }
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeViewItem;
        }

        static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)d;
            for (UIElement parent = item.VisualParent as UIElement; parent != null; parent = parent.VisualParent as UIElement)
            {
                TreeView tree = parent as TreeView;
                if (tree != null)
                {
                    tree.OnContainerSelectionChanged(item, (bool)e.NewValue);
                    return;
                }
            }
        }
    }
}
