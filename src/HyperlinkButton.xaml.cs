/*
 * Sample page for HyperlinkButton whose constructor only loads its XAML. GetXamlCode returns fixed
 * markup with two side-by-side panels. One holds buttons that open external web sites, including
 * one whose content is an image instead of text. The other holds buttons whose NavigateUri names
 * another sample in the app.
 */
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class HyperlinkButtonSample : UserControl, ISampleContent
    {
        public HyperlinkButtonSample()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        /// <summary>
        /// In the returned markup, each HyperlinkButton and subtitle TextBlock gets its Style
        /// through a Binding to the dictionaryToStyleConverter resource, whose ConverterParameter
        /// names the style key, such as buttonStyle. The internal links use sample names such as
        /// Home, ToolTip or ComboBox as NavigateUri, and only the first also sets TargetName to
        /// PageRoot.
        /// </summary>
        public string GetXamlCode()
        {
            // The @ verbatim literal keeps line breaks and indentation as written. The text
            // therefore starts with a newline and ends with a newline plus the spaces before the
            // closing quote. Attribute values use single quotes, which need no escaping inside it.
            return @"
<StackPanel Orientation='Horizontal'>

    <StackPanel Margin='20,20,10,20'>
        <TextBlock Text='Links to external sites:' 
                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockSubTitleStyle'}'/>
        <Border BorderThickness='2' BorderBrush='Black'>
            <StackPanel>
                <HyperlinkButton Content='HyperlinkButton' NavigateUri='http://visitmix.com/' Margin='5' Width='100' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <HyperlinkButton Content='Red HyperlinkButton' Background='Red' NavigateUri='http://blogs.example/sampleauthor' Margin='5' Width='110' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <HyperlinkButton NavigateUri='http://silverlight.net/' Margin='5' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'>
                    <Image Source='Resources/logo.jpg' Height='100' />
                </HyperlinkButton>
            </StackPanel>
        </Border>
    </StackPanel>

    <StackPanel Margin='20,20,10,20'>
        <TextBlock Text='Internal app links:' 
                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockSubTitleStyle'}'/>
        <Border BorderThickness='2' BorderBrush='Black'>
            <StackPanel>
                <HyperlinkButton Content='Link to 'Home' sample' NavigateUri='Home' TargetName='PageRoot' Margin='5' Width='120' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <HyperlinkButton Content='Link to 'ToolTip' sample' Background='Blue' NavigateUri='ToolTip' Margin='5' Width='130' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <TextBlock Text='Image Below is link to 'ComboBox' sample:'
                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockSubTitleStyle'}'/>
                <HyperlinkButton NavigateUri='ComboBox' Margin='5' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'>
                    <Image Source='Resources/logo.jpg' Height='100' />
                </HyperlinkButton>
            </StackPanel>
        </Border>
    </StackPanel>
</StackPanel>
            ";
        }
    }
}
