/*
 * A font-size picker built on EditableComboBox, pairing a text box where a size can be typed with
 * a drop-down of preset sizes. Both inputs go through FontSizeValueInternal, which stores the
 * value and then calls FontSizePropertyChanged to reformat the text and raise FontSizeValueChanged
 * and the property notification. OnApplyTemplate wires the handlers and fills the preset list, so
 * neither input reacts before the template is applied. fontSizeValue and fontSizeValueOld are
 * shared state: each setter call copies the current value into the old one before the comparison
 * runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses {
    public class FontSizeSelector : EditableComboBox {

        static private readonly double defaultFontSize = 11.0;

        public double FontSizeValue {
            get {
                return fontSizeValue;
            }
            set {
                // Zero and negative values are ignored, so the stored size stays positive. Setting
                // this property alone refreshes the text box but raises no event.
                // The previous value is kept so FontSizePropertyChanged can compare it and report
                // it as OldValue; an ignored value leaves it equal to the current one.
                fontSizeValueOld = fontSizeValue;
                if (value > 0.0) {
                    fontSizeValue = value;
                    UpdateFontSize(value);
                }
            }
        }

        // alternative to directly using FontSizeValue - use this, so a value-changed event
        // is raised
        private double FontSizeValueInternal {
            set {
                // The order matters: the setter records the old value, and only then does
                // FontSizePropertyChanged compare it, so a change from 11 to 14 reports OldValue
                // 11 and NewValue 14.
                FontSizeValue = value;
                FontSizePropertyChanged();
            }
        }

        #region ValueChangedEvent-Notification

        // NotifyPropertyChangedOnUpdate = defines, if a notify-event is fired also
        // if value does not change
        void FontSizePropertyChanged() {
            // When the flag is set, an unchanged or ignored value still refreshes the text and
            // raises both notifications, with OldValue equal to NewValue.
            if (fontSizeValueOld != fontSizeValue || NotifyPropertyChangedOnUpdate) {
                UpdateFontSize(fontSizeValue);
                if (FontSizeValueChanged != null) {
                    FontSizeValueChanged(this, new FontSizeValueChangedEventArgs() { OldValue = fontSizeValueOld, NewValue = fontSizeValue });
                }
                NotifyPropertyChanged("FontSizeValue");
            }
        }
        #endregion

        double fontSizeValueOld = defaultFontSize;
        double fontSizeValue = defaultFontSize;

        #region constructor and initialization

        public FontSizeSelector() {
            this.InitializeComponent();
        }


        // Method is executed, when template parsing has finished
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            if (ValueEditTextBox != null) {
                ValueEditTextBox.KeyDown += new KeyEventHandler(ValueEditTextBox_KeyDown);
                ValueEditTextBox.KeyUp += new KeyEventHandler(ValueEditTextBox_KeyUp);
                ValueEditTextBox.GotFocus += new RoutedEventHandler(ValueEditTextBox_GotFocus);
                ValueEditTextBox.LostFocus += new RoutedEventHandler(ValueEditTextBox_LostFocus);
            }
            if (ValueSelectorComboBox != null) {
                ValueSelectorComboBox.SelectionChanged += new SelectionChangedEventHandler(ValueSelectorComboBox_SelectionChanged);
                ValueSelectorComboBox.DropDownOpened += new EventHandler(ValueSelectorComboBox_DropDownOpened);
                ValueSelectorComboBox.DropDownClosed += new EventHandler(ValueSelectorComboBox_DropDownClosed);
                InitializeValueSelectComboBoxValues(new double[] { 8.0, 9.0, 10.0, 11.0, 12.0, 14.0, 16.0, 18.0, 20.0, 22.0, 24.0, 26.0, 28.0, 36.0, 48.0, 72.0 });
            }
            // Shows the stored size, which may have been set before the template existed, when the
            // setter's text refresh found no text box.
            UpdateFontSize(FontSizeValue);

        }

        /// <summary>
        /// Initialize selector.
        /// </summary>
        /// <param name="values">All available font size values.</param>
        public void InitializeValueSelectComboBoxValues(double[] values) {
            if (ValueSelectorComboBox != null) {
                // Clearing first means a later call replaces the list rather than extending it; a
                // call made before the template is applied does nothing, and OnApplyTemplate then
                // installs the default presets.
                ValueSelectorComboBox.Items.Clear();
                foreach (var val in values) {
                    ComboBoxItem cbItem = new ComboBoxItem();
                    // F0 gives a whole-number label, so a fractional preset shows a rounded label
                    // while its Tag keeps the exact value that selection uses.
                    var textBlock = new TextBlock() { Text = string.Format("{0:F0}", val), Tag = val };
                    cbItem.Content = textBlock;

                    ValueSelectorComboBox.Items.Add(cbItem);
                }
            }
        }
        #endregion

        #region event-handlers

        /// <summary>
        /// Enter and Tab are marked handled on key-down as well, so neither routed key event
        /// travels further; the value itself is committed on key-up.
        /// </summary>
        private void ValueEditTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter || e.Key == Key.Tab) {
                e.Handled = true;
            }
        }

        private void ValueEditTextBox_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter || e.Key == Key.Tab) {
                e.Handled = true;
                var tb = sender as TextBox;
                bool done = false;
                double value = 0;
                // Parsing follows the current culture's decimal separator.
                done = double.TryParse(tb.Text, out value);
                if(done && e.Key == Key.Enter) {
                    FontSizeValueInternal = value;
                } else {
                    // Tab, or an Enter whose text does not parse, reassigns the stored value,
                    // which rewrites the text box and discards the typed text; since old equals
                    // new, no event fires unless the flag is set.
                    FontSizeValueInternal = FontSizeValue;
                }
                
                // When the base flag allows, focus moves to the combo box so the edit box is left
                // after a commit.
                if (ValueSelectorComboBox != null && StealFocusFromEditBox) {
                    ValueSelectorComboBox.Focus();
                }
            }
        }

        private void ValueEditTextBox_GotFocus(object sender, RoutedEventArgs e) {
            var tb = sender as TextBox;
            // The raw ToString is shown for editing, not the F0 to F2 display format, so 9.333
            // appears as 9.333 here but as 9.33 once formatted; SelectAll lets typing replace it.
            tb.Text = FontSizeValue.ToString();
            tb.SelectAll();
        }

        private void ValueEditTextBox_LostFocus(object sender, RoutedEventArgs e) {
        }

        private void ValueSelectorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var cb = sender as ComboBox;
            var item = cb.SelectedItem as ComboBoxItem;
            if (item != null) {
                // Only items whose TextBlock Tag holds a double, as built by
                // InitializeValueSelectComboBoxValues, are acted on; a null selection from the
                // drop-down handlers is ignored above.
                if ((item.Content is TextBlock) && ((item.Content as TextBlock).Tag is double)) {
                    var newValue = (double)(item.Content as TextBlock).Tag;
                    // Opening the drop-down selects the item matching the current size, which
                    // fires this handler with an equal value; this check keeps that from raising
                    // an event.
                    if (newValue != FontSizeValue) {
                        FontSizeValueInternal = newValue;
                    }
                }
            }
        }

        private void ValueSelectorComboBox_DropDownOpened(object sender, EventArgs e) {
            var cb = sender as ComboBox;
            // Clearing first leaves nothing highlighted when the current size is not a preset, for
            // example 10.5, because the match below uses exact equality.
            cb.SelectedItem = null;
            foreach (ComboBoxItem currentItem in cb.Items) {
                var currentContent = currentItem.Content as TextBlock;
                if ((currentContent != null) && (currentContent.Tag is double) && (FontSizeValue == (double)(currentContent.Tag))) {
                    ValueSelectorComboBox.SelectedItem = currentItem;
                    break;
                }
            }
        }

        private void ValueSelectorComboBox_DropDownClosed(object sender, EventArgs e) {
            var cb = sender as ComboBox;
            // With the selection cleared on close, picking the same preset again later still
            // counts as a selection change.
            cb.SelectedItem = null;
        }
        #endregion

        #region update controls
        /// <summary>
        /// Shows the fewest decimals, up to two, that the value needs: 12 has no fraction and gives
        /// "12", 10.5 survives rounding to one place and gives "10.5", 9.333 gives "9.33". Only the
        /// display is rounded; the stored value keeps full precision.
        /// </summary>
        private void UpdateFontSize(double newFontSize) {
            if (ValueEditTextBox != null) {
                int formatIndex = 0;
                double decimalPlacesWithoutRest = newFontSize - Math.Floor(newFontSize);
                if (decimalPlacesWithoutRest == 0.0) {
                    formatIndex = 0;
                } else if (Math.Round(newFontSize, 1) == newFontSize) {
                    formatIndex = 1;
                } else {
                    formatIndex = 2;
                }

                ValueEditTextBox.Text = string.Format("{0:F" + formatIndex + "}", newFontSize);
            }
        }
        #endregion

        #region eventHandler for change events on editable combo box

        /// <summary>
        /// FontSizeValueChangedEventArgs
        /// </summary>
        public class FontSizeValueChangedEventArgs : EventArgs {
            /// <summary>
            /// OldValue and NewValue are equal when the event was forced by
            /// NotifyPropertyChangedOnUpdate.
            /// </summary>
            public double OldValue;
            public double NewValue;
        }

        public delegate void FontSizeValueChangedEventHandler(object sender, FontSizeValueChangedEventArgs e);

        public event FontSizeValueChangedEventHandler FontSizeValueChanged;

        #endregion
    }
}
