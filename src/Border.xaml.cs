/*
 * Hosts the Border sample control and, through GetXamlCode, returns as plain text the markup of
 * two bordered text blocks, one black and one red, separated by a blank line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace SilverlightControlDemoPage
{
    public partial class BorderSample : UserControl, ISampleContent
    {
        public BorderSample()
        {
            InitializeComponent();
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<Border BorderThickness=\"1\" BorderBrush=\"Black\">\n";
            xamlCode += "   <TextBlock Text=\"Border Thickness = 1\"/>\n";
            xamlCode += "</Border>\n\n";

            xamlCode += "<Border BorderThickness=\"1\" BorderBrush=\"Red\">\n";
            xamlCode += "   <TextBlock Text=\"Red Border\"/>\n";
            xamlCode += "</Border>";

            return xamlCode;
        }
    }
}
