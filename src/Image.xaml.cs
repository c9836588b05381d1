/*
 * Sample page whose GetXamlCode returns fixed markup for two Resources-folder images, 75 and 175
 * pixels tall, separated by a blank line.
 */
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class ImageSample : UserControl, ISampleContent
    {
        public ImageSample()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public string GetXamlCode()
        {
            string stringToConvert = "";
            stringToConvert += "<Image Source=\"Resources/mixlogo.jpg\" Height=\"75\"/>\n\n";
            stringToConvert += "<Image Source=\"Resources/logo.jpg\" Height=\"175\" />";

            return stringToConvert;
        }
    }
}
