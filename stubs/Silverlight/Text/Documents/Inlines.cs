// Stand-in for Silverlight's System.Windows.Documents Paragraph, Run, Span, Hyperlink and InlineUIContainer: document content; nothing is drawn.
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
    }

    [ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Run),
            new PropertyMetadata("", OnTextChanged));

        public string Text { get { return (string)GetValue(TextProperty) ?? ""; } set { SetValue(TextProperty, value); } }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotifyDocumentChanged(d);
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
    }

    /// <summary>
    /// Only NavigateUri and TargetName are modeled here. Silverlight's Hyperlink also raises Click
    /// and offers Command, CommandParameter and mouse-over styling, none of which this stub
    /// provides.
    /// </summary>
    public sealed class Hyperlink : Span
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(Hyperlink),
            new PropertyMetadata(null));
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register("TargetName", typeof(string), typeof(Hyperlink),
            new PropertyMetadata(""));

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
                NotifyDocumentChanged(this);
            }
        }
    }
}
