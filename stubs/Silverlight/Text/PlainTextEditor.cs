// Stand-in helper (internal, no Silverlight counterpart): the editing shared by TextBox and PasswordBox; nothing is drawn.
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// What a single-string editor exposes to the shared editing code.
    /// </summary>
    internal interface IPlainTextHost
    {
        string EditText { get; }
        int EditSelectionStart { get; }
        int EditSelectionLength { get; }
        bool EditReadOnly { get; }
        bool EditAcceptsReturn { get; }
        bool EditCanCopy { get; }
        void ApplyEdit(string text, int selectionStart, int selectionLength);
    }

    /// <summary>
    /// Default keyboard and text input work of a plain text box: the caret, the selection, typing,
    /// Back/Delete/Enter and the clipboard shortcuts.
    /// </summary>
    internal static class PlainTextEditor
    {
        /// <summary>
        /// Replaces the selection with typed or pasted text (first line only when returns are not
        /// accepted); the caret ends after the inserted text.
        /// </summary>
        internal static void Insert(IPlainTextHost host, string text)
        {
            if (host.EditReadOnly || text == null)
            {
                return;
            }
            if (!host.EditAcceptsReturn)
            {
                int cut = text.IndexOfAny(new char[] { '\r', '\n' });
                if (cut >= 0)
                {
                    text = text.Substring(0, cut);
                }
            }
            string old = host.EditText;
            int start = host.EditSelectionStart;
            int length = host.EditSelectionLength;
            host.ApplyEdit(old.Substring(0, start) + text + old.Substring(start + length), start + text.Length, 0);
        }

        private static void Delete(IPlainTextHost host, int start, int length)
        {
            string old = host.EditText;
            host.ApplyEdit(old.Substring(0, start) + old.Substring(start + length), start, 0);
        }

        /// <summary>
        /// The default KeyDown work; keys that do something are marked handled.
        /// </summary>
        internal static void HandleKey(IPlainTextHost host, KeyEventArgs e)
        {
            ModifierKeys modifiers = Keyboard.Modifiers;
            bool command = (modifiers & (ModifierKeys.Control | ModifierKeys.Apple)) != 0;
            bool shift = (modifiers & ModifierKeys.Shift) != 0;
            string text = host.EditText;
            int start = host.EditSelectionStart;
            int length = host.EditSelectionLength;
            // Up, Down, PageUp and PageDown fall through unhandled here, unlike Silverlight's
            // TextBox, which moves the caret between lines with them when the text has several.
            switch (e.Key)
            {
                case Key.Back:
                    if (!host.EditReadOnly)
                    {
                        if (length > 0)
                        {
                            Delete(host, start, length);
                        }
                        else if (start > 0)
                        {
                            Delete(host, start - 1, 1);
                        }
                    }
                    e.Handled = true;
                    break;
                case Key.Delete:
                    if (!host.EditReadOnly)
                    {
                        if (length > 0)
                        {
                            Delete(host, start, length);
                        }
                        else if (start < text.Length)
                        {
                            Delete(host, start, 1);
                        }
                    }
                    e.Handled = true;
                    break;
                case Key.Enter:
                    if (host.EditAcceptsReturn && !host.EditReadOnly)
                    {
                        Insert(host, "\r");
                        e.Handled = true;
                    }
                    break;
                case Key.Left:
                    // Shift+Left and Shift+Right only ever grow the selection, at its start or its
                    // end, because no anchor is kept; in Silverlight's TextBox the selection keeps
                    // an anchor, so Shift+Left after Shift+Right shrinks it again.
                    if (shift)
                    {
                        if (start > 0)
                        {
                            Select(host, start - 1, length + 1);
                        }
                    }
                    else
                    {
                        Select(host, length > 0 ? start : start - 1, 0);
                    }
                    e.Handled = true;
                    break;
                case Key.Right:
                    if (shift)
                    {
                        Select(host, start, length + 1);
                    }
                    else
                    {
                        Select(host, length > 0 ? start + length : start + 1, 0);
                    }
                    e.Handled = true;
                    break;
                case Key.Home:
                    Select(host, 0, shift ? start + length : 0);
                    e.Handled = true;
                    break;
                case Key.End:
                    Select(host, shift ? start : text.Length, shift ? text.Length - start : 0);
                    e.Handled = true;
                    break;
                case Key.A:
                    if (command)
                    {
                        Select(host, 0, text.Length);
                        e.Handled = true;
                    }
                    break;
                case Key.C:
                    if (command)
                    {
                        if (host.EditCanCopy && length > 0)
                        {
                            Clipboard.SetText(text.Substring(start, length));
                        }
                        e.Handled = true;
                    }
                    break;
                case Key.X:
                    if (command)
                    {
                        if (host.EditCanCopy && length > 0 && !host.EditReadOnly)
                        {
                            Clipboard.SetText(text.Substring(start, length));
                            Delete(host, start, length);
                        }
                        e.Handled = true;
                    }
                    break;
                case Key.V:
                    if (command)
                    {
                        if (!host.EditReadOnly)
                        {
                            Insert(host, Clipboard.GetText());
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        private static void Select(IPlainTextHost host, int start, int length)
        {
            int textLength = host.EditText.Length;
            start = Math.Max(0, Math.Min(start, textLength));
            length = Math.Max(0, Math.Min(length, textLength - start));
            host.ApplyEdit(host.EditText, start, length);
        }
    }
}
