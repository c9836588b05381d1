// Stand-in helper (internal, no Silverlight counterpart): the user's key presses and typing on a text control, as routed input events.
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// Sends input the way the plug-in does: KeyDown (the control's OnKeyDown first), then for
    /// text TextInput (OnTextInput inserts; no IME, so no composition events), then KeyUp; all routed, bubbling.
    /// </summary>
    internal static class TextInputDriver
    {
        internal static void PressKey(UIElement target, Key key, ModifierKeys modifiers)
        {
            ModifierKeys old = Keyboard.Modifiers;
            Keyboard.Modifiers = modifiers;
            try
            {
                target.RaiseEvent(UIElement.KeyDownEvent, new KeyEventArgs(key));
                target.RaiseEvent(UIElement.KeyUpEvent, new KeyEventArgs(key));
            }
            finally
            {
                Keyboard.Modifiers = old;
            }
        }

        /// <summary>
        /// One character at a time; "\r", "\n" or "\r\n" presses Enter.
        /// </summary>
        internal static void TypeText(UIElement target, string text)
        {
            if (text == null)
            {
                return;
            }
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\n' && i > 0 && text[i - 1] == '\r')
                {
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    PressKey(target, Key.Enter, ModifierKeys.None);
                    continue;
                }
                Key key = KeyFor(c);
                ModifierKeys old = Keyboard.Modifiers;
                Keyboard.Modifiers = char.IsUpper(c) ? ModifierKeys.Shift : ModifierKeys.None;
                try
                {
                    target.RaiseEvent(UIElement.KeyDownEvent, new KeyEventArgs(key));
                    target.RaiseEvent(UIElement.TextInputEvent, new TextCompositionEventArgs(c.ToString(), new TextComposition("")));
                    target.RaiseEvent(UIElement.KeyUpEvent, new KeyEventArgs(key));
                }
                finally
                {
                    Keyboard.Modifiers = old;
                }
            }
        }

        /// <summary>
        /// The key that types C: letters A-Z, digits D0-D9, Space; anything else Unknown.
        /// </summary>
        private static Key KeyFor(char c)
        {
            string name = null;
            char upper = char.ToUpperInvariant(c);
            if (upper >= 'A' && upper <= 'Z')
            {
                name = upper.ToString();
            }
            else if (c >= '0' && c <= '9')
            {
                name = "D" + c;
            }
            else if (c == ' ')
            {
                name = "Space";
            }
            Key key;
            if (name != null && Enum.TryParse(name, out key))
            {
                return key;
            }
            return Enum.TryParse("Unknown", out key) ? key : default(Key);
        }
    }
}
