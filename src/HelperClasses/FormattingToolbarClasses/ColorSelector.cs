/*
 * A Silverlight editable combo box that picks a Color either from a drop-down of color swatches or
 * by typing a color string into its edit box. The public ColorValue setter only stores the value
 * and repaints a Border wrapped around the edit box. The UI handlers instead assign through
 * ColorValueInternal, which also raises ColorValueChanged and a property-change notification when
 * the color differs or when NotifyPropertyChangedOnUpdate is set. OnApplyTemplate must run before
 * any of this is visible: it builds the border, hooks the handlers and fills the swatch list, and
 * until then UpdateColor does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Data;
using System.Xml.Linq;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public class ColorSelector : EditableComboBox
    {
        /// <summary>
        /// Created in OnApplyTemplate around the edit text box, and its background shows the
        /// current color. It stays null if the template has no text box or the text box's parent is
        /// not a Panel, so the color is then never shown.
        /// </summary>
        Border ValueEditBorder;
        public delegate void ColorValueChangedEventHandler(object sender, ColorValueChangedEventArgs e);
        public event ColorValueChangedEventHandler ColorValueChanged;
        private static readonly Color defaultColor = Colors.Black;
        /// <summary>
        /// Overwritten on every ColorValue set, even when the new value equals the old, so right
        /// after such a set old and new are equal and ColorPropertyChanged sees no change.
        /// </summary>
        Color colorValueOld = defaultColor;
        Color colorValue    = defaultColor;

        public class ColorValueChangedEventArgs : EventArgs
        {
            public Color OldValue;
            public Color NewValue;
        }

        /// <summary>
        /// Assigning this from code is silent: it repaints but raises neither ColorValueChanged nor
        /// the property notification.
        /// </summary>
        public Color ColorValue
        {
            get
            {
                return colorValue;
            }
            set
            {
                colorValueOld = colorValue;
                colorValue = value;
                UpdateColor(value);
            }
        }

        /// <summary>
        /// Write-only path used by the UI handlers. It sets through ColorValue first so
        /// colorValueOld is captured before ColorPropertyChanged compares the two.
        /// </summary>
        Color ColorValueInternal
        {
            set
            {
                ColorValue = value;
                ColorPropertyChanged();
            }
        }

        private void ColorPropertyChanged()
        {
            // For example, Backspace reassigns the current color, so old equals new and listeners
            // are notified only when NotifyPropertyChangedOnUpdate is true.
            if (colorValueOld != colorValue || NotifyPropertyChangedOnUpdate)
            {
                UpdateColor(colorValue);
                if (ColorValueChanged != null)
                    ColorValueChanged(this, new ColorValueChangedEventArgs() { OldValue = colorValueOld, NewValue = colorValue });
                NotifyPropertyChanged("ColorValue");
            }
        }

        public ColorSelector()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (ValueEditTextBox != null)
            {
                // Moves the text box into a new Border in the same panel. It copies Grid row,
                // column, z-index and margin so the border takes the text box's slot, then clears
                // them on the text box so the margin is not applied a second time inside the
                // border.
                if (ValueEditTextBox.Parent is Panel)
                {
                    Panel parentPanel = ValueEditTextBox.Parent as Panel;
                    parentPanel.Children.Remove(ValueEditTextBox);
                    ValueEditBorder = new Border();
                    ValueEditBorder.Child = ValueEditTextBox;
                    parentPanel.Children.Add(ValueEditBorder);
                    ValueEditBorder.SetValue(Grid.ColumnProperty, ValueEditTextBox.GetValue(Grid.ColumnProperty));
                    ValueEditBorder.SetValue(Grid.RowProperty, ValueEditTextBox.GetValue(Grid.RowProperty));
                    ValueEditBorder.SetValue(Canvas.ZIndexProperty, ValueEditTextBox.GetValue(Canvas.ZIndexProperty));
                    ValueEditBorder.SetValue(Border.MarginProperty, ValueEditTextBox.GetValue(Border.MarginProperty));

                    ValueEditTextBox.ClearValue(Grid.ColumnProperty);
                    ValueEditTextBox.ClearValue(Grid.RowProperty);
                    ValueEditTextBox.ClearValue(Canvas.ZIndexProperty);
                    ValueEditTextBox.ClearValue(Border.MarginProperty);
                }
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
                // Fifteen swatches, replacing any items already in the drop-down.
                InitializeValueSelectComboBoxValues(new Color[]{ Colors.Black, Colors.Blue, Colors.Brown, Colors.Cyan,
                                                                 Colors.DarkGray,Colors.Gray, Colors.Green,Colors.LightGray,
                                                                 Colors.Magenta,Colors.Orange, Colors.Purple, Colors.Red,
                                                                 Colors.Transparent, Colors.White, Colors.Yellow });
            }
            // Paints whatever color was set before the template existed, since those earlier sets
            // found no border to paint.
            UpdateColor(ColorValue);
        }

        /// <summary>
        /// Public, so callers can replace the palette; existing items are cleared first. Each
        /// item's content is a Border whose Tag holds its Color, and the selection handlers read
        /// the color back from that Tag. Transparent gets a text label because its swatch has no
        /// visible fill.
        /// </summary>
        public void InitializeValueSelectComboBoxValues(Color[] values)
        {
            if (ValueSelectorComboBox != null)
            {
                ValueSelectorComboBox.Items.Clear();

                foreach (Color val in values)
                {
                    var comboBoxItem = new ComboBoxItem();
                    var border = new Border(){ Background = new SolidColorBrush(val), 
                                              Tag = val,
                                              MinHeight = 10,
                                              MinWidth = 100 };
                    if (val == Colors.Transparent)
                    {
                        border.Child = new TextBlock() { Text = "Transparent" };
                    }
                    comboBoxItem.Content = border;
                    ValueSelectorComboBox.Items.Add(comboBoxItem);
                }
            }
        }

        void ValueEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Backspace are swallowed on key down; the actual commit or revert happens
            // on key up.
            if (e.Key == Key.Enter || e.Key == Key.Back)
            {
                e.Handled = true;
            }
        }
        void ValueEditTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter with parsable text commits the parsed color. Enter with unparsable text, or
            // Backspace, reassigns the current color. Moving focus to the combo box afterwards
            // makes the edit box lose focus, which clears its text.
            if (e.Key == Key.Enter || e.Key == Key.Back)
            {
                e.Handled = true;
                TextBox textBox = sender as TextBox;
                Color parsedColor;
                bool tryParse = TryParseColor(textBox.Text, out parsedColor);
                if (tryParse && e.Key == Key.Enter)
                {
                    ColorValueInternal = parsedColor;
                }
                else
                {
                    ColorValueInternal = ColorValue;
                }
                if (ValueSelectorComboBox != null && StealFocusFromEditBox)
                    ValueSelectorComboBox.Focus();
            }
        }

        void ValueEditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.Background = new SolidColorBrush(Colors.White);
            // Shows the current color as Color.ToString gives it, for example "#FF000000" for
            // black, and selects it all so typing replaces it.
            textBox.Text = ColorValue.ToString();
            textBox.SelectAll();
        }

        void ValueEditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Restores the transparent look and empties the text, so outside editing only the
            // border's color is seen.
            textBox.Background = new SolidColorBrush(Colors.Transparent);
            if (textBox != null)
                textBox.Text = "";
        }

        /// <summary>
        /// Ignores items that are not tagged swatches, including the null selection set by the
        /// drop-down handlers. It also skips the swatch preselected on open, because that swatch
        /// already equals ColorValue.
        /// </summary>
        void ValueSelectorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            ComboBoxItem selectedItem = comboBox.SelectedItem as ComboBoxItem;
            if (selectedItem != null && selectedItem.Content is Border && (selectedItem.Content as Border).Tag is Color)
            {
                Color color = (Color)(selectedItem.Content as Border).Tag;
                if (color != ColorValue)
                {
                    ColorValueInternal = color;
                }
            }
        }

        void ValueSelectorComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Clears the selection, then preselects the swatch equal to the current color so the
            // open list highlights it.
            comboBox.SelectedItem = null;
            foreach(ComboBoxItem item in comboBox.Items)
            {
                Border borderItem = item.Content as Border;
                if (borderItem != null && borderItem.Tag is Color && ColorValue == (Color)borderItem.Tag)
                {
                    ValueSelectorComboBox.SelectedItem = item;
                    break;
                }
            }
        }

        void ValueSelectorComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Leaves nothing selected after closing, so picking the same swatch on a later open
            // still raises SelectionChanged.
            comboBox.SelectedItem = null;
        }

        /// <summary>
        /// Embeds the text as the Fill of a XAML Rectangle and loads it, so any form the XAML brush
        /// converter accepts works, such as "Red" or "#FFFF0000". On a load exception, or when Fill
        /// is not a SolidColorBrush, it returns false with color left as Transparent.
        /// </summary>
        private bool TryParseColor(string strColor, out Color color)
        {
            color = Colors.Transparent;
            bool returnval = false;
            string strXaml = @"<Rectangle xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                  xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Fill=""" + strColor + @"""></Rectangle>";
            try
            {
                Rectangle rectangle = System.Windows.Markup.XamlReader.Load(strXaml) as Rectangle;
                if (rectangle != null && rectangle.Fill is SolidColorBrush)
                {
                    color = (rectangle.Fill as SolidColorBrush).Color;
                    returnval = true;
                }
            }
            catch (Exception)
            {
                returnval = false;
            }
            return returnval;
        }

        void UpdateColor(Color newColor)
        {
            if (ValueEditBorder != null)
            {
                ValueEditBorder.Background = new SolidColorBrush(newColor);
            }
        }
    }
}
