/*
 * Sample page whose constructor only loads its XAML. GetXamlCode returns fixed markup for a 2×2
 * grid of 100-pixel cells, each filled with a colored rectangle and holding one control on top.
 * The text is built line by line and does not reflect the live controls.
 */
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class GridSample : UserControl, ISampleContent
    {
        public GridSample()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public string GetXamlCode()
        {
 	        string stringToConvert = "";
            // Every appended line ends in \n except the closing tag, so the result has no trailing
            // newline.
            stringToConvert += "<Grid>\n";
            stringToConvert += "   <Grid.ColumnDefinitions>\n";
            stringToConvert += "      <ColumnDefinition Width=\"100\"/>\n";
            stringToConvert += "      <ColumnDefinition Width=\"100\"/>\n";
            stringToConvert += "   </Grid.ColumnDefinitions>\n";
            stringToConvert += "   <Grid.RowDefinitions>\n";
            stringToConvert += "      <RowDefinition Height=\"100\"/>\n";
            stringToConvert += "      <RowDefinition Height=\"100\"/>\n";
            stringToConvert += "   </Grid.RowDefinitions>\n";
            // The rectangles are listed before the controls that share their cells; later children
            // draw on top, so each control sits over a colored square.
            stringToConvert += "   <Rectangle  Grid.Row=\"0\" Grid.Column=\"0\" Fill=\"Red\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"0\" Grid.Column=\"1\" Fill=\"Green\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"1\" Grid.Column=\"0\" Fill=\"Blue\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"1\" Grid.Column=\"1\" Fill=\"Yellow\"/>\n";
            // Placement by row and column: TextBlock (0,0) over red, TextBox (0,1) over green,
            // Button (1,0) over blue and Slider (1,1) over yellow.
            stringToConvert += "   <TextBlock  Grid.Row=\"0\" Grid.Column=\"0\" Text=\"TextBlock in Grid\"/>\n";
            stringToConvert += "   <TextBox  Grid.Row=\"0\" Grid.Column=\"1\" Text=\"TextBox in Grid\"/>\n";
            stringToConvert += "   <Button  Grid.Row=\"1\" Grid.Column=\"0\" Content=\"Button in Grid\"/>\n";
            stringToConvert += "   <Slider  Grid.Row=\"1\" Grid.Column=\"1\" />\n";
            stringToConvert += "</Grid>";
            return stringToConvert;
        }
    }
}
