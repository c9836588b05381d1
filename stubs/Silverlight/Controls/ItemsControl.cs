// Stand-in for Silverlight's ItemsControl and ItemCollection: items from Items or ItemsSource, one container per item as the control's visual children; the ItemsPanel is kept but nothing is laid out or drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl),
            new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(ItemsControl),
            new PropertyMetadata("", OnItemPresentationChanged));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl),
            new PropertyMetadata(null, OnItemPresentationChanged));
        public static readonly DependencyProperty ItemsPanelProperty = DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), typeof(ItemsControl),
            new PropertyMetadata(null));
        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register("ItemContainerStyle", typeof(Style), typeof(ItemsControl),
            new PropertyMetadata(null, OnItemContainerStyleChanged));

        readonly ItemCollection items;
        readonly List<DependencyObject> containers = new List<DependencyObject>();
        readonly List<object> containerItems = new List<object>();
        INotifyCollectionChanged sourceNotifier;
        DataTemplate displayMemberTemplate;
        string displayMemberTemplatePath;

        public ItemsControl()
        {
            items = new ItemCollection(this);
        }

        public ItemCollection Items
        {
            get { return items; }
        }

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public string DisplayMemberPath { get { return (string)GetValue(DisplayMemberPathProperty); } set { SetValue(DisplayMemberPathProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public ItemsPanelTemplate ItemsPanel { get { return (ItemsPanelTemplate)GetValue(ItemsPanelProperty); } set { SetValue(ItemsPanelProperty, value); } }
        public Style ItemContainerStyle { get { return (Style)GetValue(ItemContainerStyleProperty); } set { SetValue(ItemContainerStyleProperty, value); } }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        /// <summary>
        /// A ContentControl or ContentPresenter container shows the item (through ItemTemplate, or a
        /// TextBlock bound to DisplayMemberPath); a data item also becomes its DataContext.
        /// </summary>
        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            Style style = ItemContainerStyle;
            FrameworkElement fe = element as FrameworkElement;
            if (style != null && fe != null && fe.Style == null && (style.TargetType == null || style.TargetType.IsInstanceOfType(fe)))
            {
                fe.Style = style;
            }
            if (element == item)
            {
                return;
            }
            DataTemplate template = ItemTemplate ?? DisplayMemberTemplate;
            ContentControl control = element as ContentControl;
            ContentPresenter presenter = element as ContentPresenter;
            if (control != null)
            {
                control.Content = item;
                if (template != null)
                {
                    control.ContentTemplate = template;
                }
            }
            else if (presenter != null)
            {
                presenter.Content = item;
                if (template != null)
                {
                    presenter.ContentTemplate = template;
                }
            }
            if (fe != null && !(item is UIElement))
            {
                fe.DataContext = item;
            }
        }

        protected virtual void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            if (element == item)
            {
                return;
            }
            ContentControl control = element as ContentControl;
            ContentPresenter presenter = element as ContentPresenter;
            if (control != null)
            {
                control.Content = null;
            }
            else if (presenter != null)
            {
                presenter.Content = null;
            }
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// The template for DisplayMemberPath: a TextBlock whose Text is bound to the path.
        /// </summary>
        DataTemplate DisplayMemberTemplate
        {
            get
            {
                string path = DisplayMemberPath;
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }
                if (path != displayMemberTemplatePath)
                {
                    displayMemberTemplatePath = path;
                    displayMemberTemplate = null;
                    try
                    {
                        displayMemberTemplate = XamlReader.Load("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
                            + "<TextBlock Text=\"{Binding " + Security.SecurityElement.Escape(path) + "}\" /></DataTemplate>") as DataTemplate;
                    }
                    catch (Exception)
                    {
                        displayMemberTemplate = null;
                    }
                }
                return displayMemberTemplate;
            }
        }

        /// <summary>
        /// Containers and IndexFromContainer serve as container lookups here; in Silverlight that
        /// lookup goes through the control's ItemContainerGenerator, which this stub does not
        /// provide.
        /// </summary>
        internal IList<DependencyObject> Containers
        {
            get { return containers; }
        }

        internal int IndexFromContainer(DependencyObject container)
        {
            return containers.IndexOf(container);
        }

        /// <summary>
        /// Containers are listed here as direct visual children of the control, after its own; in
        /// Silverlight they are children of the panel that the template's ItemsPresenter builds
        /// from ItemsPanel, not of the ItemsControl itself.
        /// </summary>
        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            List<UIElement> children = new List<UIElement>(base.GetVisualChildren());
            foreach (DependencyObject container in containers)
            {
                UIElement element = container as UIElement;
                if (element != null && !children.Contains(element))
                {
                    children.Add(element);
                }
            }
            return children;
        }

        /// <summary>
        /// Called by the ItemCollection after each change: containers follow the items.
        /// </summary>
        internal void OnItemCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        InsertContainer(e.NewStartingIndex + i, e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        RemoveContainer(e.OldStartingIndex, e.OldItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RemoveContainer(e.NewStartingIndex, e.OldItems[0]);
                    InsertContainer(e.NewStartingIndex, e.NewItems[0]);
                    break;
                default:
                    RebuildContainers();
                    break;
            }
            OnItemsChanged(e);
        }

        /// <summary>
        /// A container is made and prepared at once for every item, even when the control has no
        /// template and is not in the tree. Silverlight generates containers only once the
        /// ItemsPresenter's panel exists, and a virtualizing panel makes them only for the items in
        /// view.
        /// </summary>
        void InsertContainer(int index, object item)
        {
            DependencyObject container = IsItemItsOwnContainerOverride(item) ? item as DependencyObject : null;
            if (container == null)
            {
                container = GetContainerForItemOverride();
            }
            containers.Insert(index, container);
            containerItems.Insert(index, item);
            PrepareContainerForItemOverride(container, item);
            UIElement element = container as UIElement;
            if (element != null)
            {
                AddVisualChild(element);
            }
        }

        void RemoveContainer(int index, object item)
        {
            DependencyObject container = containers[index];
            containers.RemoveAt(index);
            containerItems.RemoveAt(index);
            UIElement element = container as UIElement;
            if (element != null)
            {
                RemoveVisualChild(element);
            }
            ClearContainerForItemOverride(container, item);
        }

        void RebuildContainers()
        {
            while (containers.Count > 0)
            {
                RemoveContainer(containers.Count - 1, containerItems[containers.Count - 1]);
            }
            for (int i = 0; i < items.Count; i++)
            {
                InsertContainer(i, items[i]);
            }
        }

        /// <summary>
        /// A new ItemTemplate or DisplayMemberPath prepares the existing containers again.
        /// </summary>
        static void OnItemPresentationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControl control = (ItemsControl)d;
            for (int i = 0; i < control.containers.Count; i++)
            {
                if (control.containers[i] != control.containerItems[i])
                {
                    control.PrepareContainerForItemOverride(control.containers[i], control.containerItems[i]);
                }
            }
        }

        static void OnItemContainerStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControl control = (ItemsControl)d;
            Style style = (Style)e.NewValue;
            foreach (DependencyObject container in control.containers)
            {
                FrameworkElement fe = container as FrameworkElement;
                if (fe != null && (fe.Style == null || fe.Style == e.OldValue) && (style == null || style.TargetType == null || style.TargetType.IsInstanceOfType(fe)))
                {
                    fe.Style = style;
                }
            }
        }

        static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControl control = (ItemsControl)d;
            IEnumerable source = (IEnumerable)e.NewValue;
            if (e.OldValue == null && source != null && control.items.Count > 0)
            {
                throw new InvalidOperationException("Items collection must be empty before using ItemsSource.");
            }
            if (control.sourceNotifier != null)
            {
                control.sourceNotifier.CollectionChanged -= control.OnSourceCollectionChanged;
                control.sourceNotifier = null;
            }
            control.sourceNotifier = source as INotifyCollectionChanged;
            if (control.sourceNotifier != null)
            {
                control.sourceNotifier.CollectionChanged += control.OnSourceCollectionChanged;
            }
            control.items.ResetFromSource(source);
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewStartingIndex < 0)
                    {
                        goto default;
                    }
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        items.InsertFromSource(e.NewStartingIndex + i, e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldStartingIndex < 0)
                    {
                        goto default;
                    }
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        items.RemoveFromSource(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.NewStartingIndex < 0)
                    {
                        goto default;
                    }
                    items.ReplaceFromSource(e.NewStartingIndex, e.NewItems[0]);
                    break;
                default:
                    items.ResetFromSource(ItemsSource);
                    break;
            }
        }

        /// <summary>
        /// The text the user sees for an item (used by the driver's <c>select</c> and <c>show</c>).
        /// </summary>
        internal string GetItemText(object item)
        {
            string path = DisplayMemberPath;
            if (!string.IsNullOrEmpty(path) && item != null && !(item is UIElement))
            {
                return ShownText(ControlSupport.ReadPath(item, path));
            }
            return ShownText(item);
        }

        internal static string ShownText(object value)
        {
            if (value == null)
            {
                return "";
            }
            TextBlock textBlock = value as TextBlock;
            if (textBlock != null)
            {
                return textBlock.Text ?? "";
            }
            TabItem tab = value as TabItem;
            if (tab != null)
            {
                return ShownText(tab.Header);
            }
            HeaderedItemsControl headered = value as HeaderedItemsControl;
            if (headered != null)
            {
                return ShownText(headered.Header);
            }
            ContentControl control = value as ContentControl;
            if (control != null)
            {
                return ShownText(control.Content);
            }
            Border border = value as Border;
            if (border != null && border.Child != null)
            {
                return ShownText(border.Child);
            }
            Panel panel = value as Panel;
            if (panel != null)
            {
                List<string> parts = new List<string>();
                foreach (UIElement child in panel.Children)
                {
                    string text = ShownText(child);
                    if (text.Length > 0)
                    {
                        parts.Add(text);
                    }
                }
                return string.Join(" ", parts);
            }
            FrameworkElement element = value as FrameworkElement;
            if (element != null)
            {
                return element.Tag != null ? Convert.ToString(element.Tag, CultureInfo.InvariantCulture) : "";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The items of an ItemsControl; read-only while ItemsSource is set.
    /// </summary>
    public sealed class ItemCollection : IList, IList<object>
    {
        readonly ItemsControl owner;
        readonly List<object> list = new List<object>();
        bool fromSource;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return fromSource; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return list; }
        }

        public object this[int index]
        {
            get { return list[index]; }
            set
            {
                CheckWritable();
                object old = list[index];
                list[index] = value;
                Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
            }
        }

        public void Add(object value)
        {
            Insert(list.Count, value);
        }

        int IList.Add(object value)
        {
            Add(value);
            return list.Count - 1;
        }

        public void Insert(int index, object value)
        {
            CheckWritable();
            list.Insert(index, value);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index));
        }

        public bool Remove(object value)
        {
            CheckWritable();
            int index = list.IndexOf(value);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        void IList.Remove(object value)
        {
            Remove(value);
        }

        public void RemoveAt(int index)
        {
            CheckWritable();
            object old = list[index];
            list.RemoveAt(index);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, old, index));
        }

        public void Clear()
        {
            CheckWritable();
            list.Clear();
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(object value)
        {
            return list.Contains(value);
        }

        public int IndexOf(object value)
        {
            return list.IndexOf(value);
        }

        public void CopyTo(object[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }

        public IEnumerator<object> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        void CheckWritable()
        {
            if (fromSource)
            {
                throw new InvalidOperationException("Operation not supported while ItemsSource is set.");
            }
        }

        void Changed(NotifyCollectionChangedEventArgs e)
        {
            owner.OnItemCollectionChanged(e);
        }

        internal void ResetFromSource(IEnumerable source)
        {
            list.Clear();
            fromSource = source != null;
            if (source != null)
            {
                foreach (object item in source)
                {
                    list.Add(item);
                }
            }
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        internal void InsertFromSource(int index, object item)
        {
            list.Insert(index, item);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        internal void RemoveFromSource(int index)
        {
            object old = list[index];
            list.RemoveAt(index);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, old, index));
        }

        internal void ReplaceFromSource(int index, object item)
        {
            object old = list[index];
            list[index] = item;
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
        }
    }
}
