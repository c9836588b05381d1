// Stand-in for Silverlight's System.Windows.Controls.RichTextBox: the document, the selection, typing and key editing; nothing is drawn.
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    [ContentProperty("Blocks")]
    public class RichTextBox : Control
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RichTextBox),
            new PropertyMetadata(false));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(RichTextBox),
            new PropertyMetadata(TextWrapping.Wrap));
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = DependencyProperty.Register("HorizontalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(RichTextBox), new PropertyMetadata(ScrollBarVisibility.Hidden));

        private readonly BlockCollection blocks;
        private readonly TextSelection selection;
        private List<UIElement> hostedChildren = new List<UIElement>();

        public RichTextBox()
        {
            blocks = new BlockCollection(this);
            selection = new TextSelection(this);
        }

        public event RoutedEventHandler SelectionChanged;

        public BlockCollection Blocks { get { return blocks; } }
        public TextSelection Selection { get { return selection; } }

        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); } set { SetValue(HorizontalScrollBarVisibilityProperty, value); } }

        public void SelectAll()
        {
            selection.SetRange(0, new RichTextLayout(this).Length);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            ModifierKeys modifiers = Keyboard.Modifiers;
            bool command = (modifiers & (ModifierKeys.Control | ModifierKeys.Apple)) != 0;
            bool shift = (modifiers & ModifierKeys.Shift) != 0;
            RichTextLayout layout = new RichTextLayout(this);
            int from = selection.StartOffset;
            int to = selection.EndOffset;
            bool editable = !IsReadOnly;
            switch (e.Key)
            {
                case Key.Back:
                case Key.Delete:
                    if (editable)
                    {
                        if (to == from)
                        {
                            if (e.Key == Key.Back && from > 0)
                            {
                                from--;
                            }
                            else if (e.Key == Key.Delete && to < layout.Length)
                            {
                                to++;
                            }
                        }
                        RichTextEditor.Delete(this, from, to);
                        selection.SetRange(from, from);
                    }
                    e.Handled = true;
                    break;
                // Enter always splits the paragraph in this stub; Silverlight's RichTextBox has an
                // AcceptsReturn property that can stop Enter from adding a new paragraph.
                case Key.Enter:
                    if (editable)
                    {
                        RichTextEditor.Delete(this, from, to);
                        Dictionary<DependencyProperty, object> carried = RichTextEditor.SplitParagraph(this, from);
                        selection.SetRange(from + 1, from + 1, carried);
                        e.Handled = true;
                    }
                    break;
                // With Shift, Left and Right only widen the range at its start or its end, since
                // no anchor is kept; in Silverlight the selection keeps an anchor, so Shift+Left
                // after Shift+Right shrinks it.
                case Key.Left:
                    int left = from < to && !shift ? from : Math.Max(0, from - 1);
                    selection.SetRange(left, shift ? to : left);
                    e.Handled = true;
                    break;
                case Key.Right:
                    int right = from < to && !shift ? to : Math.Min(layout.Length, to + 1);
                    selection.SetRange(shift ? from : right, right);
                    e.Handled = true;
                    break;
                // Home and End go to the start and end of the paragraph, since nothing is laid out
                // here; in Silverlight they go to the ends of the displayed line, which differs
                // once a paragraph wraps over several lines.
                case Key.Home:
                    int lineStart = command ? 0 : ParagraphStart(layout, from);
                    selection.SetRange(lineStart, shift ? to : lineStart);
                    e.Handled = true;
                    break;
                case Key.End:
                    int lineEnd = command ? layout.Length : ParagraphEnd(layout, to);
                    selection.SetRange(shift ? from : lineEnd, lineEnd);
                    e.Handled = true;
                    break;
                case Key.A:
                    if (command)
                    {
                        SelectAll();
                        e.Handled = true;
                    }
                    break;
                case Key.C:
                case Key.X:
                    if (command)
                    {
                        if (from < to)
                        {
                            Clipboard.SetText(layout.TextOf(from, to));
                            if (e.Key == Key.X && editable)
                            {
                                RichTextEditor.Delete(this, from, to);
                                selection.SetRange(from, from);
                            }
                        }
                        e.Handled = true;
                    }
                    break;
                case Key.V:
                    if (command)
                    {
                        if (editable)
                        {
                            selection.Text = Clipboard.GetText();
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Typed text replaces the selection and goes into the run at the caret.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (IsReadOnly || string.IsNullOrEmpty(e.Text))
            {
                return;
            }
            selection.Text = e.Text;
            e.Handled = true;
        }

        /// <summary>
        /// Driver hook for `select NAME TEXT`: selects the first occurrence; false when absent.
        /// </summary>
        internal bool SelectText(string text)
        {
            int length;
            int index = new RichTextLayout(this).Find(text, out length);
            if (index < 0)
            {
                return false;
            }
            selection.SetRange(index, index + length);
            return true;
        }

        /// <summary>
        /// The document's plain text (paragraphs end with "\r\n" between them), for the driver.
        /// </summary>
        internal string PlainText
        {
            get
            {
                RichTextLayout layout = new RichTextLayout(this);
                return layout.TextOf(0, layout.Length);
            }
        }

        internal void RaiseSelectionChanged()
        {
            RoutedEventHandler handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        /// <summary>
        /// The box's own font values that the document inherits (null for the others).
        /// </summary>
        internal object GetControlFormattingValue(DependencyProperty property)
        {
            if (property == TextElement.FontFamilyProperty)
            {
                return GetValue(Control.FontFamilyProperty);
            }
            if (property == TextElement.FontSizeProperty)
            {
                return GetValue(Control.FontSizeProperty);
            }
            if (property == TextElement.FontWeightProperty)
            {
                return GetValue(Control.FontWeightProperty);
            }
            if (property == TextElement.FontStyleProperty)
            {
                return GetValue(Control.FontStyleProperty);
            }
            if (property == TextElement.ForegroundProperty)
            {
                return GetValue(Control.ForegroundProperty);
            }
            return null;
        }

        internal object GetDefaultFormattingValue(DependencyProperty property)
        {
            return GetControlFormattingValue(property) ?? new Run().GetValue(property);
        }

        private static int ParagraphStart(RichTextLayout layout, int offset)
        {
            Paragraph paragraph = layout.ParagraphAt(offset);
            return paragraph != null ? layout.Start[paragraph] : 0;
        }

        private static int ParagraphEnd(RichTextLayout layout, int offset)
        {
            Paragraph paragraph = layout.ParagraphAt(offset);
            return paragraph != null ? layout.End[paragraph] : 0;
        }

        /// <summary>
        /// Keeps the list of the document's InlineUIContainer children (listed as visual children of
        /// this box) and updates the liveness and inherited values of those that came or went.
        /// </summary>
        internal void OnDocumentChanged()
        {
            List<UIElement> now = new List<UIElement>();
            CollectHosted(blocks, now);
            List<UIElement> previous = hostedChildren;
            hostedChildren = now;
            foreach (UIElement old in previous)
            {
                if (!now.Contains(old))
                {
                    old.OnInheritanceParentChanged(this);
                    old.UpdateLive();
                }
            }
            foreach (UIElement child in now)
            {
                if (!previous.Contains(child))
                {
                    child.OnInheritanceParentChanged(null);
                    child.UpdateLive();
                }
            }
        }

        private static void CollectHosted(IEnumerable<TextElement> elements, List<UIElement> result)
        {
            foreach (TextElement element in elements)
            {
                InlineUIContainer container = element as InlineUIContainer;
                if (container != null && container.Child != null && !result.Contains(container.Child))
                {
                    result.Add(container.Child);
                }
                Paragraph paragraph = element as Paragraph;
                if (paragraph != null)
                {
                    CollectHosted(paragraph.Inlines, result);
                }
                Span span = element as Span;
                if (span != null)
                {
                    CollectHosted(span.Inlines, result);
                }
            }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            foreach (UIElement child in base.GetVisualChildren())
            {
                yield return child;
            }
            foreach (UIElement child in hostedChildren)
            {
                yield return child;
            }
        }
    }
}
