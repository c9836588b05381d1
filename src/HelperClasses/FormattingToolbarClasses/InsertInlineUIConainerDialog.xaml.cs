/*
 * Modal child window for entering a XAML string, exposed through XamlValue, which reads and writes
 * the text box directly; OK sets DialogResult true and Cancel or Escape set it false, which closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public partial class InsertInlineUIConainerDialog : ChildWindow
    {
        #region Property "XamlValue"
        public string XamlValue
        {
            get
            {
                return XamlTextBox.Text;
            }
            set
            {
                XamlTextBox.Text = value;
            }
        }
        #endregion

        public InsertInlineUIConainerDialog()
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

        private void XamlTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on focus lets new XAML replace the existing text in one step.
            XamlTextBox.SelectAll();
        }

        void InsertInlineUIConainerDialogControl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only Escape closes the window from the keyboard; Enter and every other key
                    // reach the default branch and leave DialogResult unchanged.
                    this.DialogResult = false;
                    break;
                default:
                    return;
            }
        }
    } 
}
