/*
 * Wraps a TextAlignment and a TextWrapping value in objects that raise PropertyChanged, so
 * bindings can read or set each one either as the enum or as its text name. A shared base class
 * raises the event. In each wrapper, both the enum property and the string property read the same
 * private field, so every setter stores the value and then raises notices for both names. Implicit
 * conversions and ToString let an instance stand in directly for its enum or its string.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace SilverlightControlDemoPage.HelperClasses.BindingHelper
{
    /// <summary>
    /// Base for the wrappers below; subclasses call NotifyPropertyChanged after each change so
    /// bound targets refresh.
    /// </summary>
    public class BindingINotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string PropertyName)
        {
            if (null != PropertyChanged)//check that there is at least one subscriber
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }
    }
    public class BindingTextAlignment : BindingINotifyPropertyChanged
    {
        public static implicit operator TextAlignment(BindingTextAlignment value) { return value.TextAlignment; }
        public static implicit operator string(BindingTextAlignment value) { return value.TextAlignmentString; }
        public string TextAlignmentString
        {
            get { return this.TextAlignment.ToString(); }
            set 
            {
                try 
                {
                    // Parsing ignores case, so "center" and "CENTER" both give
                    // TextAlignment.Center; text that doesn't parse, including null or empty,
                    // falls back to Left instead of throwing.
                    this._textAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), value, ignoreCase: true);
                } 
                catch 
                {
                    this._textAlignment = TextAlignment.Left;
                }
                // Both names are raised because the two properties share _textAlignment; raising
                // only one would leave a binding on the other stale.
                this.NotifyPropertyChanged("TextAlignment");
                this.NotifyPropertyChanged("TextAlignmentString");
            }
        }
        /// <summary>
        /// Left is both the starting value and the fallback for text that doesn't parse.
        /// </summary>
        private TextAlignment _textAlignment = TextAlignment.Left;
        public TextAlignment TextAlignment
        {
            get { return this._textAlignment; }
            set 
            {
                this._textAlignment = value;
                this.NotifyPropertyChanged("TextAlignment");
                this.NotifyPropertyChanged("TextAlignmentString");
            }
        }

        /// <summary>
        /// Returns the enum's name, for example "Right", so the wrapper displays as its current
        /// value.
        /// </summary>
        public override string ToString()
        {
            return this.TextAlignmentString;
        }
    }
    public class BindingTextWrapping : BindingINotifyPropertyChanged
    {
        public static implicit operator TextWrapping(BindingTextWrapping value) { return value.TextWrapping; }
        public static implicit operator string(BindingTextWrapping value) { return value.TextWrappingString; }
        public string TextWrappingString
        {
            get { return this.TextWrapping.ToString(); }
            set 
            {
                try 
                {
                    // Same case-insensitive parse as TextAlignmentString; text that doesn't parse
                    // falls back to NoWrap.
                    this._textWrapping = (TextWrapping)Enum.Parse(typeof(TextWrapping), value, ignoreCase: true);
                } 
                catch
                {
                    this._textWrapping = TextWrapping.NoWrap;
                }
                this.NotifyPropertyChanged("TextWrapping");
                this.NotifyPropertyChanged("TextWrappingString");
            }
        }
        /// <summary>
        /// NoWrap is both the starting value and the parse fallback.
        /// </summary>
        private TextWrapping _textWrapping = TextWrapping.NoWrap;
        public TextWrapping TextWrapping
        {
            get { return this._textWrapping; }
            set 
            {
                this._textWrapping = value;
                this.NotifyPropertyChanged("TextWrapping");
                this.NotifyPropertyChanged("TextWrappingString");
            }
        }

        public override string ToString()
        {
            return this.TextWrappingString;
        }
    }
}
