/*
 * Modal child window that collects a hyperlink's address, address kind, target frame name and
 * display text. Each public property reads or writes its input control directly, so a caller sets
 * them before showing the window and reads them after it closes with DialogResult true. OK or
 * Enter set DialogResult true, Cancel or Escape set it false, and setting DialogResult closes the
 * ChildWindow. The target name is held by the embedded TargetNameSelectorControl rather than in
 * this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public partial class InsertHyperlinkDialog : ChildWindow
    {
        #region Property "UriStringValue"
        public string UriStringValue
        {
            get
            {
                return UriStringTextBox.Text;
            }
            set
            {
                UriStringTextBox.Text = value;
            }
        }
        #endregion
        #region Property "UriKindValue"
        public System.UriKind UriKindValue
        {
            // Returns RelativeOrAbsolute unless the selected item's content is a FrameworkElement
            // whose string Tag parses as a UriKind name, ignoring case; e.g. a Tag of "absolute"
            // yields UriKind.Absolute.
            get
            {
                System.UriKind uriKind = System.UriKind.RelativeOrAbsolute;
                if (UriKindComboBox.SelectedItem != null)
                {
                    ComboBoxItem comboBoxItem = UriKindComboBox.SelectedItem as ComboBoxItem;
                    System.UriKind uriKindRes;
                    if (comboBoxItem.Content is FrameworkElement && (comboBoxItem.Content as FrameworkElement).Tag is string &&
                        Enum.TryParse((comboBoxItem.Content as FrameworkElement).Tag as string, true, out uriKindRes))
                    {
                        uriKind = uriKindRes;
                    }
                }
                return uriKind;
            }
            set
            {
                // Clearing first means a value with no matching item leaves nothing selected, so
                // the getter then reports RelativeOrAbsolute. The match against Tag is
                // case-sensitive on the enum name, e.g. UriKind.Relative needs a Tag of exactly
                // "Relative".
                UriKindComboBox.SelectedItem = null;
                foreach (ComboBoxItem item in UriKindComboBox.Items)
                {
                    if (item.Content is FrameworkElement && (item.Content as FrameworkElement).Tag is string &&
                        (item.Content as FrameworkElement).Tag as string == value.ToString())
                    {
                        UriKindComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }
        #endregion
        #region Property "TargetName"
        public string TargetName
        {
            get
            {
                return TargetNameSelectorControl.TargetNameValue;
            }
            set
            {
                TargetNameSelectorControl.TargetNameValue = value;
            }
        }
        #endregion
        #region Property "HyperlinkText"
        public string HyperlinkText
        {
            get
            {
                return HyperlinkTextTextBox.Text;
            }
            set
            {
                HyperlinkTextTextBox.Text = value;
            }
        }
        #endregion

        public InsertHyperlinkDialog()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void UriStringTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole address on focus lets typing replace it rather than append to
            // it.
            UriStringTextBox.SelectAll();
        }

        void InsertHyperlinkDialogControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    this.DialogResult = false;
                    // Marking the key handled stops it routing further once the dialog has chosen
                    // its result.
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Enter:
                    this.DialogResult = true;
                    e.Handled = true;
                    break;
            }
        }

    }
}
