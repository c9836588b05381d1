// Stand-in for Silverlight's System.Windows.Documents.TextElementCollection<T>, BlockCollection and InlineCollection: ordered document content.
using System.Collections.ObjectModel;

namespace System.Windows.Documents
{
    /// <summary>
    /// Adding links the element to the collection's owner (one owner per element); every change
    /// tells the RichTextBox holding the document.
    /// </summary>
    public class TextElementCollection<T> : Collection<T> where T : TextElement
    {
        private readonly DependencyObject owner;

        internal TextElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            Attach(item);
            base.InsertItem(index, item);
            TextElement.NotifyDocumentChanged(owner);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            if (ReferenceEquals(old, item))
            {
                return;
            }
            Attach(item);
            old.ParentNode = null;
            base.SetItem(index, item);
            TextElement.NotifyDocumentChanged(owner);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            item.ParentNode = null;
            TextElement.NotifyDocumentChanged(owner);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.ParentNode = null;
            }
            base.ClearItems();
            TextElement.NotifyDocumentChanged(owner);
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
    }

    public sealed class BlockCollection : TextElementCollection<Block>
    {
        internal BlockCollection(DependencyObject owner) : base(owner)
        {
        }
    }

    public sealed class InlineCollection : TextElementCollection<Inline>
    {
        internal InlineCollection(DependencyObject owner) : base(owner)
        {
        }
    }
}
