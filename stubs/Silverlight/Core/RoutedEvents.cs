// Stand-in for Silverlight's routed events and keyboard input (System.Windows, System.Windows.Input): events bubble up the element tree.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace System.Windows
{
    public sealed class RoutedEvent
    {
        internal RoutedEvent(string name, Type ownerType)
        {
            Name = name;
            OwnerType = ownerType;
        }

        internal string Name { get; private set; }

        internal Type OwnerType { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    internal static class EventManager
    {
        internal static RoutedEvent Register(string name, Type ownerType)
        {
            return new RoutedEvent(name, ownerType);
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs()
        {
        }

        public object OriginalSource { get; internal set; }

        internal bool InternalHandled { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    internal static class DelegateInvoker
    {
        /// <summary>
        /// Calls a handler of any delegate type and lets its exception through unwrapped.
        /// </summary>
        internal static void Invoke(Delegate handler, object sender, object args)
        {
            InvokeArgs(handler, new[] { sender, args });
        }

        internal static void InvokeArgs(Delegate handler, object[] args)
        {
            try
            {
                handler.DynamicInvoke(args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        D0 = 20, D1 = 21, D2 = 22, D3 = 23, D4 = 24, D5 = 25, D6 = 26, D7 = 27, D8 = 28, D9 = 29,
        A = 30, B = 31, C = 32, D = 33, E = 34, F = 35, G = 36, H = 37, I = 38, J = 39, K = 40, L = 41, M = 42,
        N = 43, O = 44, P = 45, Q = 46, R = 47, S = 48, T = 49, U = 50, V = 51, W = 52, X = 53, Y = 54, Z = 55,
        F1 = 56, F2 = 57, F3 = 58, F4 = 59, F5 = 60, F6 = 61, F7 = 62, F8 = 63, F9 = 64, F10 = 65, F11 = 66, F12 = 67,
        NumPad0 = 68, NumPad1 = 69, NumPad2 = 70, NumPad3 = 71, NumPad4 = 72, NumPad5 = 73, NumPad6 = 74, NumPad7 = 75,
        NumPad8 = 76, NumPad9 = 77, Multiply = 78, Add = 79, Subtract = 80, Decimal = 81, Divide = 82, Unknown = 255
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8,
        Apple = 8
    }

    public static class Keyboard
    {
        /// <summary>
        /// This holds only what the program sets; Silverlight reads the live keyboard state for
        /// Modifiers.
        /// </summary>
        public static ModifierKeys Modifiers { get; internal set; }
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled
        {
            get { return InternalHandled; }
            set { InternalHandled = value; }
        }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public sealed class TextComposition
    {
        internal TextComposition(string text)
        {
            CompositionText = text;
        }

        public string CompositionText { get; private set; }
    }

    public sealed class TextCompositionEventArgs : RoutedEventArgs
    {
        internal TextCompositionEventArgs(string text, TextComposition composition)
        {
            Text = text;
            TextComposition = composition;
        }

        public string Text { get; private set; }

        public TextComposition TextComposition { get; private set; }

        public bool Handled
        {
            get { return InternalHandled; }
            set { InternalHandled = value; }
        }
    }

    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);

    public static class FocusManager
    {
        internal static UIElement Focused { get; set; }

        /// <summary>
        /// This returns whatever was last stored in Focused; in Silverlight the result follows the
        /// element that actually has input focus.
        /// </summary>
        public static object GetFocusedElement()
        {
            return Focused;
        }
    }
}
