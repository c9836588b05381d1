// Stand-in helper (internal, no Silverlight counterpart): offsets and edits of a RichTextBox document; nothing is drawn.
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;

namespace System.Windows.Documents
{
    /// <summary>
    /// A snapshot of the document as offsets: each Run character and InlineUIContainer counts 1,
    /// and so does each break between two paragraphs; element edges count 0.
    /// </summary>
    internal sealed class RichTextLayout
    {
        internal const char ParagraphBreak = '\r';
        internal const char ObjectChar = '\uFFFC';

        internal readonly RichTextBox Box;
        internal readonly Dictionary<TextElement, int> Start = new Dictionary<TextElement, int>();
        internal readonly Dictionary<TextElement, int> End = new Dictionary<TextElement, int>();
        internal readonly Dictionary<Inline, Paragraph> LeafParagraph = new Dictionary<Inline, Paragraph>();
        internal readonly List<Paragraph> Paragraphs = new List<Paragraph>();
        internal readonly List<Inline> Leaves = new List<Inline>();
        internal readonly StringBuilder Chars = new StringBuilder();
        internal int Length;

        internal RichTextLayout(RichTextBox box)
        {
            Box = box;
            int offset = 0;
            foreach (Block block in box.Blocks)
            {
                Paragraph paragraph = block as Paragraph;
                if (paragraph == null)
                {
                    continue;
                }
                if (Paragraphs.Count > 0)
                {
                    offset++;
                    Chars.Append(ParagraphBreak);
                }
                Paragraphs.Add(paragraph);
                Start[paragraph] = offset;
                Walk(paragraph, paragraph.Inlines, ref offset);
                End[paragraph] = offset;
            }
            Length = offset;
        }

        private void Walk(Paragraph paragraph, InlineCollection inlines, ref int offset)
        {
            foreach (Inline inline in inlines)
            {
                Start[inline] = offset;
                Span span = inline as Span;
                if (span != null)
                {
                    Walk(paragraph, span.Inlines, ref offset);
                }
                else
                {
                    Leaves.Add(inline);
                    LeafParagraph[inline] = paragraph;
                    Run run = inline as Run;
                    string text = run != null ? run.Text : ObjectChar.ToString();
                    Chars.Append(text);
                    offset += text.Length;
                }
                End[inline] = offset;
            }
        }

        internal int Clamp(int offset)
        {
            return Math.Max(0, Math.Min(offset, Length));
        }

        /// <summary>
        /// The paragraph whose content holds OFFSET, or null when there is none.
        /// </summary>
        internal Paragraph ParagraphAt(int offset)
        {
            foreach (Paragraph paragraph in Paragraphs)
            {
                if (offset <= End[paragraph])
                {
                    return paragraph;
                }
            }
            return Paragraphs.Count > 0 ? Paragraphs[Paragraphs.Count - 1] : null;
        }

        /// <summary>
        /// The position a caret at OFFSET has: inside a Run when one touches it (the one before, or
        /// after when FORWARD), else between the children of the innermost Paragraph/Span.
        /// A position at the edge of a Hyperlink is outside it.
        /// </summary>
        internal TextPointer PositionAt(int offset, bool forward = false)
        {
            offset = Clamp(offset);
            Paragraph paragraph = ParagraphAt(offset);
            if (paragraph == null)
            {
                return new TextPointer(Box, 0);
            }
            Run before = null;
            Run after = null;
            Run empty = null;
            foreach (Inline leaf in Leaves)
            {
                Run run = leaf as Run;
                if (run == null || LeafParagraph[leaf] != paragraph || AtHyperlinkEdge(run, offset))
                {
                    continue;
                }
                int start = Start[run];
                int end = End[run];
                if (before == null && start < offset && offset <= end)
                {
                    before = run;
                }
                if (after == null && start <= offset && offset < end)
                {
                    after = run;
                }
                if (empty == null && start == end && start == offset)
                {
                    empty = run;
                }
            }
            Run chosen = (forward ? (after ?? before) : (before ?? after)) ?? empty;
            if (chosen != null)
            {
                return new TextPointer(chosen, offset - Start[chosen]);
            }
            DependencyObject container = paragraph;
            InlineCollection inlines = paragraph.Inlines;
            while (true)
            {
                Span inner = null;
                for (int i = 0; i < inlines.Count; i++)
                {
                    Inline child = inlines[i];
                    if (Start[child] >= offset)
                    {
                        return new TextPointer(container, i);
                    }
                    if (child is Span && End[child] >= offset && !(child is Hyperlink && End[child] == offset))
                    {
                        inner = (Span)child;
                        break;
                    }
                }
                if (inner == null)
                {
                    return new TextPointer(container, inlines.Count);
                }
                container = inner;
                inlines = inner.Inlines;
            }
        }

        private bool AtHyperlinkEdge(Inline inline, int offset)
        {
            for (DependencyObject node = inline.ParentNode; node is Span; node = ((Span)node).ParentNode)
            {
                if (node is Hyperlink && (Start[(Span)node] == offset || End[(Span)node] == offset))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Plain text of [start, end): paragraph breaks as "\r\n", embedded elements left out.
        /// </summary>
        internal string TextOf(int start, int end)
        {
            start = Clamp(start);
            end = Clamp(end);
            if (end <= start)
            {
                return "";
            }
            StringBuilder text = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                char c = Chars[i];
                if (c == ParagraphBreak)
                {
                    text.Append("\r\n");
                }
                else if (c != ObjectChar)
                {
                    text.Append(c);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The offset where TEXT first occurs (line ends match paragraph breaks), or -1.
        /// </summary>
        internal int Find(string text, out int length)
        {
            string wanted = (text ?? "").Replace("\r\n", "\r").Replace('\n', '\r');
            length = wanted.Length;
            return Chars.ToString().IndexOf(wanted, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// The edits: splitting runs, deleting ranges, inserting text, elements and paragraph breaks.
    /// </summary>
    internal static class RichTextEditor
    {
        internal static InlineCollection ChildrenOf(DependencyObject container)
        {
            Paragraph paragraph = container as Paragraph;
            if (paragraph != null)
            {
                return paragraph.Inlines;
            }
            Span span = container as Span;
            return span != null ? span.Inlines : null;
        }

        private static Paragraph EnsureParagraph(RichTextBox box)
        {
            foreach (Block block in box.Blocks)
            {
                if (block is Paragraph)
                {
                    return (Paragraph)block;
                }
            }
            Paragraph paragraph = new Paragraph();
            box.Blocks.Add(paragraph);
            return paragraph;
        }

        private static Run CloneRun(Run run, string text)
        {
            Run clone = new Run();
            run.CopyFormattingTo(clone);
            clone.Text = text;
            return clone;
        }

        private static Span CloneSpan(Span span)
        {
            Span clone = (Span)Activator.CreateInstance(span.GetType());
            span.CopyFormattingTo(clone);
            Hyperlink link = span as Hyperlink;
            if (link != null)
            {
                foreach (DependencyProperty property in new DependencyProperty[] { Hyperlink.NavigateUriProperty, Hyperlink.TargetNameProperty })
                {
                    if (link.ReadLocalValue(property) != DependencyProperty.UnsetValue)
                    {
                        clone.SetValue(property, link.GetValue(property));
                    }
                }
            }
            return clone;
        }

        /// <summary>
        /// Makes OFFSET a run boundary: a run holding it strictly inside is cut in two.
        /// </summary>
        internal static void SplitAt(RichTextBox box, int offset)
        {
            RichTextLayout layout = new RichTextLayout(box);
            foreach (Inline leaf in layout.Leaves)
            {
                Run run = leaf as Run;
                if (run != null && layout.Start[run] < offset && offset < layout.End[run])
                {
                    int cut = offset - layout.Start[run];
                    string text = run.Text;
                    Run right = CloneRun(run, text.Substring(cut));
                    run.Text = text.Substring(0, cut);
                    InlineCollection inlines = ChildrenOf(run.ParentNode);
                    inlines.Insert(inlines.IndexOf(run) + 1, right);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes [start, end): elements wholly inside go, paragraphs between go, and the last
        /// paragraph's remainder joins the first.
        /// </summary>
        internal static void Delete(RichTextBox box, int start, int end)
        {
            if (end <= start)
            {
                return;
            }
            SplitAt(box, start);
            SplitAt(box, end);
            RichTextLayout layout = new RichTextLayout(box);
            Paragraph first = layout.ParagraphAt(start);
            Paragraph last = layout.ParagraphAt(end);
            if (first == null)
            {
                return;
            }
            RemoveCovered(first.Inlines, layout, start, end);
            if (last != first)
            {
                RemoveCovered(last.Inlines, layout, start, end);
                int firstIndex = box.Blocks.IndexOf(first);
                for (int i = box.Blocks.IndexOf(last) - 1; i > firstIndex; i--)
                {
                    box.Blocks.RemoveAt(i);
                }
                foreach (Inline inline in new List<Inline>(last.Inlines))
                {
                    last.Inlines.Remove(inline);
                    first.Inlines.Add(inline);
                }
                box.Blocks.Remove(last);
            }
        }

        private static void RemoveCovered(InlineCollection inlines, RichTextLayout layout, int start, int end)
        {
            foreach (Inline inline in new List<Inline>(inlines))
            {
                if (layout.Start[inline] >= start && layout.End[inline] <= end)
                {
                    inlines.Remove(inline);
                }
                else if (inline is Span)
                {
                    RemoveCovered(((Span)inline).Inlines, layout, start, end);
                }
            }
        }

        /// <summary>
        /// Inserts ELEMENT at the caret position of OFFSET, cutting the run there if needed.
        /// </summary>
        internal static void InsertInline(RichTextBox box, int offset, Inline element)
        {
            EnsureParagraph(box);
            TextPointer position = new RichTextLayout(box).PositionAt(offset);
            Run run = position.Parent as Run;
            if (run != null)
            {
                InlineCollection inlines = ChildrenOf(run.ParentNode);
                int index = inlines.IndexOf(run);
                if (position.Index <= 0)
                {
                    inlines.Insert(index, element);
                }
                else if (position.Index >= run.Text.Length)
                {
                    inlines.Insert(index + 1, element);
                }
                else
                {
                    SplitAt(box, offset);
                    inlines.Insert(index + 1, element);
                }
                return;
            }
            InlineCollection children = ChildrenOf(position.Parent);
            if (children != null)
            {
                children.Insert(Math.Min(position.Index, children.Count), element);
            }
        }

        /// <summary>
        /// Inserts TEXT (no line ends) at OFFSET: into the run there, or into a new run carrying the
        /// pending formatting.
        /// </summary>
        internal static void InsertText(RichTextBox box, int offset, string text, IDictionary<DependencyProperty, object> pending)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            EnsureParagraph(box);
            TextPointer position = new RichTextLayout(box).PositionAt(offset);
            Run run = position.Parent as Run;
            if (run != null && (pending == null || pending.Count == 0))
            {
                run.Text = run.Text.Insert(Math.Min(position.Index, run.Text.Length), text);
                return;
            }
            Run added = new Run();
            if (run != null)
            {
                run.CopyFormattingTo(added);
            }
            if (pending != null)
            {
                foreach (KeyValuePair<DependencyProperty, object> value in pending)
                {
                    added.SetValue(value.Key, value.Value);
                }
            }
            added.Text = text;
            InsertInline(box, offset, added);
        }

        /// <summary>
        /// Splits the paragraph at OFFSET (Enter); spans cut by it are cloned into the new paragraph.
        /// Returns the formatting of the run before the break, for the new paragraph's first text.
        /// </summary>
        internal static Dictionary<DependencyProperty, object> SplitParagraph(RichTextBox box, int offset)
        {
            EnsureParagraph(box);
            SplitAt(box, offset);
            RichTextLayout layout = new RichTextLayout(box);
            Paragraph paragraph = layout.ParagraphAt(offset);
            Dictionary<DependencyProperty, object> carried = new Dictionary<DependencyProperty, object>();
            TextPointer position = layout.PositionAt(offset);
            TextElement formatting = position.Parent as TextElement;
            if (formatting != null && !(formatting is Paragraph))
            {
                foreach (DependencyProperty property in TextElement.FormattingProperties)
                {
                    object value = formatting.GetFormattingValue(property);
                    if (property != Block.TextAlignmentProperty && !RichTextSelectionValues.Same(value, paragraph.GetFormattingValue(property)))
                    {
                        carried[property] = value;
                    }
                }
            }
            Paragraph next = new Paragraph();
            paragraph.CopyFormattingTo(next);
            MoveAfter(paragraph.Inlines, next.Inlines, layout, offset);
            box.Blocks.Insert(box.Blocks.IndexOf(paragraph) + 1, next);
            return next.Inlines.Count == 0 ? carried : null;
        }

        private static void MoveAfter(InlineCollection source, InlineCollection target, RichTextLayout layout, int offset)
        {
            foreach (Inline inline in new List<Inline>(source))
            {
                if (layout.Start[inline] >= offset)
                {
                    source.Remove(inline);
                    target.Add(inline);
                }
                else if (inline is Span && layout.End[inline] > offset)
                {
                    Span clone = CloneSpan((Span)inline);
                    MoveAfter(((Span)inline).Inlines, clone.Inlines, layout, offset);
                    target.Add(clone);
                }
            }
        }
    }
}
