/*
 * Demonstrates TabControl: a button appends a new TabItem to each of four tab controls declared in
 * the XAML, and GetXamlCode returns example markup as text for display.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace SilverlightControlDemoPage
{
    public partial class TabControlSample : UserControl, ISampleContent
    {
        public TabControlSample()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call builds a fresh TabItem, since one element can belong to only one parent. The
        /// tab shows its string header and string content as text.
        /// </summary>
        private void AddNewTab(TabControl tabCtrl)
        {
            TabItem tabItem = new TabItem();
            tabItem.Header = "Dynamically created TabItem";
            tabItem.Content = "Some content";

            tabCtrl.Items.Add(tabItem);
        }
        /// <summary>
        /// Every click adds one more tab to all four controls, so three clicks leave three extra
        /// tabs on each; nothing here removes them.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AddNewTab(tabControl1);
            AddNewTab(tabControl2);
            AddNewTab(tabControl3);
            AddNewTab(tabControl4);
        }

        public string GetXamlCode()
        {
            string xaml = "";

            // The listing starts with the namespace declaration that the c prefix needs, because
            // TabControl lives in the System.Windows.Controls assembly. The tabs then show text,
            // tooltip, image and mixed headers, followed by a control with its tabs on the right.
            xaml += "// need to declare the extended dll \n";
            xaml += " xmlns:c=\"clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls\"\n\n";
            xaml += "// using the TabControl\n";
            xaml += "<c:TabControl>\n";
            xaml += "   <c:TabItem Header=\"One\">\n";
            xaml += "      <TextBlock Text=\"Some content\" />\n";
            xaml += "   </c:TabItem>\n";
            xaml += "   <c:TabItem>\n";
            xaml += "      <c:TabItem.Header>\n";
            xaml += "         <TextBlock Text=\"Two\"\n";
            xaml += "            ToolTipService.ToolTip=\"This tab has nothing\"/>\n";
            xaml += "      </c:TabItem.Header>\n";
            xaml += "   </c:TabItem>\n";
            xaml += "   <c:TabItem>\n";
            xaml += "      <c:TabItem.Header>\n";
            xaml += "         <Image Source=\"Resources/mixlogo.jpg\" Height=\"20\"/>\n";
            xaml += "      </c:TabItem.Header>\n";
            xaml += "      <TextBlock Text=\"Tab #3's Content\" FontSize=\"20\"/>\n";
            xaml += "   </c:TabItem>\n";
            xaml += "   <c:TabItem>\n";
            xaml += "      <c:TabItem.Header>\n";
            xaml += "         <StackPanel Orientation=\"Horizontal\">\n";
            xaml += "            <TextBlock Text=\"Four\"/>\n";
            xaml += "            <Image Source=\"Resources/mixlogo.jpg\" Height=\"20\" />\n";
            xaml += "         </StackPanel>\n";
            xaml += "      </c:TabItem.Header>\n";
            xaml += "      <Image Source=\"Resources/logo.jpg\"/>\n";
            xaml += "   </c:TabItem>\n";
            xaml += "</c:TabControl>\n\n";
            xaml += "<c:TabControl TabStripPlacement=\"Right\" >\n";
            xaml += "   <!-- content -->\n";
            xaml += "</c:TabControl>\n";

            return xaml;
        }
    }
}
