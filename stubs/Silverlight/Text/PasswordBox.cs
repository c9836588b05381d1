// Stand-in for Silverlight's System.Windows.Controls.PasswordBox: the password, its mask character and typing; nothing is drawn.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Silverlight's PasswordBox also has MaxLength and SelectAll; this stub has neither.
    /// </summary>
    public sealed class PasswordBox : Control, IPlainTextHost
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox),
            new PropertyMetadata("", OnPasswordPropertyChanged));
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar", typeof(char), typeof(PasswordBox),
            new PropertyMetadata('\u25CF'));
        public static readonly DependencyProperty SelectionForegroundProperty = DependencyProperty.Register("SelectionForeground", typeof(Brush), typeof(PasswordBox),
            new PropertyMetadata(null));

        private int selectionStart;
        private int selectionLength;

        public event RoutedEventHandler PasswordChanged;

        public string Password { get { return (string)GetValue(PasswordProperty); } set { SetValue(PasswordProperty, value); } }
        public char PasswordChar { get { return (char)GetValue(PasswordCharProperty); } set { SetValue(PasswordCharProperty, value); } }
        public Brush SelectionForeground { get { return (Brush)GetValue(SelectionForegroundProperty); } set { SetValue(SelectionForegroundProperty, value); } }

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

        private string CurrentPassword
        {
            get { return (string)GetValue(PasswordProperty) ?? ""; }
        }

        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = (PasswordBox)d;
            if (e.NewValue == null)
            {
                box.SetValue(PasswordProperty, "");
                return;
            }
            int length = box.CurrentPassword.Length;
            box.selectionStart = Math.Min(box.selectionStart, length);
            box.selectionLength = Math.Min(box.selectionLength, length - box.selectionStart);
            RoutedEventHandler handler = box.PasswordChanged;
            if (handler != null)
            {
                handler(box, new RoutedEventArgs { OriginalSource = box });
            }
        }

        #region IPlainTextHost

        string IPlainTextHost.EditText { get { return CurrentPassword; } }
        int IPlainTextHost.EditSelectionStart { get { return selectionStart; } }
        int IPlainTextHost.EditSelectionLength { get { return selectionLength; } }
        bool IPlainTextHost.EditReadOnly { get { return false; } }
        bool IPlainTextHost.EditAcceptsReturn { get { return false; } }
        bool IPlainTextHost.EditCanCopy { get { return false; } }

        void IPlainTextHost.ApplyEdit(string text, int start, int length)
        {
            selectionStart = start;
            selectionLength = length;
            if (text != CurrentPassword)
            {
                SetValue(PasswordProperty, text);
            }
        }

        #endregion
    }
}
