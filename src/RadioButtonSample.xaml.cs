/*
 * Hosts the RadioButton demo; GetXamlCode returns the markup text shown in the code view, with
 * entries separated by blank lines.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    public partial class RadioButtonSample : UserControl, ISampleContent
    {
        public RadioButtonSample()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only produces display text; nothing here parses or applies it.
        /// </summary>
        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<RadioButton Content=\"Default\" /> \n\n";
            xamlCode += "<RadioButton Content=\"Red\" Background=\"Red\" IsThreeState=\"True\" /> \n\n";
            xamlCode += "<RadioButton Content=\"Disabled\" IsEnabled=\"False\" /> \n\n";
            xamlCode += "<RadioButton>\n";
            xamlCode += "   <Image Source=\"Resources/mixlogo.jpg\" />\n";
            xamlCode += "</RadioButton>";

            return xamlCode;
        }
    }
}
