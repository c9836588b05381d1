/*
 * Hosts the ScrollViewer demo and returns, through GetXamlCode, the markup text displayed in the
 * code view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace SilverlightControlDemoPage
{
    public partial class ScrollViewerSample : UserControl, ISampleContent
    {
        public ScrollViewerSample()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Describes four ScrollViewers in a 2x2 grid: the top row wraps a 600-wide image and the
        /// bottom row a text box. The right column sets HorizontalScrollBarVisibility to Visible
        /// while the left keeps the default, so the snippet contrasts the two settings for each
        /// content type. Each block ends with a blank line, including the last.
        /// </summary>
        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<ScrollViewer  Grid.Row=\"0\" Grid.Column=\"0\" Margin=\"5\">\n";
            xamlCode += "   <Image Source=\"Resources/Image.jpg\" Width=\"600\"/>\n";
            xamlCode += "</ScrollViewer>\n\n";
            xamlCode += "<ScrollViewer Grid.Row=\"0\" Grid.Column=\"1\" Margin=\"5\"\n";
            xamlCode += "   HorizontalScrollBarVisibility=\"Visible\">\n";
            xamlCode += "   <Image Source=\"Resources/Image.jpg\" Width=\"600\"/>\n";
            xamlCode += "</ScrollViewer>\n\n";
            xamlCode += "<ScrollViewer  Grid.Row=\"1\" Grid.Column=\"0\" Margin=\"5\">\n";
            xamlCode += "  <TextBox>\n";
            xamlCode += "     <TextBox.Text>\n";
            xamlCode += "     Lots of text here...\n";
            xamlCode += "     </TextBox.Text>\n";
            xamlCode += "  </TextBox>\n";
            xamlCode += "</ScrollViewer>\n\n";
            xamlCode += "<ScrollViewer  Grid.Row=\"1\" Grid.Column=\"1\" Margin=\"5\"\n";
            xamlCode += "   HorizontalScrollBarVisibility=\"Visible\">\n";
            xamlCode += "  <TextBox>\n";
            xamlCode += "     <TextBox.Text>\n";
            xamlCode += "     Lots of text here...\n";
            xamlCode += "     </TextBox.Text>\n";
            xamlCode += "  </TextBox>\n";
            xamlCode += "</ScrollViewer>\n\n";
            return xamlCode;
        }
    }
}
