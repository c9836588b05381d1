/*
 * Demonstrates PasswordBox: one box copies its password into a text block, another takes its mask
 * character from a text box, and GetXamlCode returns sample markup for the demo's code view.
 */
using System.Windows;
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class PasswordBoxSample : UserControl, ISampleContent
    {
        public PasswordBoxSample()
        {
            InitializeComponent();
        }

        private void PwChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pw = sender as PasswordBox;
            this.passwordText.Text = pw.Password;
        }

        private void ChangePasswordChar(object sender, TextChangedEventArgs e)
        {
            TextBox input = sender as TextBox;
            // An empty text box leaves the current mask character unchanged; otherwise its first
            // character becomes the mask.
            if (input.Text.Length > 0)
            {
                this.passwordCharBox.PasswordChar = input.Text[0];
            }
        }

        public string GetXamlCode()
        {
            string xaml = string.Empty;
            // Each snippet ends with a blank line so the samples show apart.
            xaml += "<PasswordBox/> \n\n";
            xaml += "<PasswordBox PasswordChar='X'/> \n\n";
            xaml += "<PasswordBox SelectionForeground='Red'/> \n\n";
            xaml += "<PasswordBox Background='Orange'/> \n\n";
            return xaml;
        }
    }
}
