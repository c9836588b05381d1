/*
 * Shows StackPanel layouts: the live sample comes from InitializeComponent, and GetXamlCode only
 * returns markup text for display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace SilverlightControlDemoPage
{
    public partial class StackPanelSample : UserControl, ISampleContent
    {
        public StackPanelSample()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public string GetXamlCode()
        {
            // Builds the markup line by line with explicit newlines and three-space indents, so it
            // prints as nested XAML. The result is a vertical StackPanel followed by a horizontal
            // one with the same three children.
            string xaml = "";

            xaml += "<Border BorderThickness=\"1\" BorderBrush=\"1\" Padding=\"10\">\n";
            xaml += "   <StackPanel>\n";
            xaml += "      <TextBlock Text=\"TextBlock\" />\n";
            xaml += "      <Image Source=\"Resources/mixlogo.jpg\" />\n";
            xaml += "      <TextBox Text=\"TextBox\" />\n";
            xaml += "   </StackPanel>\n";
            xaml += "   <StackPanel Orientation=\"Horizontal\">\n";
            xaml += "      <TextBlock Text=\"TextBlock\" />\n";
            xaml += "      <Image Source=\"Resources/mixlogo.jpg\" />\n";
            xaml += "      <TextBox Text=\"TextBox\" />\n";
            xaml += "   </StackPanel>\n";
            xaml += "</Border>";

            return xaml;
        }
    }
}
