/*
 * Hosts a tree view sample page and, through ISampleContent, returns a verbatim XAML listing of a
 * TreeView as display text. The listing is a literal, so it does not follow the page's own markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class TreeViewSample : UserControl, ISampleContent
    {
        public TreeViewSample()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The result is the same string on every call; nothing is read from the control or its
        /// markup.
        /// </summary>
        public string GetXamlCode()
        {
            // In this verbatim string, doubled quotes stand for single quotes. Line breaks,
            // indentation, the leading newline and the trailing spaces before the closing quote
            // all appear in the returned text. The // lines are shown text, not C# comments. The
            // xmlns line maps the c prefix to System.Windows.Controls in the
            // System.Windows.Controls assembly. Items 1 and 3 start expanded. Item 2 nests down to
            // 2.1.1.1.1, five levels. Item 3 uses controls as headers, and its Button-headed child
            // has a child of its own. Item 4 is a leaf.
            return @"
// need to declare the extended dll
xmlns:c=""clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls""
// using the TreeView
<c:TreeView x:Name=""treeView"">
    <c:TreeViewItem Header=""TreeViewItem 1"" IsExpanded=""True"">
        <c:TreeViewItem Header=""TreeViewItem 1.1"" />
        <c:TreeViewItem Header=""TreeViewItem 1.2"" />
        <c:TreeViewItem Header=""TreeViewItem 1.3"" />
    </c:TreeViewItem>
    <c:TreeViewItem Header=""TreeViewItem 2 (deep nested)"">
        <c:TreeViewItem Header=""TreeViewItem 2.1"">
            <c:TreeViewItem Header=""TreeViewItem 2.1.1"">
                <c:TreeViewItem Header=""TreeViewItem 2.1.1.1"">
                    <c:TreeViewItem Header=""TreeViewItem 2.1.1.1.1"" />
                    <c:TreeViewItem Header=""TreeViewItem 2.1.1.1.2"" />
                </c:TreeViewItem>
                <c:TreeViewItem Header=""TreeViewItem 2.1.1.2"" />
            </c:TreeViewItem>
            <c:TreeViewItem Header=""TreeViewItem 2.1.2"" />
        </c:TreeViewItem>
        <c:TreeViewItem Header=""TreeViewItem 2.2"">
            <c:TreeViewItem Header=""TreeViewItem 2.2.1"" />
            <c:TreeViewItem Header=""TreeViewItem 2.2.2"" />
            <c:TreeViewItem Header=""TreeViewItem 2.2.3"" />
        </c:TreeViewItem>
    </c:TreeViewItem>
    <c:TreeViewItem Header=""TreeViewItem 3 (children with custom content)"" IsExpanded=""True"">
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <TextBlock Text=""TextBlock"" />
            </c:TreeViewItem.Header>
        </c:TreeViewItem>
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <CheckBox Content=""CheckBox"" IsChecked=""True"" />
            </c:TreeViewItem.Header>
        </c:TreeViewItem>
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <RadioButton Content=""RadioButton"" />
            </c:TreeViewItem.Header>
        </c:TreeViewItem>
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <Button Content=""Button"" />
            </c:TreeViewItem.Header>
            <c:TreeViewItem Header=""Child TreeViewItem"" />
        </c:TreeViewItem>
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <StackPanel Orientation=""Horizontal"">
                    <TextBlock Text=""StackPanel with TextBlock and "" />
                    <Button Content=""Button"" />
                </StackPanel>
            </c:TreeViewItem.Header>
        </c:TreeViewItem>
        <c:TreeViewItem>
            <c:TreeViewItem.Header>
                <StackPanel Orientation=""Horizontal"">
                    <TextBlock Text=""StackPanel with TextBlock and Image "" />
                    <Image Source=""Resources/logo.jpg"" Height=""20""/>
                </StackPanel>
            </c:TreeViewItem.Header>
        </c:TreeViewItem>
    </c:TreeViewItem>
    <c:TreeViewItem Header=""TreeViewItem 4"" />
</c:TreeView>
            ";
        }
    }
}
