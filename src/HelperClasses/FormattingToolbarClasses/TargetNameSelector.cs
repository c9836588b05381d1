/*
 * Editable combo box for a hyperlink target frame name: the user either types a name and presses
 * Enter, or picks one of the standard targets from the drop-down list. The committed value lives
 * in targetNameValue, and the text box is repeatedly reset to it, so typing not committed with
 * Enter is discarded on Escape or loss of focus. User commits go through TargetNameValueInternal,
 * which raises TargetNameValueChanged and a property-change notification, while the public
 * TargetNameValue setter updates silently. Template parts may be absent, so each use of them is
 * null-checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public class TargetNameSelector : EditableComboBox
    {
        #region Event "TargetNameValueChanged"
        /// <summary>
        /// Carries the committed value before and after a user change.
        /// </summary>
        public class TargetNameValueChangedEventArgs : EventArgs
        {
            public string OldValue;
            public string NewValue;
        }
        public delegate void TargetNameValueChangedEventHandler(object sender, TargetNameValueChangedEventArgs e);
        public event TargetNameValueChangedEventHandler TargetNameValueChanged;
        #endregion
        #region Property "TargetNameValue"
        private static readonly string defaultTargetName = "";

        public string TargetNameValue
        {
            get
            {
                return targetNameValue;
            }
            set
            {
                // Records the previous value so TargetNamePropertyChanged can compare. This setter
                // raises no event itself, so code that assigns it directly is not reported to
                // TargetNameValueChanged listeners.
                targetNameValueOld = targetNameValue;
                targetNameValue = value;
                UpdateTargetName(value);
            }
        }
        private string TargetNameValueInternal
        {
            set
            {
                // Sets the value and then notifies; this is the path user actions take. For
                // example, committing "_top" over "_self" raises the event with OldValue "_self"
                // and NewValue "_top".
                TargetNameValue = value;
                TargetNamePropertyChanged();
            }
        }

        private void TargetNamePropertyChanged()
        {
            // Notifies only when the value actually changed, unless NotifyPropertyChangedOnUpdate
            // asks for notification on every commit, including re-committing the same value.
            if (targetNameValueOld != targetNameValue || NotifyPropertyChangedOnUpdate)
            {
                UpdateTargetName(targetNameValue);
                if (TargetNameValueChanged != null)
                {
                    TargetNameValueChanged(this, new TargetNameValueChangedEventArgs
                        {
                            OldValue = targetNameValueOld, NewValue = targetNameValue
                        });
                }
                NotifyPropertyChanged("TargetNameValue");
            }
        }
        #endregion

        private string targetNameValueOld = defaultTargetName;
        private string targetNameValue = defaultTargetName;

        public TargetNameSelector()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Initialize targetName text box.
            if (ValueEditTextBox != null)
            {
                // Handle text box keys.
                ValueEditTextBox.KeyDown += new KeyEventHandler(ValueEditTextBox_KeyDown);
                ValueEditTextBox.KeyUp += new KeyEventHandler(ValueEditTextBox_KeyUp);
                ValueEditTextBox.GotFocus += new RoutedEventHandler(ValueEditTextBox_GotFocus);
                ValueEditTextBox.LostFocus += new RoutedEventHandler(ValueEditTextBox_LostFocus);
            }
            if (ValueSelectorComboBox != null)
            {
                ValueSelectorComboBox.SelectionChanged += new SelectionChangedEventHandler(ValueSelectorComboBox_SelectionChanged);
                ValueSelectorComboBox.DropDownOpened += new EventHandler(ValueSelectorComboBox_DropDownOpened);
                ValueSelectorComboBox.DropDownClosed += new EventHandler(ValueSelectorComboBox_DropDownClosed);
                // Each entry's Tag doubles as its text; the selection handlers read the Tag, not
                // the displayed text.
                InitializeValueSelectComboBoxValues(new string[] { "_blank", "_parent", "_self", "_top" });
            }
            // Pushes the current value into the freshly templated text box, since a value set
            // before templating had no text box to update.
            UpdateTargetName(TargetNameValue);
        }

        public void InitializeValueSelectComboBoxValues(string[] values)
        {
            if (ValueSelectorComboBox != null)
            {
                // Clearing first makes this replace the list rather than extend it. Before the
                // template is applied the combo box is null and the call does nothing.
                ValueSelectorComboBox.Items.Clear();
                foreach (string value in values)
                {
                    ComboBoxItem item = new ComboBoxItem 
                    {
                        Content = new TextBlock
                        {
                            Text = value,
                            Tag = value
                        }
                    };
                    ValueSelectorComboBox.Items.Add(item);
                }
            }
        }

        void ValueEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Swallowing Enter and Escape on key down keeps them from bubbling to ancestor key
            // handlers; the actual commit or revert happens on key up.
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        void ValueEditTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                e.Handled = true;
                TextBox textBox = sender as TextBox;
                if (e.Key == Key.Enter)
                {
                    TargetNameValueInternal = textBox.Text;
                }
                else
                {
                    // Escape recommits the existing value, which puts the committed text back in
                    // the box. For example, with "_self" committed and "frame1" typed, the box
                    // returns to "_self", and no change is reported unless
                    // NotifyPropertyChangedOnUpdate is set.
                    TargetNameValueInternal = TargetNameValue;
                }
                if (ValueSelectorComboBox != null && StealFocusFromEditBox)
                {
                    // Steal focus from TextBox back to parent, to leave the editing "mode". 
                    ValueSelectorComboBox.Focus();
                }
            }
        }

        void ValueEditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Loads the committed value and selects it all, so typing replaces it.
            textBox.Text = TargetNameValue;
            textBox.SelectAll();
        }

        void ValueEditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reverts the text box to the committed value, dropping any typing not confirmed with
            // Enter.
            UpdateTargetName(TargetNameValue);
        }

        void ValueSelectorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            ComboBoxItem comboBoxItem = comboBox.SelectedItem as ComboBoxItem;
            if (comboBoxItem != null)
            {
                if (comboBoxItem.Content is TextBlock && (comboBoxItem.Content as TextBlock).Tag is string)
                {
                    string newValue = (string)(comboBoxItem.Content as TextBlock).Tag;
                    // Skipping equal values means the programmatic reselection in DropDownOpened
                    // does not recommit the current value.
                    if (newValue != TargetNameValue)
                    {
                        TargetNameValueInternal = newValue;
                    }
                }
            }
        }

        void ValueSelectorComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Clearing first lets the loop highlight the entry matching the current value, or
            // nothing for a custom name such as "frame1". SelectionChanged ignores the null
            // selection.
            comboBox.SelectedItem = null;
            foreach (ComboBoxItem item in comboBox.Items)
            {
                TextBlock contentTextBlock = item.Content as TextBlock;
                if (contentTextBlock != null &&
                    contentTextBlock.Tag is string && TargetNameValue == (string)contentTextBlock.Tag)
                {
                    ValueSelectorComboBox.SelectedItem = item;
                    break;
                }
            }
        }

        void ValueSelectorComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Clearing the selection on close lets a later pick of the same entry still raise
            // SelectionChanged.
            comboBox.SelectedItem = null;
        }

        void UpdateTargetName(string newTargetName)
        {
            if (ValueEditTextBox != null)
            {
                ValueEditTextBox.Text = newTargetName;
            }
        }
    }
}
