// Stand-in for Silverlight's System.Windows.Documents.TextPointer: a position in a rich text document.
namespace System.Windows.Documents
{
    /// <summary>
    /// A position inside Parent: a character offset in a Run, a child index in a Paragraph or
    /// Span, a block index in the RichTextBox.
    /// </summary>
    public class TextPointer
    {
        private readonly DependencyObject parent;
        private readonly int index;

        internal TextPointer(DependencyObject parent, int index)
        {
            this.parent = parent;
            this.index = index;
        }

        public DependencyObject Parent { get { return parent; } }

        internal int Index { get { return index; } }
    }
}
