// Stand-in for Silverlight's System.Windows.Controls.TextBox: text, selection, typing and key editing; nothing is drawn.
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class TextBox : Control, IPlainTextHost
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox),
            new PropertyMetadata("", OnTextPropertyChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextBox),
            new PropertyMetadata(false));
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextBox),
            new PropertyMetadata(false));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBox),
            new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBox),
            new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = DependencyProperty.Register("HorizontalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(TextBox), new PropertyMetadata(ScrollBarVisibility.Hidden));
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.Register("VerticalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(TextBox), new PropertyMetadata(ScrollBarVisibility.Hidden));

        private int selectionStart;
        private int selectionLength;

        public event TextChangedEventHandler TextChanged;

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); } set { SetValue(HorizontalScrollBarVisibilityProperty, value); } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }

        /// <summary>
        /// Setting it replaces the selection; the caret ends after the new text.
        /// </summary>
        public string SelectedText
        {
            get { return CurrentText.Substring(selectionStart, selectionLength); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                string text = CurrentText;
                ApplyEdit(text.Substring(0, selectionStart) + value + text.Substring(selectionStart + selectionLength), selectionStart + value.Length, 0);
            }
        }

        /// <summary>
        /// SelectionStart can only be read in this stub, and there is no public SelectionLength; in
        /// Silverlight's TextBox both can be read and set.
        /// </summary>
        public int SelectionStart
        {
            get { return selectionStart; }
        }

        public void Select(int start, int length)
        {
            if (start < 0 || length < 0)
            {
                throw new ArgumentOutOfRangeException(start < 0 ? "start" : "length");
            }
            int textLength = CurrentText.Length;
            start = Math.Min(start, textLength);
            ApplyEdit(CurrentText, start, Math.Min(length, textLength - start));
        }

        public void SelectAll()
        {
            Select(0, CurrentText.Length);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
            {
                PlainTextEditor.HandleKey(this, e);
            }
        }

        /// <summary>
        /// Typed text goes in at any length: this stub has no MaxLength, which Silverlight's
        /// TextBox has and which limits what typing and pasting can add.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            PlainTextEditor.Insert(this, e.Text);
            e.Handled = true;
        }

        /// <summary>
        /// Driver hook for `select NAME TEXT`: selects the first occurrence; false when absent.
        /// </summary>
        internal bool SelectText(string text)
        {
            int index = CurrentText.IndexOf(text ?? "", StringComparison.Ordinal);
            if (index < 0)
            {
                return false;
            }
            Select(index, text.Length);
            return true;
        }

        private string CurrentText
        {
            get { return (string)GetValue(TextProperty) ?? ""; }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox box = (TextBox)d;
            if (e.NewValue == null)
            {
                box.SetValue(TextProperty, "");
                return;
            }
            box.ClampSelection();
            TextChangedEventHandler handler = box.TextChanged;
            if (handler != null)
            {
                handler(box, new TextChangedEventArgs { OriginalSource = box });
            }
        }

        private void ClampSelection()
        {
            int textLength = CurrentText.Length;
            selectionStart = Math.Min(selectionStart, textLength);
            selectionLength = Math.Min(selectionLength, textLength - selectionStart);
        }

        #region IPlainTextHost

        string IPlainTextHost.EditText { get { return CurrentText; } }
        int IPlainTextHost.EditSelectionStart { get { return selectionStart; } }
        int IPlainTextHost.EditSelectionLength { get { return selectionLength; } }
        bool IPlainTextHost.EditReadOnly { get { return IsReadOnly; } }
        bool IPlainTextHost.EditAcceptsReturn { get { return AcceptsReturn; } }
        bool IPlainTextHost.EditCanCopy { get { return true; } }

        void IPlainTextHost.ApplyEdit(string text, int start, int length)
        {
            ApplyEdit(text, start, length);
        }

        #endregion

        /// <summary>
        /// Sets the text (TextChanged when it differs) and the selection.
        /// </summary>
        private void ApplyEdit(string text, int start, int length)
        {
            selectionStart = start;
            selectionLength = length;
            if (text != CurrentText)
            {
                SetValue(TextProperty, text);
            }
            ClampSelection();
        }
    }
}
