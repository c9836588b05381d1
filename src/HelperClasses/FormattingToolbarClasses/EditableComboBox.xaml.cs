/*
 * A templated control that looks up a ComboBox and a TextBox by name in its applied template and
 * exposes them as properties, alongside two settable flags and a PropertyChanged event. The parts
 * are fetched only in OnApplyTemplate, so both properties stay null until the template is applied.
 * A part that is missing or of another type also leaves null, because the lookup uses an as cast.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    [TemplatePart(Name = "ValueSelectorComboBox", Type = typeof(ComboBox))]
    [TemplatePart(Name = "ValueEditTextBox", Type = typeof(TextBox))]
    public partial class EditableComboBox : Control, INotifyPropertyChanged
    {

        private ComboBox valueSelectorComboBox;
        private TextBox valueEditTextBox;
        /// <summary>
        /// Starts true; its property only stores and returns the value.
        /// </summary>
        private bool notifyPropertyChangedOnUpdate = true;
        private bool stealFocusFromEditBox;

        public ComboBox ValueSelectorComboBox
        {
            get { return valueSelectorComboBox; }
            set { valueSelectorComboBox = value; }
        }

        public TextBox ValueEditTextBox
        {
            get { return valueEditTextBox; }
            set { valueEditTextBox = value; }
        }

        public EditableComboBox()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild returns null for a missing name, and the as cast gives null for a
            // wrong type, so callers should check before use.
            this.ValueSelectorComboBox = GetTemplateChild("ValueSelectorComboBox") as System.Windows.Controls.ComboBox;
            this.ValueEditTextBox = GetTemplateChild("ValueEditTextBox") as System.Windows.Controls.TextBox;
        }

        public bool StealFocusFromEditBox
        {
            get { return this.stealFocusFromEditBox; }
            set { this.stealFocusFromEditBox = value; }
        }

        public bool NotifyPropertyChangedOnUpdate
        {
            get
            {
                return this.notifyPropertyChangedOnUpdate;
            }
            set
            {
                this.notifyPropertyChangedOnUpdate = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so code outside the control can raise notices; nothing is sent while there are
        /// no subscribers.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)//check that there is at least one subscriber
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
