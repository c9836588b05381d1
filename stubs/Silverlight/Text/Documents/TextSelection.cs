// Stand-in for Silverlight's System.Windows.Documents.TextSelection: the RichTextBox selection, its formatting and insertion.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows.Documents
{
    /// <summary>
    /// Kept as two document offsets. Formatting applied to an empty selection waits for the next
    /// typed text (it is dropped when the caret moves).
    /// </summary>
    public sealed class TextSelection
    {
        private readonly RichTextBox box;
        private int start;
        private int end;
        private readonly Dictionary<DependencyProperty, object> pending = new Dictionary<DependencyProperty, object>();

        internal TextSelection(RichTextBox box)
        {
            this.box = box;
        }

        /// <summary>
        /// Silverlight's TextSelection also has End and Select; this stub gives only Start.
        /// </summary>
        public TextPointer Start
        {
            get
            {
                RichTextLayout layout = new RichTextLayout(box);
                int from = layout.Clamp(start);
                int to = layout.Clamp(end);
                return layout.PositionAt(from, to > from);
            }
        }

        /// <summary>
        /// The selected plain text ("" when empty); setting it replaces the selection (line ends making
        /// new paragraphs, the pending formatting applied) and puts the caret after it.
        /// </summary>
        public string Text
        {
            get
            {
                return new RichTextLayout(box).TextOf(start, end);
            }
            set
            {
                int offset = StartOffset;
                RichTextEditor.Delete(box, offset, EndOffset);
                string[] lines = (value ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0)
                    {
                        RichTextEditor.SplitParagraph(box, offset);
                        offset++;
                    }
                    RichTextEditor.InsertText(box, offset, lines[i], pending);
                    offset += lines[i].Length;
                }
                SetRange(offset, offset);
            }
        }

        internal int StartOffset { get { return new RichTextLayout(box).Clamp(start); } }

        internal int EndOffset { get { return Math.Max(StartOffset, new RichTextLayout(box).Clamp(end)); } }

        /// <summary>
        /// Replaces the selection with ELEMENT (an Inline); the caret ends after it.
        /// </summary>
        public void Insert(TextElement element)
        {
            Inline inline = element as Inline;
            if (inline == null)
            {
                throw new ArgumentException("Only an Inline can be inserted.", "element");
            }
            int from = StartOffset;
            RichTextEditor.Delete(box, from, EndOffset);
            RichTextEditor.InsertInline(box, from, inline);
            RichTextLayout layout = new RichTextLayout(box);
            int caret = layout.End.ContainsKey(inline) ? layout.End[inline] : from;
            SetRange(caret, caret);
        }

        /// <summary>
        /// Sets the value on the runs inside the selection (cut at its ends), or on the paragraphs
        /// it touches for Block properties.
        /// </summary>
        public void ApplyPropertyValue(DependencyProperty formattingProperty, object value)
        {
            if (formattingProperty == null)
            {
                throw new ArgumentNullException("formattingProperty");
            }
            int from = StartOffset;
            int to = EndOffset;
            if (formattingProperty == Block.TextAlignmentProperty)
            {
                foreach (Paragraph paragraph in ParagraphsIn(new RichTextLayout(box), from, to))
                {
                    paragraph.SetValue(formattingProperty, value);
                }
                return;
            }
            if (from == to)
            {
                pending[formattingProperty] = value;
                return;
            }
            RichTextEditor.SplitAt(box, from);
            RichTextEditor.SplitAt(box, to);
            RichTextLayout layout = new RichTextLayout(box);
            foreach (Inline leaf in layout.Leaves)
            {
                if (leaf is Run && layout.Start[leaf] >= from && layout.End[leaf] <= to && layout.End[leaf] > layout.Start[leaf])
                {
                    leaf.SetValue(formattingProperty, value);
                }
            }
        }

        /// <summary>
        /// The value shared by the selected runs (the run at the caret when empty), or
        /// DependencyProperty.UnsetValue when they differ.
        /// </summary>
        public object GetPropertyValue(DependencyProperty formattingProperty)
        {
            if (formattingProperty == null)
            {
                throw new ArgumentNullException("formattingProperty");
            }
            RichTextLayout layout = new RichTextLayout(box);
            int from = StartOffset;
            int to = EndOffset;
            List<object> values = new List<object>();
            if (formattingProperty == Block.TextAlignmentProperty)
            {
                foreach (Paragraph paragraph in ParagraphsIn(layout, from, to))
                {
                    values.Add(paragraph.GetValue(formattingProperty));
                }
                if (values.Count == 0)
                {
                    values.Add(TextAlignment.Left);
                }
            }
            else
            {
                if (from == to && pending.ContainsKey(formattingProperty))
                {
                    return pending[formattingProperty];
                }
                if (from < to)
                {
                    foreach (Inline leaf in layout.Leaves)
                    {
                        if (leaf is Run && layout.Start[leaf] < to && layout.End[leaf] > from)
                        {
                            values.Add(leaf.GetFormattingValue(formattingProperty));
                        }
                    }
                }
                if (values.Count == 0)
                {
                    TextElement element = layout.PositionAt(from).Parent as TextElement;
                    values.Add(element != null ? element.GetFormattingValue(formattingProperty) : box.GetDefaultFormattingValue(formattingProperty));
                }
            }
            for (int i = 1; i < values.Count; i++)
            {
                if (!RichTextSelectionValues.Same(values[0], values[i]))
                {
                    return DependencyProperty.UnsetValue;
                }
            }
            return values[0];
        }

        private static List<Paragraph> ParagraphsIn(RichTextLayout layout, int from, int to)
        {
            List<Paragraph> result = new List<Paragraph>();
            foreach (Paragraph paragraph in layout.Paragraphs)
            {
                if (layout.Start[paragraph] <= to && layout.End[paragraph] >= from)
                {
                    result.Add(paragraph);
                }
            }
            return result;
        }

        /// <summary>
        /// Moves the selection; when it moves, pending formatting is dropped and SelectionChanged raised.
        /// </summary>
        internal void SetRange(int from, int to, IDictionary<DependencyProperty, object> newPending = null)
        {
            bool moved = from != start || to != end;
            start = from;
            end = to;
            pending.Clear();
            if (newPending != null)
            {
                foreach (KeyValuePair<DependencyProperty, object> value in newPending)
                {
                    pending[value.Key] = value.Value;
                }
            }
            if (moved)
            {
                box.RaiseSelectionChanged();
            }
        }
    }

    internal static class RichTextSelectionValues
    {
        /// <summary>
        /// Brushes compare by colour, font families by name, decorations by reference only.
        /// </summary>
        internal static bool Same(object a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is SolidColorBrush && b is SolidColorBrush)
            {
                return ((SolidColorBrush)a).Color == ((SolidColorBrush)b).Color;
            }
            if (a is FontFamily && b is FontFamily)
            {
                return ((FontFamily)a).Source == ((FontFamily)b).Source;
            }
            if (a is TextDecorationCollection || b is TextDecorationCollection)
            {
                return false;
            }
            return Equals(a, b);
        }
    }
}
