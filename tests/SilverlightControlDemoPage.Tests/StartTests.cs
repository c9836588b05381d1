/*
 * Drives the demo page through a plugin driver and checks what it shows: the start page with and
 * without a fragment or query, menu, fragment and link navigation, load failures, stress mode, the
 * split and tab views and the show-only samples. Each test calls Open first, which replaces the
 * shared field d, and every helper reads d. S, Shown and Fragment read properties by element name
 * and a property path. S formats the value as text so it can be compared with strings. Driver
 * output is checked by line prefixes such as [url], [page], [alert], [messagebox] and [script].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PluginHost;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// The start and the page's navigation, the sample page, the show-only samples.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Base address; tests append a query string or a fragment to it.
        /// </summary>
        const string Url = "http://localhost/TestPage.html";
        /// <summary>
        /// xUnit makes a new class instance for each test, so d stays null until Open runs and
        /// every helper below needs that call first.
        /// </summary>
        PluginDriver d;

        /// <summary>
        /// Each call makes a new driver, so a test can open the page several times; a null url is
        /// passed through as is.
        /// </summary>
        void Open(string url)
        {
            d = new PluginDriver();
            d.Start(url);
        }

        /// <summary>
        /// For example, S("lbMenu", "SelectedItem") gives "Home" right after a plain start.
        /// </summary>
        string S(string name, string path)
        {
            return PluginDriver.Format(d.Get(name, path));
        }

        /// <summary>
        /// With the default demoGrid this is the loaded sample; Shown("content") gives the page
        /// hosting it instead, such as HomePage.
        /// </summary>
        object Shown(string name = "demoGrid")
        {
            return d.Get(name, "Children[0]");
        }

        /// <summary>
        /// Compared with the bare sample name, e.g. "Slider" after selecting Slider, and "" on a
        /// plain start.
        /// </summary>
        string Fragment
        {
            get { return d.App.Host.NavigationState; }
        }

        /// <summary>
        /// Prefix match on any line, so Has(lines, "[") is true as soon as anything at all was
        /// logged.
        /// </summary>
        static bool Has(IEnumerable<string> lines, string start)
        {
            return lines.Any(l => l.StartsWith(start));
        }

        [Fact]
        public void StartShowsHomeInAndOutOfTheBrowser()
        {
            // null and the plain Url must both land on Home with no fragment and nothing logged.
            foreach (string url in new[] { null, Url })
            {
                Open(url);
                Assert.IsType<HomePage>(Shown("content"));
                Assert.Equal("Home", S("lbMenu", "SelectedItem"));
                Assert.Equal("SilverlightControlDemoPage.HomePage", S("PageRoot", "currPage"));
                // The literal is a double because Get returns a boxed object, and a boxed int 800
                // would not equal a boxed double.
                Assert.Equal(800.0, d.Get("mainContentScrollViewer", "Height"));
                Assert.Equal("", Fragment);
                Assert.False(Has(d.Output, "["));
            }
        }

        [Fact]
        public void FragmentAtStartOpensItsSampleElseHome()
        {
            // A fragment at start loads its sample without logging a [url] line, unlike a menu
            // selection.
            Open(Url + "#Slider");
            Assert.IsType<SliderSample>(Shown());
            Assert.StartsWith("<Slider /> \n\n<Slider IsDirectionReversed=", S("codeTb", "Text"));
            Assert.Equal("Slider Demonstration", S("demoTitle", "Text"));
            Assert.Equal("Slider", S("lbMenu", "SelectedItem"));
            Assert.False(Has(d.Output, "[url]"));

            // A fragment that names no sample falls back to Home instead of a failure message.
            Open(Url + "#Foo");
            Assert.IsType<HomePage>(Shown("content"));
            Assert.Equal("Home", S("lbMenu", "SelectedItem"));
        }

        [Fact]
        public void MenuLoadsSamplesIntoOneSamplePageAndHomeAndAllApart()
        {
            Open(Url);
            // A menu selection logs the new fragment; the page is kept so the next selection can
            // be checked for identity.
            Assert.Contains("[url] #Calendar", d.Run("select lbMenu Calendar"));
            object samplePage = Shown("content");
            Assert.IsType<CalendarSample>(Shown());

            d.Run("select lbMenu Slider");
            // Same instance: moving between samples reuses one sample page, while All and Home
            // replace it.
            Assert.Same(samplePage, Shown("content"));
            Assert.Equal("Slider", Fragment);
            Assert.Equal("SilverlightControlDemoPage.SamplePage", S("PageRoot", "currPage"));

            d.Run("select lbMenu All");
            Assert.IsType<AllSample>(Shown("content"));
            Assert.Equal("All All", S("lbMenu", "SelectedItem") + " " + Fragment);
            d.Run("select lbMenu Home");
            Assert.IsType<HomePage>(Shown("content"));
        }

        [Fact]
        public void MenuEntryWithoutTextShowsAnErrorAndADeselectDoesNothing()
        {
            Open(Url);
            ListBox menu = (ListBox)d.Find("lbMenu");
            // Clearing the menu selection must not navigate, so Home stays.
            menu.SelectedItem = null;
            Assert.IsType<HomePage>(Shown("content"));

            // The menu held 35 entries (33 plus the two skipped in the last test), so #35
            // addresses the new TextBlock, whose missing text makes the load fail.
            menu.Items.Add(new TextBlock());
            d.Run("select lbMenu #35");
            Assert.Equal("Failed to load example!", S("content", "Children[0]"));
        }

        [Fact]
        public void FragmentChangeLoadsAMenuSampleAndIgnoresOthers()
        {
            Open(Url + "#Calendar");
            // A fragment change selects the sample in the menu but, unlike a menu selection, logs
            // no [url] line.
            Assert.False(Has(d.Run("nav #TreeView"), "[url]"));
            Assert.IsType<TreeViewSample>(Shown());
            Assert.Equal("TreeView", S("lbMenu", "SelectedItem"));

            // A name that is no menu entry leaves the current sample in place.
            d.Run("nav Foo");
            Assert.IsType<TreeViewSample>(Shown());
        }

        [Fact]
        public void InAppLinkOpensTheNamedSample()
        {
            Open(Url + "#HyperlinkButton");
            // The external link only logs a [navigate] line with a _blank target, while the in-app
            // link below changes sample, menu and fragment together.
            Assert.Contains("[navigate] http://visitmix.com/ _blank", d.Run("click mixLink"));
            d.Run("click toolTipLink");
            Assert.IsType<ToolTipSample>(Shown());
            Assert.Equal("ToolTip", S("lbMenu", "SelectedItem"));
            Assert.Equal("ToolTip", Fragment);
        }

        [Fact]
        public void PageThatCannotLoadIsReportedAndRecreatedNextTime()
        {
            Open(Url);
            ((Grid)d.Find("content")).Children.Clear();
            // With content emptied, the load fails with an ArgumentOutOfRangeException, and the
            // page shows it as text in content instead of throwing.
            d.Run("select lbMenu Slider");
            Assert.StartsWith("Failed to load SilverlightControlDemoPage.SamplePage! (ArgumentOutOfRangeException: ", S("content", "Children[0]"));

            // The page is created again on the next selection, so Calendar loads normally.
            d.Run("select lbMenu Calendar");
            Assert.IsType<CalendarSample>(Shown());

            // An error shown over the page that is already current: the next navigation creates it again.
            Open(Url + "#Slider");
            ((Grid)d.Find("content")).Children.Clear();
            d.Run("select lbMenu Calendar");
            d.Run("select lbMenu Button");
            // ButtonSample showing proves the page was rebuilt rather than reused after the error.
            Assert.IsType<ButtonSample>(Shown());
        }

        [Fact]
        public void StressModeLoadsARandomSampleEveryThreeSecondsOnlyWithModeInTheQuery()
        {
            Open(Url + "?mode=stress");
            // Stress mode is logged as a [page] line and stored as the window property "mode".
            Assert.Contains("[page] mode = stress", d.Output);
            Assert.Equal("stress", HtmlPage.Window.GetProperty("mode"));
            // The sample list is filled only in stress mode; the second Open checks it stays empty
            // without a mode.
            Assert.Equal(35, d.Get("PageRoot", "_availableSamples.Count"));

            // Waits just past the three-second interval so a random pick has been made.
            d.Wait(3100);
            // _currentTest is an index into _availableSamples, and the picked name must become
            // both the menu selection and the fragment.
            int r = (int)d.Get("PageRoot", "_currentTest");
            string name = S("PageRoot", "_availableSamples[" + r + "]");
            Assert.Equal(name, S("lbMenu", "SelectedItem"));
            Assert.Equal(name, Fragment);
            // Expected: options box checked for indices 31 and up, theme ValidThemeNames[r] below
            // 4; e.g. r = 2 expects ValidThemeNames[2] unchecked, r = 33 expects Default checked.
            Assert.Equal(r >= 31, d.Get("showOptionsCheckBox", "IsChecked"));
            Assert.Equal(r < 4 ? StylesManager.ValidThemeNames[r] : "Default", S("PageRoot", "stylesManager.ThemeName"));

            // Other parameters without a mode: the page loads as without a query string.
            Open(Url + "?foo=1");
            Assert.IsType<HomePage>(Shown("content"));
            Assert.Equal(0, d.Get("PageRoot", "_availableSamples.Count"));
            Assert.False(Has(d.Output, "["));
        }

        [Fact]
        public void UnhandledExceptionShowsAMessageBoxAndAScriptError()
        {
            Open(Url + "#DataGrid");
            // Putting x into the frozen-column box makes the button click throw a FormatException
            // that nothing catches.
            d.Run("select txtFrozenColumn 0");
            d.Run("type txtFrozenColumn x");
            IList<string> lines = d.Run("click btnFrozen");
            string nl = Environment.NewLine;
            // First line: a message box with the exception type and message, each on its own line.
            Assert.StartsWith("[messagebox] : Unhandled Exception: " + nl + "System.FormatException" + nl + "The input string 'x'", lines[0]);
            // Second line: a script Error whose newlines are escaped as \n, so the whole stack
            // trace fits on one line.
            Assert.StartsWith("[script] throw new Error(\"Unhandled Error in Silverlight 2 Application The input string 'x'", lines[1]);
            Assert.DoesNotContain('\n', lines[1]);
            Assert.Contains("\\n   at ", lines[1]);
        }

        [Fact]
        public void StressModeReportsOnlyTheStopListToThePage()
        {
            Open(Url + "?mode=stress#DataGrid");
            d.Run("select txtFrozenColumn 0");
            d.Run("type txtFrozenColumn x");
            // In stress mode the same failure logs just one [script] line and no message box.
            Assert.Equal("[script] ", d.Run("click btnFrozen").Single().Substring(0, 9));

            ((ListBox)d.Find("lbMenu")).Items.Add("X");
            // A plain string item, not a TextBlock, makes selection fail with a
            // NullReferenceException, reported as an alert plus the errorOccurred flag.
            IList<string> lines = d.Run("select lbMenu X");
            Assert.Contains("[page] errorOccurred = True", lines);
            Assert.True(Has(lines, "[alert] System.NullReferenceException"));
            Assert.False(Has(lines, "[messagebox]"));
            Assert.Equal(true, HtmlPage.Window.GetProperty("errorOccurred"));

            ((Popup)d.Get("PageRoot", "_appOptionsPanel")).Child = null;
            // With the options popup's child removed, even a normal sample selection fails the
            // same way.
            Assert.True(Has(d.Run("select lbMenu Slider"), "[alert] System.NullReferenceException"));
        }

        [Fact]
        public void SampleShowsBesideItsXaml()
        {
            Open(Url + "#Image");
            Assert.IsType<ImageSample>(Shown());
            // The two example tags are separated by a blank line, written as \n\n.
            Assert.Equal("<Image Source=\"Resources/mixlogo.jpg\" Height=\"75\"/>\n\n<Image Source=\"Resources/logo.jpg\" Height=\"175\" />", S("codeTb", "Text"));
            Assert.Equal("Image Demonstration", S("demoTitle", "Text"));
            d.Run("select lbMenu RichTextBox");
            // RichTextBox shows no code text.
            Assert.Equal("", S("codeTb", "Text"));
        }

        [Fact]
        public void SplitAndTabViewMoveTheSample()
        {
            Open(Url + "#Image");
            // Tab view moves the sample into demoTab and leaves demoGrid empty.
            d.Run("click rbTab");
            Assert.IsType<ImageSample>(d.Get("demoTab", "Content.Children[0]"));
            Assert.StartsWith("<Image", S("tabCodeTb", "Text"));
            Assert.Equal("Collapsed Visible 0", S("rootSplit", "Visibility") + " " + S("rootTab", "Visibility") + " " + S("demoGrid", "Children.Count"));
            d.Run("select lbMenu Border");
            Assert.IsType<BorderSample>(d.Get("demoTab", "Content.Children[0]"));

            // Back in split view the sample returns to demoGrid with its code.
            d.Run("click rbSplit");
            Assert.IsType<BorderSample>(Shown());
            Assert.StartsWith("<Border", S("codeTb", "Text"));
            Assert.Equal("Visible Collapsed", S("rootSplit", "Visibility") + " " + S("rootTab", "Visibility"));
        }

        [Fact]
        public void PopupSampleStaysClosedBehindTheCodeTab()
        {
            Open(Url + "#Popup");
            Assert.Equal(true, d.Get("rootPopup", "IsOpen"));
            d.Run("click rbTab");
            // With the XAML tab selected, reloading Popup leaves it closed; it opens again only
            // when the Demo tab is selected.
            d.Run("select rootTab XAML");
            d.Run("select lbMenu Slider");
            d.Run("select lbMenu Popup");
            Assert.Equal(false, d.Get("rootPopup", "IsOpen"));
            d.Run("select rootTab Demo");
            Assert.Equal(true, d.Get("rootPopup", "IsOpen"));
        }

        [Fact]
        public void UnknownOrBrokenSampleIsReportedInBothViews()
        {
            Open(Url + "#HyperlinkButton");
            // No ComboBoxSample class exists, so both views show the find error while fragment and
            // title change and the menu keeps HyperlinkButton.
            Assert.Contains("[url] #ComboBox", d.Run("click comboBoxLink"));
            string message = "Failed to find SilverlightControlDemoPage.ComboBoxSample!";
            Assert.Equal(message, S("codeTb", "Text"));
            Assert.Equal(message, S("tabCodeTb", "Text"));
            Assert.Equal(message, S("demoTab", "Content.Children[0]"));
            Assert.Equal("ComboBox", Fragment);
            Assert.Equal("ComboBox Demonstration", S("demoTitle", "Text"));
            Assert.Equal("HyperlinkButton", S("lbMenu", "SelectedItem"));

            object page = Shown("content");
            // Calls the private loader directly with All, which fails inside the sample page; the
            // title is updated regardless.
            typeof(SamplePage).GetMethod("FindAndLoadExample", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new[] { "All" });
            Assert.StartsWith("Failed to load SilverlightControlDemoPage.AllSample! (NullReferenceException: ", S("tabCodeTb", "Text"));
            Assert.Equal("All Demonstration", S("demoTitle", "Text"));
        }

        /// <summary>
        /// With name empty, path is read below the sample's Content in demoGrid; otherwise from the
        /// named element.
        /// </summary>
        [Theory]
        [InlineData("ToggleButton", "<ToggleButton Content=", "toggleRed", "IsThreeState", "True")]
        [InlineData("CheckBox", "<CheckBox Content=", "checkRed", "IsThreeState", "True")]
        [InlineData("RadioButton", "<RadioButton Content=", "radioDisabled", "IsEnabled", "False")]
        [InlineData("Border", "<Border BorderThickness=\"1\" BorderBrush=\"Black", "", "Children[1].BorderBrush.Color", "#FFFF0000")]
        [InlineData("Image", "<Image Source=", "", "Children[1].Height", "175")]
        [InlineData("TextBlock", "<TextBlock Text=\"TextBlock\"/>", "", "Children[3].FontSize", "20")]
        [InlineData("StackPanel", "<Border BorderThickness=\"1\"", "", "Child.Children[1].Orientation", "Horizontal")]
        [InlineData("Grid", "<Grid>", "", "ColumnDefinitions[1].Width", "100")]
        [InlineData("GridSplitter", "<Grid>", "horizontalSplitter", "ShowsPreview", "True")]
        [InlineData("ScrollViewer", "<ScrollViewer ", "", "Children.Count", "4")]
        [InlineData("TreeView", "\n// need to declare", "treeView", "Items[2].IsExpanded", "True")]
        public void ShowOnlySampleShowsItsControlsAndXaml(string sample, string code, string name, string path, string expected)
        {
            Open(Url);
            d.Run("select lbMenu " + sample);
            Assert.StartsWith(code, S("codeTb", "Text"));
            // The sample class name is the menu name plus Sample.
            Assert.Equal(sample + "Sample", Shown().GetType().Name);
            Assert.Equal(expected, name == "" ? S("demoGrid", "Children[0].Content." + path) : S(name, path));
        }

        [Fact]
        public void GridSamplesShowMarkupThatLoads()
        {
            Open(Url);
            Grid[] grids = new[] { "Grid", "GridSplitter" }.Select(sample =>
            {
                d.Run("select lbMenu " + sample);
                // The shown Grid markup declares no namespaces, so they are added to the root tag
                // before parsing it back into a Grid.
                return (Grid)System.Windows.Markup.XamlReader.Load(S("codeTb", "Text").Replace("<Grid>",
                    "<Grid xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:c=\"clr-namespace:System.Windows.Controls\">"));
            }).ToArray();
            Assert.Equal(100.0, grids[0].RowDefinitions[1].Height.Value);
            Assert.Equal(5.0, grids[1].RowDefinitions[1].Height.Value);
            Assert.Equal(System.Windows.HorizontalAlignment.Stretch, ((GridSplitter)grids[1].Children[5]).HorizontalAlignment);
        }

        [Fact]
        public void ShowOnlySampleControlsAnswerTheUser()
        {
            Open(Url + "#ToggleButton");
            // toggleRed is three-state, so clicks cycle True, null, False.
            foreach (string expected in new[] { "True", "null", "False" })
            {
                d.Run("click toggleRed");
                Assert.Equal(expected, S("toggleRed", "IsChecked"));
            }
            d.Run("select lbMenu RadioButton");
            d.Run("click radioDefault");
            d.Run("click radioImage");
            Assert.Equal(false, d.Get("radioDefault", "IsChecked"));
            d.Run("select lbMenu GridSplitter");
            d.Run("drag horizontalSplitter 0 20");
            // The test expects a 20-pixel drag to leave the first row at 120.
            Assert.Equal("120", S("horizontalSplitter", "Parent.RowDefinitions[0].Height"));
            d.Run("select lbMenu TreeView");
            // Item 2.1 stays hidden until item 2 is expanded with the Add key.
            Assert.False(Has(d.Run("show treeView"), "    TreeViewItem Header=\"TreeViewItem 2.1\""));
            d.Run("select treeView TreeViewItem 2 (deep nested)");
            d.Run("key treeView Add");
            Assert.Equal(true, d.Get("treeView", "Items[1].IsExpanded"));
            Assert.True(Has(d.Run("show treeView"), "    TreeViewItem Header=\"TreeViewItem 2.1\""));
        }

        [Fact]
        public void EverySampleOpensFromTheMenu()
        {
            Open(Url);
            // After skipping the first two items, 33 entries must each open a sample with its
            // title and code and no failure text.
            string[] names = ((ListBox)d.Find("lbMenu")).Items.Cast<TextBlock>().Select(t => t.Text).Skip(2).ToArray();
            Assert.Equal(33, names.Length);
            foreach (string name in names)
            {
                d.Run("select lbMenu " + name);
                Assert.Equal(name + " Demonstration", S("demoTitle", "Text"));
                Assert.IsAssignableFrom<ISampleContent>(Shown());
                Assert.DoesNotContain("Failed to", S("codeTb", "Text"));
            }
            // No sample may raise an unhandled error or message box while the whole menu is
            // walked.
            Assert.False(Has(d.Output, "[unhandled]") || Has(d.Output, "[messagebox]"));
        }
    }
}
