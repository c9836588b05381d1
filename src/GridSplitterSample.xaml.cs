/*
 * Sample page whose constructor only loads its XAML. GetXamlCode returns fixed markup for a 3×3
 * grid: four colored 100-pixel cells in the corners and two GridSplitter elements in the thin
 * middle row and column. Dragging a splitter resizes the tracks on either side of it. The string
 * is built line by line with \n separators and has no trailing newline.
 */
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class GridSplitterSample : UserControl, ISampleContent
    {
        public GridSplitterSample()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public string GetXamlCode()
        {
 	        string stringToConvert = "";
            stringToConvert += "<Grid>\n";
            stringToConvert += "   <Grid.ColumnDefinitions>\n";
            stringToConvert += "      <ColumnDefinition Width=\"100\"/>\n";
            // The 5-pixel middle column and row hold the splitters, so the grid measures 100 + 5 +
            // 100 = 205 pixels each way.
            stringToConvert += "      <ColumnDefinition Width=\"5\"/>\n";
            stringToConvert += "      <ColumnDefinition Width=\"100\"/>\n";
            stringToConvert += "   </Grid.ColumnDefinitions>\n";
            stringToConvert += "   <Grid.RowDefinitions>\n";
            stringToConvert += "      <RowDefinition Height=\"100\"/>\n";
            stringToConvert += "      <RowDefinition Height=\"5\"/>\n";
            stringToConvert += "      <RowDefinition Height=\"100\"/>\n";
            stringToConvert += "   </Grid.RowDefinitions>\n";
            // The rectangles use only indices 0 and 2, which leaves index 1 free for the
            // splitters.
            stringToConvert += "   <Rectangle  Grid.Row=\"0\" Grid.Column=\"0\" Fill=\"Red\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"0\" Grid.Column=\"2\" Fill=\"Green\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"2\" Grid.Column=\"0\" Fill=\"Blue\"/>\n";
            stringToConvert += "   <Rectangle  Grid.Row=\"2\" Grid.Column=\"2\" Fill=\"Yellow\"/>\n";
            // The horizontal splitter sits in row 1 and spans all 3 columns; ShowsPreview draws a
            // preview while dragging and applies the resize on release.
            stringToConvert += "   <c:GridSplitter Grid.Row=\"1\" Grid.Column=\"0\" Grid.ColumnSpan=\"3\"\n";
            stringToConvert += "         HorizontalAlignment=\"Stretch\" VerticalAlignment=\"Stretch\"\n";
            stringToConvert += "         ShowsPreview=\"True\" />\n";
            // The vertical splitter sits in column 1 across all 3 rows; without ShowsPreview it
            // resizes the columns live while dragged.
            stringToConvert += "   <c:GridSplitter Grid.Row=\"0\" Grid.Column=\"1\" Grid.RowSpan=\"3\"\n";
            stringToConvert += "         HorizontalAlignment=\"Stretch\" VerticalAlignment=\"Stretch\" />\n";
            stringToConvert += "</Grid>";
            return stringToConvert;
        }
    }
}
