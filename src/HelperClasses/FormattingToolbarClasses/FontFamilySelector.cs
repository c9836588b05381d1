/*
 * The same editable combo box pattern applied to a FontFamily instead of a Color. A family is
 * chosen from a drop-down of four names, each drawn in its own face, or by typing a name and
 * pressing Enter. The edit box shows the current family's name in that family, and it switches to
 * the default UI font only while it has focus. Changes from the UI go through
 * FontFamilyValueInternal, which compares families by their Source string before raising
 * FontFamilyValueChanged and the property notification. The handlers are attached only in
 * OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Data;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public class FontFamilySelector : EditableComboBox
    {
        public delegate void FontFamilyValueChangedEventHandler(object sender, FontFamilyValueChangedEventArgs e);
        public event FontFamilyValueChangedEventHandler FontFamilyValueChanged;

        /// <summary>
        /// Serves as the initial value and as the font the edit box switches to while focused.
        /// </summary>
        private static readonly FontFamily defaultFontFamily = new FontFamily("Portable User Interface");

        FontFamily fontFamilyValueOld = defaultFontFamily;
        FontFamily fontFamilyValue = defaultFontFamily;

        public class FontFamilyValueChangedEventArgs : EventArgs
        {
            public FontFamily OldValue;
            public FontFamily NewValue;
        }

        public FontFamily FontFamilyValue
        {
            get
            {
                return fontFamilyValue;
            }
            set
            {
                // Null assignments are ignored and the previous family is kept, which lets
                // FontFamilyPropertyChanged read .Source without a null check.
                if (value != null)
                {
                    fontFamilyValueOld = fontFamilyValue;
                    fontFamilyValue = value;
                    UpdateFontFamily(value);
                }
            }
        }

        FontFamily FontFamilyValueInternal
        {
            set
            {
                FontFamilyValue = value;
                FontFamilyPropertyChanged();
            }
        }

        private void FontFamilyPropertyChanged()
        {
            // Compares names rather than instances, because each selection or Enter creates a new
            // FontFamily. For example, typing "Arial" while Arial is current makes a new object
            // but raises nothing unless NotifyPropertyChangedOnUpdate is set.
            if (fontFamilyValueOld.Source != fontFamilyValue.Source || NotifyPropertyChangedOnUpdate)
            {
                UpdateFontFamily(fontFamilyValue);
                if (FontFamilyValueChanged != null)
                    FontFamilyValueChanged(this, new FontFamilyValueChangedEventArgs() { OldValue = fontFamilyValueOld, NewValue = fontFamilyValue });
                NotifyPropertyChanged("FontFamilyValue");
            }
        }

        public FontFamilySelector()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (ValueEditTextBox != null)
            {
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
                // The same four names serve as display text, Tag and font for each item.
                InitializeValueSelectComboBoxValues(new string[] { "Portable User Interface", "Arial", "Times New Roman", "Verdana" });
            }
            UpdateFontFamily(FontFamilyValue);
        }

        void InitializeValueSelectComboBoxValues(string[] values)
        {
            if (ValueSelectorComboBox != null)
            {
                ValueSelectorComboBox.Items.Clear();

                foreach (string val in values)
                {
                    var comboBoxItem = new ComboBoxItem();
                    // Tag holds the plain name. DropDownOpened matches it against
                    // FontFamilyValue.ToString(), and SelectionChanged matches it against Source.
                    var textBlock = new TextBlock(){ Text = val, Tag = val, FontFamily = new FontFamily(val) };
                    comboBoxItem.Content = textBlock;
                    ValueSelectorComboBox.Items.Add(comboBoxItem);
                }
            }
        }

        void ValueEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Back)
            {
                e.Handled = true;
            }
        }
        void ValueEditTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Back)
            {
                e.Handled = true;
                TextBox textBox = sender as TextBox;
                // Enter builds a family from the raw typed text with no check that such a font
                // exists. Backspace reassigns the current family, and through UpdateFontFamily
                // this rewrites the box's text to the current name.
                if (e.Key == Key.Enter)
                {
                    FontFamilyValueInternal = new FontFamily(textBox.Text);
                }
                else
                {
                    FontFamilyValueInternal = FontFamilyValue;
                }
                if (ValueSelectorComboBox != null && StealFocusFromEditBox)
                    ValueSelectorComboBox.Focus();
            }
        }

        void ValueEditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Uses the default face while editing so the typed name stays readable whatever the
            // current family is.
            textBox.FontFamily = new FontFamily("Portable User Interface");
            textBox.Text = FontFamilyValue.ToString();
            textBox.SelectAll();
        }

        void ValueEditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unlike the color editor, this keeps the name in the box and only restores the
            // current family's face and text.
            UpdateFontFamily(FontFamilyValue);
        }

        void ValueSelectorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            ComboBoxItem selectedItem = comboBox.SelectedItem as ComboBoxItem;
            if (selectedItem != null && selectedItem.Content is TextBlock && (selectedItem.Content as TextBlock).Tag is string)
            {
                string sfontFamilyValue = (string)(selectedItem.Content as TextBlock).Tag;
                // Skips the item preselected on open and unchanged picks, so only a different name
                // creates a new family.
                if (sfontFamilyValue != FontFamilyValue.Source)
                {
                    FontFamilyValueInternal = new FontFamily(sfontFamilyValue);
                }
            }
        }

        void ValueSelectorComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Clears the selection, then highlights the item whose name matches the current
            // family.
            comboBox.SelectedItem = null;
            foreach (ComboBoxItem item in comboBox.Items)
            {
                TextBlock textBlockItem = item.Content as TextBlock;
                if (textBlockItem != null && textBlockItem.Tag is string && FontFamilyValue.ToString() == (textBlockItem.Tag as string))
                {
                    ValueSelectorComboBox.SelectedItem = item;
                    break;
                }
            }
        }

        void ValueSelectorComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Leaves nothing selected after closing, so re-picking the same name on a later open
            // still raises SelectionChanged.
            comboBox.SelectedItem = null;
        }

        void UpdateFontFamily(FontFamily newFontFamily)
        {
            if (ValueEditTextBox != null)
            {
                // Sets both the text and the font, so the box shows the family's name drawn in
                // that family.
                ValueEditTextBox.Text = newFontFamily.ToString();
                ValueEditTextBox.FontFamily = newFontFamily;
            }
        }
    }
}
