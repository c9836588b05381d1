/*
 * Hosts the CheckBox sample control; its GetXamlCode joins four check box declarations into one
 * text, with blank lines between them and no trailing newline, for display beside the sample.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace SilverlightControlDemoPage
{
    public partial class CheckBoxSample : UserControl, ISampleContent
    {
        public CheckBoxSample()
        {
            // InitializeComponent only loads the control's markup; the constructor does no other
            // setup.
            InitializeComponent();
        }

        /// <summary>
        /// Display text only; the second sample shows the IsThreeState attribute exactly as
        /// written here.
        /// </summary>
        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<CheckBox Content=\"Default\" /> \n\n";
            xamlCode += "<CheckBox Content=\"Red\" Background=\"Red\" IsThreeState=\"True\" /> \n\n";
            xamlCode += "<CheckBox Content=\"Disabled\" IsEnabled=\"False\" /> \n\n";
            xamlCode += "<CheckBox>\n";
            xamlCode += "   <Image Source=\"Resources/mixlogo.jpg\" />\n";
            xamlCode += "</CheckBox>";

            return xamlCode;
        }
    }
}
