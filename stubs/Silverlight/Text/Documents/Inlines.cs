// Stand-in for Silverlight's System.Windows.Documents Paragraph, Run, Span, Bold, Italic, Underline, Hyperlink, InlineUIContainer and LineBreak: document content; nothing is drawn.
using System.Windows.Markup;

namespace System.Windows.Documents
{
    [ContentProperty("Inlines")]
    public sealed class Paragraph : Block
    {
        private readonly InlineCollection inlines;

        public Paragraph()
        {
            inlines = new InlineCollection(this);
        }

        public InlineCollection Inlines { get { return inlines; } }

        internal override int ContentLength { get { return inlines.Count; } }
    }

    [ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Run),
            new PropertyMetadata("", OnTextChanged));

        public Run()
        {
        }

        public string Text { get { return (string)GetValue(TextProperty) ?? ""; } set { SetValue(TextProperty, value); } }

        internal override int ContentLength { get { return Text.Length; } }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Run)d).NotifyDocumentChanged();
        }
    }

    [ContentProperty("Inlines")]
    public class Span : Inline
    {
        private readonly InlineCollection inlines;

        public Span()
        {
            inlines = new InlineCollection(this);
        }

        public InlineCollection Inlines { get { return inlines; } }

        internal override int ContentLength { get { return inlines.Count; } }
    }

    public sealed class Bold : Span
    {
        public Bold()
        {
            FontWeight = FontWeights.Bold;
        }
    }

    public sealed class Italic : Span
    {
        public Italic()
        {
            FontStyle = FontStyles.Italic;
        }
    }

    public sealed class Underline : Span
    {
        public Underline()
        {
            TextDecorations = System.Windows.TextDecorations.Underline;
        }
    }

    public sealed class Hyperlink : Span
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(Hyperlink),
            new PropertyMetadata(null));
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register("TargetName", typeof(string), typeof(Hyperlink),
            new PropertyMetadata(""));

        public Hyperlink()
        {
        }

        public Uri NavigateUri { get { return (Uri)GetValue(NavigateUriProperty); } set { SetValue(NavigateUriProperty, value); } }
        public string TargetName { get { return (string)GetValue(TargetNameProperty); } set { SetValue(TargetNameProperty, value); } }
    }

    /// <summary>
    /// Its Child's parent is the container; the RichTextBox holding the container lists the child
    /// among its visual children (liveness, inherited values, the screen printout).
    /// </summary>
    [ContentProperty("Child")]
    public sealed class InlineUIContainer : Inline
    {
        private UIElement child;

        public InlineUIContainer()
        {
        }

        public UIElement Child
        {
            get { return child; }
            set
            {
                if (value == child)
                {
                    return;
                }
                if (value != null)
                {
                    UIElement.AttachChild(this, value);
                }
                UIElement old = child;
                child = value;
                if (old != null)
                {
                    UIElement.DetachChild(this, old);
                }
                NotifyDocumentChanged();
            }
        }
    }

    public sealed class LineBreak : Inline
    {
        public LineBreak()
        {
        }
    }
}
