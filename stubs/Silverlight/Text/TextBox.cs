// Stand-in for Silverlight's System.Windows.Controls.TextBox: text, selection, typing and key editing; nothing is drawn.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class TextBox : Control, IPlainTextHost
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox),
            new PropertyMetadata("", OnTextPropertyChanged));
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(TextBox),
            new PropertyMetadata(0));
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
        public static readonly DependencyProperty CaretBrushProperty = DependencyProperty.Register("CaretBrush", typeof(Brush), typeof(TextBox),
            new PropertyMetadata(null));
        public static readonly DependencyProperty SelectionForegroundProperty = DependencyProperty.Register("SelectionForeground", typeof(Brush), typeof(TextBox),
            new PropertyMetadata(null));
        public static readonly DependencyProperty SelectionBackgroundProperty = DependencyProperty.Register("SelectionBackground", typeof(Brush), typeof(TextBox),
            new PropertyMetadata(null));

        private int selectionStart;
        private int selectionLength;
        private bool editing;

        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler SelectionChanged;

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); } set { SetValue(HorizontalScrollBarVisibilityProperty, value); } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }
        public Brush CaretBrush { get { return (Brush)GetValue(CaretBrushProperty); } set { SetValue(CaretBrushProperty, value); } }
        public Brush SelectionForeground { get { return (Brush)GetValue(SelectionForegroundProperty); } set { SetValue(SelectionForegroundProperty, value); } }
        public Brush SelectionBackground { get { return (Brush)GetValue(SelectionBackgroundProperty); } set { SetValue(SelectionBackgroundProperty, value); } }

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

        public int SelectionStart
        {
            get { return selectionStart; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                Select(value, selectionLength);
            }
        }

        public int SelectionLength
        {
            get { return selectionLength; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                Select(selectionStart, value);
            }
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

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            PlainTextEditor.Insert(this, e.Text);
            e.Handled = true;
        }

        /// <summary>
        /// Driver hook: types TEXT through the key and text input events (one character at a time).
        /// </summary>
        internal void TypeText(string text)
        {
            TextInputDriver.TypeText(this, text);
        }

        /// <summary>
        /// Driver hook: presses KEY with MODIFIERS (KeyDown then KeyUp on this box).
        /// </summary>
        internal void PressKey(Key key, ModifierKeys modifiers)
        {
            TextInputDriver.PressKey(this, key, modifiers);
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
            int oldStart = box.selectionStart;
            int oldLength = box.selectionLength;
            box.ClampSelection();
            TextChangedEventHandler handler = box.TextChanged;
            if (handler != null)
            {
                handler(box, new TextChangedEventArgs { OriginalSource = box });
            }
            if (!box.editing && (oldStart != box.selectionStart || oldLength != box.selectionLength))
            {
                box.RaiseSelectionChanged();
            }
        }

        private void ClampSelection()
        {
            int textLength = CurrentText.Length;
            selectionStart = Math.Min(selectionStart, textLength);
            selectionLength = Math.Min(selectionLength, textLength - selectionStart);
        }

        private void RaiseSelectionChanged()
        {
            RoutedEventHandler handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        #region IPlainTextHost

        string IPlainTextHost.EditText { get { return CurrentText; } }
        int IPlainTextHost.EditSelectionStart { get { return selectionStart; } }
        int IPlainTextHost.EditSelectionLength { get { return selectionLength; } }
        bool IPlainTextHost.EditReadOnly { get { return IsReadOnly; } }
        bool IPlainTextHost.EditAcceptsReturn { get { return AcceptsReturn; } }
        int IPlainTextHost.EditMaxLength { get { return MaxLength; } }
        bool IPlainTextHost.EditCanCopy { get { return true; } }

        void IPlainTextHost.ApplyEdit(string text, int start, int length)
        {
            ApplyEdit(text, start, length);
        }

        #endregion

        /// <summary>
        /// Sets the text (TextChanged when it differs) and the selection (SelectionChanged when it moves).
        /// </summary>
        private void ApplyEdit(string text, int start, int length)
        {
            int oldStart = selectionStart;
            int oldLength = selectionLength;
            selectionStart = start;
            selectionLength = length;
            if (text != CurrentText)
            {
                editing = true;
                try
                {
                    SetValue(TextProperty, text);
                }
                finally
                {
                    editing = false;
                }
            }
            ClampSelection();
            if (oldStart != selectionStart || oldLength != selectionLength)
            {
                RaiseSelectionChanged();
            }
        }
    }
}
