/*
 * Shows a message box built from two text boxes, with its buttons picked by a radio button.
 * GetXamlCode returns the matching MessageBox.Show calls as C# text rather than markup.
 */
namespace SilverlightControlDemoPage
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    public partial class MessageBoxSample : UserControl, ISampleContent
    {
        public MessageBoxSample()
        {
            InitializeComponent();
        }
        private void TextButton_Click(object sender, RoutedEventArgs e)
        {
            // Only an explicit false gives OK alone; a checked or null rbOKCancel shows OK and
            // Cancel.
            if (rbOKCancel.IsChecked != null && rbOKCancel.IsChecked == false)
                MessageBox.Show(tbContent.Text, tbTitle.Text, MessageBoxButton.OK);
            else
                MessageBox.Show(tbContent.Text, tbTitle.Text, MessageBoxButton.OKCancel);
        }
        public string GetXamlCode()
        {
            string code = "";

            code += "MessageBox.Show(tbContent.Text); \n\n";
            code += "MessageBox.Show(tbContent.Text, tbTitle.Text, MessageBoxButton.OK); \n\n";
            code += "MessageBox.Show(tbContent.Text, tbTitle.Text, MessageBoxButton.OKCancel); \n\n";

            return code;
        }
    }
}
