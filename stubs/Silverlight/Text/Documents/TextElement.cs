// Stand-in for Silverlight's System.Windows.Documents.TextElement, Block and Inline: formatting values and document links; nothing is drawn.
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows.Documents
{
    /// <summary>
    /// A formatting value not set on an element comes from its Paragraph/Span ancestors, then the
    /// RichTextBox, then the Silverlight defaults (Portable User Interface, 11, Normal, black).
    /// </summary>
    public abstract class TextElement : DependencyObject
    {
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextElement),
            new PropertyMetadata(new FontFamily("Portable User Interface")));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextElement),
            new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextElement),
            new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(TextElement),
            new PropertyMetadata(FontStyles.Normal));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextElement),
            new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// The formatting values copied when a run, span or paragraph is split.
        /// </summary>
        internal static readonly DependencyProperty[] FormattingProperties = new DependencyProperty[]
        {
            FontFamilyProperty, FontSizeProperty, FontWeightProperty, FontStyleProperty, ForegroundProperty,
            Inline.TextDecorationsProperty, Block.TextAlignmentProperty
        };

        static TextElement()
        {
            // An InlineUIContainer's child is live while the RichTextBox holding the container is.
            UIElement.IsLiveUnder = parent =>
            {
                TextElement element = parent as TextElement;
                RichTextBox box = element != null ? element.Host : null;
                return box != null && box.IsLive;
            };
        }

        internal TextElement()
        {
        }

        /// <summary>
        /// The Paragraph or Span holding this element, the RichTextBox holding a block, or null.
        /// </summary>
        internal DependencyObject ParentNode { get; set; }

        public FontFamily FontFamily { get { return (FontFamily)GetFormattingValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public double FontSize { get { return (double)GetFormattingValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetFormattingValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public FontStyle FontStyle { get { return (FontStyle)GetFormattingValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }
        public Brush Foreground { get { return (Brush)GetFormattingValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }

        public TextPointer ElementStart { get { return new TextPointer(ParentNode, IndexInParent); } }

        internal int IndexInParent
        {
            get
            {
                Paragraph paragraph = ParentNode as Paragraph;
                if (paragraph != null)
                {
                    return paragraph.Inlines.IndexOf(this as Inline);
                }
                Span span = ParentNode as Span;
                if (span != null)
                {
                    return span.Inlines.IndexOf(this as Inline);
                }
                RichTextBox box = ParentNode as RichTextBox;
                if (box != null)
                {
                    return box.Blocks.IndexOf(this as Block);
                }
                return 0;
            }
        }

        internal RichTextBox Host
        {
            get { return HostOf(this); }
        }

        /// <summary>
        /// The RichTextBox whose document holds NODE (a text element, or the box itself), or null.
        /// </summary>
        internal static RichTextBox HostOf(DependencyObject node)
        {
            while (node is TextElement)
            {
                node = ((TextElement)node).ParentNode;
            }
            return node as RichTextBox;
        }

        /// <summary>
        /// The value in effect: local here, else on the nearest ancestor, else the box's, else the default.
        /// </summary>
        internal object GetFormattingValue(DependencyProperty property)
        {
            DependencyObject node = this;
            while (node is TextElement)
            {
                if (node.ReadLocalValue(property) != DependencyProperty.UnsetValue)
                {
                    return node.GetValue(property);
                }
                node = ((TextElement)node).ParentNode;
            }
            RichTextBox box = node as RichTextBox;
            if (box != null)
            {
                object value = box.GetControlFormattingValue(property);
                if (value != null)
                {
                    return value;
                }
            }
            return GetValue(property);
        }

        /// <summary>
        /// Copies the locally set formatting values to TARGET (used when splitting).
        /// </summary>
        internal void CopyFormattingTo(TextElement target)
        {
            foreach (DependencyProperty property in FormattingProperties)
            {
                if (ReadLocalValue(property) != DependencyProperty.UnsetValue)
                {
                    target.SetValue(property, GetValue(property));
                }
            }
        }

        /// <summary>
        /// DataContext and FlowDirection reach an InlineUIContainer's child through the document.
        /// </summary>
        internal override DependencyObject InheritanceParent
        {
            get { return ParentNode; }
        }

        internal static void NotifyDocumentChanged(DependencyObject node)
        {
            RichTextBox box = HostOf(node);
            if (box != null)
            {
                box.OnDocumentChanged();
            }
        }
    }

    public abstract class Block : TextElement
    {
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(Block),
            new PropertyMetadata(TextAlignment.Left));

        internal Block()
        {
        }

        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
    }

    public abstract class Inline : TextElement
    {
        public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection),
            typeof(Inline), new PropertyMetadata(null));

        internal Inline()
        {
        }

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetFormattingValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
    }
}
