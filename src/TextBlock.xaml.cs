/*
 * Hosts the TextBlock sample page: the constructor loads its markup, and GetXamlCode returns four
 * TextBlock snippets joined into one string for display.
 */
namespace SilverlightControlDemoPage
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using SilverlightControlDemoPage;

    public partial class TextBlockSample : UserControl, ISampleContent
    {
        public TextBlockSample()
        {
            InitializeComponent();
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            // Each snippet ends with two newlines so the listing shows a blank line between
            // entries, and doubled quotes inside the verbatim strings become single quotes.
            xamlCode += @"<TextBlock Text=""TextBlock""/>" + "\n" + "\n";
            xamlCode += @"<TextBlock Text=""TextBlock w/ Red Foreground"" Foreground=""Red"" />" + "\n" + "\n";
            // &quot; is kept escaped so the displayed markup stays valid XAML with quotes inside
            // the Text value.
            xamlCode += @"<TextBlock Text=""&quot;Trebuchet MS&quot; Font""" + "\n";
            xamlCode += @"           FontFamily=""Trebuchet MS"" />" + "\n" + "\n";
            xamlCode += @"<TextBlock Text=""FontSize=&quot;20&quot;""  FontSize=""20""/>" + "\n" + "\n";

            return xamlCode;
        }
    }
}
