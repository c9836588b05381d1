// Stand-in for Silverlight's System.Windows.Documents.TextElementCollection<T>, BlockCollection and InlineCollection: ordered document content.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows.Documents
{
    /// <summary>
    /// Adding links the element to the collection's owner (one owner per element); every change
    /// tells the RichTextBox holding the document.
    /// </summary>
    public class TextElementCollection<T> : IList<T>, IList where T : TextElement
    {
        private readonly List<T> items = new List<T>();
        private readonly DependencyObject owner;

        internal TextElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        public int Count { get { return items.Count; } }

        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                if (ReferenceEquals(items[index], value))
                {
                    return;
                }
                Attach(value);
                Detach(items[index]);
                items[index] = value;
                Changed();
            }
        }

        public void Add(T item)
        {
            Attach(item);
            items.Add(item);
            Changed();
        }

        public void Insert(int index, T item)
        {
            Attach(item);
            items.Insert(index, item);
            Changed();
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
            {
                return false;
            }
            Detach(item);
            Changed();
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = items[index];
            items.RemoveAt(index);
            Detach(item);
            Changed();
        }

        public void Clear()
        {
            foreach (T item in items)
            {
                Detach(item);
            }
            items.Clear();
            Changed();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// What the untyped IList.Add/Insert accept (the XAML loader adds through them).
        /// </summary>
        internal virtual T ConvertItem(object value)
        {
            return (T)value;
        }

        private void Attach(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.ParentNode != null)
            {
                throw new InvalidOperationException("Element is already the child of another element.");
            }
            item.ParentNode = owner;
        }

        private static void Detach(T item)
        {
            item.ParentNode = null;
        }

        private void Changed()
        {
            TextElement element = owner as TextElement;
            RichTextBox box = element != null ? element.Host : owner as RichTextBox;
            if (box != null)
            {
                box.OnDocumentChanged();
            }
        }

        #region IList

        bool IList.IsFixedSize { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        object IList.this[int index]
        {
            get { return items[index]; }
            set { this[index] = ConvertItem(value); }
        }

        int IList.Add(object value)
        {
            Add(ConvertItem(value));
            return items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return value is T && items.Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? items.IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, ConvertItem(value));
        }

        void IList.Remove(object value)
        {
            if (value is T)
            {
                Remove((T)value);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        #endregion
    }

    public sealed class BlockCollection : TextElementCollection<Block>
    {
        internal BlockCollection(DependencyObject owner) : base(owner)
        {
        }
    }

    /// <summary>
    /// Text added through IList (XAML text content) becomes a Run.
    /// </summary>
    public sealed class InlineCollection : TextElementCollection<Inline>
    {
        internal InlineCollection(DependencyObject owner) : base(owner)
        {
        }

        internal override Inline ConvertItem(object value)
        {
            string text = value as string;
            if (text != null)
            {
                Run run = new Run();
                run.Text = text;
                return run;
            }
            return (Inline)value;
        }
    }
}
