// Stand-in for Silverlight's System.Windows.Documents.TextPointer and LogicalDirection: a position in a rich text document.
using System.Windows.Controls;

namespace System.Windows.Documents
{
    public enum LogicalDirection
    {
        Backward = 0,
        Forward = 1
    }

    /// <summary>
    /// A position inside Parent: a character offset in a Run, a child index in a Paragraph or
    /// Span, a block index in the RichTextBox.
    /// </summary>
    public class TextPointer
    {
        private readonly DependencyObject parent;
        private readonly int index;
        private readonly LogicalDirection direction;

        internal TextPointer(DependencyObject parent, int index, LogicalDirection direction)
        {
            this.parent = parent;
            this.index = index;
            this.direction = direction;
        }

        public DependencyObject Parent { get { return parent; } }

        public LogicalDirection LogicalDirection { get { return direction; } }

        /// <summary>
        /// True inside a Run, or in a Paragraph/Span where no Run is beside the position.
        /// </summary>
        public bool IsAtInsertionPosition
        {
            get
            {
                if (parent is Run)
                {
                    return true;
                }
                InlineCollection inlines = parent is Paragraph ? ((Paragraph)parent).Inlines : parent is Span ? ((Span)parent).Inlines : null;
                if (inlines == null)
                {
                    return false;
                }
                bool runBefore = index > 0 && index <= inlines.Count && inlines[index - 1] is Run;
                bool runAfter = index >= 0 && index < inlines.Count && inlines[index] is Run;
                return !runBefore && !runAfter;
            }
        }

        internal int Index { get { return index; } }

        internal RichTextBox Host
        {
            get
            {
                TextElement element = parent as TextElement;
                return element != null ? element.Host : parent as RichTextBox;
            }
        }

        /// <summary>
        /// Negative, zero or positive as this position is before, at or after POSITION.
        /// </summary>
        public int CompareTo(TextPointer position)
        {
            if (position == null)
            {
                return 1;
            }
            if (parent == position.parent)
            {
                return index.CompareTo(position.index);
            }
            RichTextBox box = Host;
            if (box == null || box != position.Host)
            {
                throw new ArgumentException("The positions are not in the same document.");
            }
            RichTextLayout layout = new RichTextLayout(box);
            return layout.OffsetOf(this).CompareTo(layout.OffsetOf(position));
        }

        public TextPointer GetNextInsertionPosition(LogicalDirection direction)
        {
            RichTextBox box = Host;
            if (box == null)
            {
                return null;
            }
            RichTextLayout layout = new RichTextLayout(box);
            int offset = layout.OffsetOf(this) + (direction == LogicalDirection.Forward ? 1 : -1);
            if (offset < 0 || offset > layout.Length)
            {
                return null;
            }
            return layout.PositionAt(offset, direction);
        }
    }
}
