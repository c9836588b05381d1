/*
 * Counts clicks on several RepeatButtons. Each button has its own handler that bumps a private
 * counter and writes it to a matching TextBlock, and GetXamlCode returns markup text for the code
 * view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    public partial class RepeatButtonSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Click counters, all starting at 0. A RepeatButton held down raises Click repeatedly, so
        /// one press can add many counts.
        /// </summary>
        private int normal, red, blue, green, yellow;

        public RepeatButtonSample()
        {
            InitializeComponent();
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<RepeatButton Content=\"Default\" /> \n\n";
            xamlCode += "<RepeatButton Content=\"Red Interval=1\" Background=\"Red\"\n";
            xamlCode += "              Interval=\"1\" /> \n\n";
            xamlCode += "<RepeatButton Content=\"Disabled\" IsEnabled=\"False\" />";

            return xamlCode;
        }

        /// <summary>
        /// After three clicks normal is 3 and tbCountNormal shows "3"; the other handlers follow
        /// the same pattern with their own counter and TextBlock.
        /// </summary>
        private void rbtn_Click(object sender, RoutedEventArgs e)
        {
            normal++;
            tbCountNormal.Text = normal.ToString();
        }

        private void redBtn_Click(object sender, RoutedEventArgs e)
        {
            red++;
            tbCountRed.Text = red.ToString();
        }

        private void greenBtn_Click(object sender, RoutedEventArgs e)
        {
            green++;
            tbCountGreen.Text = green.ToString();
        }

        private void blueBtn_Click(object sender, RoutedEventArgs e)
        {
            blue++;
            tbCountBlue.Text = blue.ToString();
        }

        private void yellowBtn_Click(object sender, RoutedEventArgs e)
        {
            yellow++;
            tbCountYellow.Text = yellow.ToString();
        }
    }
}
