/*
 * Drives the DataGrid sample through a PluginDriver with text commands ("select", "set", "click",
 * "type", "key", "show"), then reads control properties back with Get and checks them. Most tests
 * start through Open, which selects a tab before running their own commands; OpenNew also loads
 * items on the Add New Row tab, and Run chains further commands onto the same driver. Rows parses
 * the "show" dump into one string of cell values per top-level row. The tests near the end build
 * NewItemListCollectionView directly over item lists and record its CollectionChanged events
 * through Changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PluginHost;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// The DataGrid sample's jobs, driven as the user does; the new-item view and grid validation under them.
    /// </summary>
    public class DataGridTests
    {
        static PluginDriver Open(string tab, params string[] commands)
        {
            PluginDriver driver = new PluginDriver();
            // The driver starts at the test page with a fragment that names the sample, and every
            // helper below runs against this one instance.
            driver.Start("http://localhost/TestPage.html#DataGrid");
            // The tab selection runs first, so each caller's commands find that tab's controls.
            return Run(driver, new[] { "select tabControl " + tab }.Concat(commands).ToArray());
        }

        // The Add New Row tab with COUNT items loaded, then the commands.
        static PluginDriver OpenNew(int count, params string[] commands)
        {
            // The count is typed before the load button is clicked; as
            // NonDigitCountsAndIndexesAreIgnored shows, a non-digit count loads nothing.
            return Run(Open("Add New Row", "set txtItemsCountForAddNewRow Text " + count, "click btnGetItemsForAddNewRow"), commands);
        }

        static PluginDriver Run(PluginDriver driver, params string[] commands)
        {
            foreach (string command in commands)
            {
                driver.Run(command);
            }
            return driver;
        }

        // The shown rows of a grid, one string of cell values each.
        static List<string> Rows(PluginDriver driver, string grid)
        {
            // Only lines indented exactly two spaces are kept, so rows of grids nested deeper in
            // the dump (six spaces, as in MouseWheelItemsWithNestedGrids) are left out. "Cells="
            // is six characters, so +7 also skips the opening quote, and TrimEnd drops the closing
            // one.
            return driver.Run("show " + grid).Where(l => l.StartsWith("  DataGridRow")).Select(l => l.Substring(l.IndexOf("Cells=") + 7).TrimEnd('"')).ToList();
        }

        const string StarGrid = "dataGridForStartColumns";
        const string NewGrid = "dataGridForAddNewRow";

        static string Text(PluginDriver driver, string name)
        {
            return (string)driver.Get(name, "Text");
        }

        static IList<string> Show(PluginDriver driver)
        {
            return driver.Run("show " + NewGrid);
        }

        static object Star(PluginDriver driver, string path)
        {
            return driver.Get(StarGrid, path);
        }

        static object New(PluginDriver driver, string path)
        {
            return driver.Get(NewGrid, path);
        }

        [Fact]
        public void RowDetailsOfSelectedRow()
        {
            PluginDriver driver = Open("Basic DataGrid", "select DataGrid #2");
            IList<string> shown = driver.Run("show DataGrid");
            Assert.Single(shown, l => l.Contains("I am a row detail!"));
            int details = shown.ToList().FindIndex(l => l.Contains("Here is some data: "));
            // The two lines after the "Here is some data: " line are read, and Split('"')[1] takes
            // the first quoted value on each.
            Assert.Equal(new[] { "Cyril", "Clark" }, shown.Skip(details + 1).Take(2).Select(l => l.Split('"')[1]));
        }

        [Fact]
        public void CellEditCommitsOnEnterAndEscapeCancels()
        {
            // Enter commits the FirstName edit, while Escape drops the pending Rating of 61, so
            // the row keeps its Rating of 74.
            PluginDriver driver = Open("Basic DataGrid", "select DataGrid #2", "type DataGrid FirstName=Zora", "key DataGrid Enter", "type DataGrid Rating=61", "key DataGrid Escape");
            Assert.StartsWith("Zora | Clark | #FF008000 | 74 |", Rows(driver, "DataGrid")[2]);
            Assert.Equal(new object[] { "Zora", 74 }, new[] { driver.Get("DataGrid", "SelectedItem.FirstName"), driver.Get("DataGrid", "SelectedItem.Rating") });
        }

        [Fact]
        public void HeaderClicksSortAscendingThenDescending()
        {
            PluginDriver driver = Open("Basic DataGrid", "click DataGrid/FirstName", "click DataGrid/FirstName");
            // Each row is split on " | " and its first cell, the first name, is kept.
            Func<string> names = () => string.Join(",", Rows(driver, "DataGrid").Select(r => r.Split(" | ")[0]));
            Assert.Equal("Jonas,Ines,Hugo,Greta,Felix,Elena,Dana,Cyril,Bruno,Alba", names());
            // After a click on another column, the next click on FirstName sorts ascending again
            // rather than carrying on from descending.
            Run(driver, "click DataGrid/Rating", "click DataGrid/FirstName");
            Assert.Equal("Alba,Bruno,Cyril,Dana,Elena,Felix,Greta,Hugo,Ines,Jonas", names());
        }

        [Fact]
        public void LoadMovesFirstFiveToTheEnd()
        {
            PluginDriver driver = Open("Star Columns", "click btnGetItemsForStarColumns");
            List<string> rows = Rows(driver, StarGrid);
            Assert.Equal(100, rows.Count);
            // Felix is the sixth name in alphabetical order, so a first row of Felix shows the
            // first five items were moved to the end.
            Assert.Equal("Felix | Fisher | Felix Fisher, 125 River Way | 02/25/2010 00:00:00 | True | 1234123", rows[0]);
        }

        [Fact]
        public void ColumnSizingAndCurrentCell()
        {
            // The LastName column is expected to report a star width of 2, a minimum of 20 and no
            // maximum.
            PluginDriver driver = Open("Star Columns", "click btnGetItemsForStarColumns", "select lbColumns LastName");
            Assert.Equal(DataGridLengthUnitType.Star, driver.Get("cboUnitType", "SelectedItem"));
            Assert.Equal(new[] { "2", "20", "Infinity" }, new[] { Text(driver, "txtValue"), Text(driver, "txtMinWidth"), Text(driver, "txtMaxWidth") });
            Assert.Equal(true, driver.Get("cbCanUserResize", "IsChecked"));

            // With "#", the argument is an index. Entry 0 of lbColumns stands for the grid as a
            // whole, and columns follow it, which is why six columns give seven entries (eight
            // after AddColumnAtDisplayIndex).
            driver.Run("select lbColumns #0");
            Assert.Equal(DataGridLengthUnitType.Auto, driver.Get("cboUnitType", "SelectedItem"));
            Assert.Equal("1", Text(driver, "txtValue"));

            // Without "#", the argument is a cell value rather than an index, and the test expects
            // lbColumns to follow that cell's column, Rating.
            driver.Run("select dataGridForStartColumns 22");
            Assert.Equal("Rating", driver.Get("lbColumns", "SelectedItem.Header"));
        }

        [Fact]
        public void SetColumnWidth()
        {
            PluginDriver driver = Open("Star Columns", "select lbColumns FirstName", "select cboUnitType Pixel", "set txtValue Text 150", "click btnSetColumnWidth");
            // A blank value followed by another click leaves the 150-pixel width in place, so
            // empty input is ignored here.
            Run(driver, "set txtValue Text ", "click btnSetColumnWidth");
            DataGridLength width = (DataGridLength)Star(driver, "Columns[0].Width");
            Assert.Equal(new object[] { 150.0, DataGridLengthUnitType.Pixel, 150.0 }, new object[] { width.Value, width.UnitType, width.DisplayValue });

            // Entry 0 sends the width to the grid's ColumnWidth instead, and a star width of 80
            // prints as "80*".
            Run(driver, "select lbColumns #0", "set txtValue Text 80", "select cboUnitType Star", "click btnSetColumnWidth");
            Assert.Equal("80*", Star(driver, "ColumnWidth").ToString());
        }

        [Fact]
        public void MaxAndMinWidth()
        {
            PluginDriver driver = Open("Star Columns", "select lbColumns FirstName", "set txtMaxWidth Text 150", "click btnMaxWidth", "set txtMinWidth Text 30", "click btnMinWidth");
            Assert.Equal(150.0, Star(driver, "Columns[0].MaxWidth"));
            Assert.Equal(30.0, Star(driver, "Columns[0].MinWidth"));

            // Through entry 0, the maximum goes to the grid's MaxColumnWidth rather than to a
            // column.
            Run(driver, "select lbColumns #0", "set txtMaxWidth Text 500", "click btnMaxWidth");
            Assert.Equal(500.0, Star(driver, "MaxColumnWidth"));
        }

        [Fact]
        public void AddColumnAtDisplayIndex()
        {
            // txtAddColumn is left unset, and the new column is expected at display index 0. It is
            // appended as Columns[6], and the former first column shifts to display index 1; a
            // Pixel width of 50 prints as plain "50".
            PluginDriver driver = Open("Star Columns", "set txtValue Text 50", "select cboUnitType Pixel", "click btnAddColumn");
            Assert.Equal(new object[] { "column1", 0, 1 }, new[] { Star(driver, "Columns[6].Header"), Star(driver, "Columns[6].DisplayIndex"), Star(driver, "Columns[0].DisplayIndex") });
            Assert.Equal("50", Star(driver, "Columns[6].Width").ToString());
            Assert.Equal(8, driver.Get("lbColumns", "Items.Count"));
        }

        [Fact]
        public void RemoveColumnByDisplayIndex()
        {
            // Removing display index 2 drops FullAddress, so RenewalDate moves up to index 2.
            // Index 9 is out of range, so the second removal changes nothing and five columns
            // remain.
            PluginDriver driver = Open("Star Columns", "set txtRemoveColumn Text 2", "click btnRemoveColumn", "set txtRemoveColumn Text 9", "click btnRemoveColumn");
            Assert.Equal(5, Star(driver, "Columns.Count"));
            Assert.Equal("RenewalDate", Star(driver, "Columns[2].Header"));
            Assert.Equal(6, driver.Get("lbColumns", "Items.Count"));
        }

        [Fact]
        public void FrozenColumns()
        {
            PluginDriver driver = Open("Star Columns", "set txtFrozenColumn Text 2", "click btnFrozen");
            Assert.Equal(2, Star(driver, "FrozenColumnCount"));
            // Unlike the width box, a blank frozen count is applied: it resets FrozenColumnCount
            // to 0.
            Run(driver, "set txtFrozenColumn Text ", "click btnFrozen");
            Assert.Equal(0, Star(driver, "FrozenColumnCount"));
        }

        [Fact]
        public void GridFlowDirection()
        {
            // One click turns the grid to RightToLeft, and the text box echoes the new direction.
            PluginDriver driver = Open("Star Columns", "click btnFlowDirection");
            Assert.Equal("RightToLeft", Text(driver, "txtFlowDirection"));
            Assert.Equal(FlowDirection.RightToLeft, Star(driver, "FlowDirection"));
        }

        [Fact]
        public void ResizeAndVisibilityBoxes()
        {
            PluginDriver driver = Open("Star Columns", "click btnGetItemsForStarColumns", "select lbColumns LastName", "click cbCanUserResize", "click cbVisibility");
            Assert.Equal(false, Star(driver, "Columns[1].CanUserResize"));
            Assert.Equal(Visibility.Collapsed, Star(driver, "Columns[1].Visibility"));
            // With LastName collapsed, the first row goes straight from the first name to the
            // address.
            Assert.StartsWith("Felix | Felix Fisher, ", Rows(driver, StarGrid)[0]);

            // Through entry 0, the same check boxes act on grid-level properties, and resizing is
            // turned off for all columns.
            Run(driver, "select lbColumns #0", "click cbCanUserResize", "click cbVisibility");
            Assert.Equal(false, Star(driver, "CanUserResizeColumns"));
            Assert.Equal(Visibility.Visible, Star(driver, "Visibility"));
        }

        [Fact]
        public void GridHeadersVisibility()
        {
            PluginDriver driver = Open("Star Columns", "select cboDGHeadersVisibility All", "click btnDGHeadersVisibility");
            Assert.Equal(DataGridHeadersVisibility.All, Star(driver, "HeadersVisibility"));
        }

        [Fact]
        public void PrintColumnSummary()
        {
            // The button is addressed by its caption rather than by a name.
            PluginDriver driver = Open("Star Columns", "click Print column summary");
            string[] lines = Text(driver, "printTextBox").Split('\n');
            // An IndexOf of 0 means the second line starts with the LastName column's star
            // summary, which matches the value of 2 seen in ColumnSizingAndCurrentCell.
            Assert.Equal(new[] { 7, 0 }, new[] { lines.Length, lines[1].IndexOf("column 1: Star, value 2, ") });
            Assert.Equal("column 0: Pixel, value 200, desired 200, display 200", lines[0]);
        }

        [Fact]
        public void UnboundedStarColumnIs10000Pixels()
        {
            // A star column with no bound on its width is expected to report a display width of
            // 10000 pixels.
            PluginDriver driver = Open("Star Columns - Infinite");
            Assert.Equal("10000 pixels", Text(driver, "tbDisplayWidthOfDG"));
        }

        [Fact]
        public void RowCopyLoad()
        {
            PluginDriver driver = Open("Row Copy", "click btnGetItemsForRowCopy");
            Assert.Equal(100, Rows(driver, "dataGridForRowCopy").Count);
        }

        [Fact]
        public void CopyFollowsTheClipboardMode()
        {
            PluginDriver driver = Open("Row Copy", "click btnGetItemsForRowCopy", "select dataGridForRowCopy #1", "key dataGridForRowCopy Ctrl+C", "key txtOutput Ctrl+V");
            // Cells are separated by tabs and the row ends with CRLF. The second field is the
            // address rather than the last name, because column 1's clipboard binding starts on
            // FullAddress (see LastNameClipboardBinding).
            string row = "Bruno\tBruno Baker, 105 Oak Avenue\tBruno Baker, 105 Oak Avenue\t01/12/2010 00:00:00\tTrue\t37\r\n";
            Assert.Equal(row, Text(driver, "txtOutput"));

            driver.Run("click toggleButton");
            Assert.Equal("ClipboardCopyMode = IncludeHeader", driver.Get("toggleButton", "Content"));
            Run(driver, "set txtOutput Text ", "select dataGridForRowCopy #1", "key dataGridForRowCopy Ctrl+C", "key txtOutput Ctrl+V");
            // In IncludeHeader mode, the header line comes before the same row text.
            Assert.Equal("FirstName\tLastName\tFullAddress\tRenewalDate\tIsRegistered\tRating\r\n" + row, Text(driver, "txtOutput"));
        }

        [Fact]
        public void CopyKeyIsTimedUnlessHandled()
        {
            PluginDriver driver = Open("Row Copy", "click btnGetItemsForRowCopy", "select dataGridForRowCopy #1", "key dataGridForRowCopy Ctrl+C");
            string time = Text(driver, "timeText");
            Assert.EndsWith(" milliseconds", time);
            // The time is parsed with the invariant culture so the decimal separator does not
            // depend on the machine; the range only checks that it is a plausible count.
            Assert.InRange(double.Parse(time.Split(' ')[0], CultureInfo.InvariantCulture), 0, 10000);

            // With IsHandled checked, a different row and the Insert key leave the cleared time
            // box empty, so a handled key is not timed.
            Run(driver, "click cbIsHandledSetToTrue", "set timeText Text ", "select dataGridForRowCopy #2", "key dataGridForRowCopy Insert");
            Assert.Equal("", Text(driver, "timeText"));
        }

        [Fact]
        public void LastNameClipboardBinding()
        {
            const string Path = "Columns[1].ClipboardContentBinding.Path.Path";
            PluginDriver driver = Open("Row Copy", "click btnSetSelectedColumnAsLastNameClipboardContentBinding");
            // Before any items are loaded, the button leaves the binding on FullAddress.
            Assert.Equal("FullAddress", driver.Get("dataGridForRowCopy", Path));
            // Selecting the cell with value 37, which lies in the Rating column, makes the button
            // copy that column's binding path into the LastName column.
            Run(driver, "click btnGetItemsForRowCopy", "select dataGridForRowCopy 37", "click btnSetSelectedColumnAsLastNameClipboardContentBinding");
            Assert.Equal("Rating", driver.Get("dataGridForRowCopy", Path));
        }

        [Theory]
        [InlineData("Row Copy", "btnPutDataGridIntoScrollViewerForRowCopy", "dataGridForRowCopy", "scrollViewForRowCopy", "panelRowCopy")]
        [InlineData("MouseWheel", "btnPutDataGridIntoScrollViewer", "dataGridForMouseWheel", "scrollViewForMouseWheel", "panelMouseWheel")]
        public void ScrollViewerWrap(string tab, string button, string grid, string scrollViewer, string panel)
        {
            // One click wraps the grid in a named ScrollViewer 400 high in grid row 1; a second
            // click puts it back in its panel. The button caption flips each time.
            PluginDriver driver = Open(tab, "click " + button);
            ScrollViewer viewer = (ScrollViewer)driver.Get(grid, "Parent");
            Assert.Equal(new object[] { scrollViewer, 400.0, 1 }, new object[] { viewer.Name, viewer.Height, Grid.GetRow(viewer) });
            Assert.Equal("Put DataGrid Out Of ScrollViewer", driver.Get(button, "Content"));

            driver.Run("click " + button);
            Assert.Equal(panel, driver.Get(grid, "Parent.Name"));
            Assert.Equal("Put DataGrid Into ScrollViewer", driver.Get(button, "Content"));
        }

        [Fact]
        public void MouseWheelItemsWithNestedGrids()
        {
            PluginDriver driver = Open("MouseWheel", "set txtItemsCountForMouseWheel Text 3", "click btnGetItemsForMouseWheel", "select dataGridForMouseWheel #1");
            Assert.Equal(3, Rows(driver, "dataGridForMouseWheel").Count);
            // Rows of the nested grids appear six spaces deep; Rows skips them, which is why the
            // count above is 3.
            Assert.Equal(20, driver.Run("show dataGridForMouseWheel").Count(l => l.StartsWith("      DataGridRow")));
        }

        [Fact]
        public void FlowDirectionAndScrollBar()
        {
            PluginDriver driver = Open("MouseWheel", "select cboFlowDirection RightToLeft", "click btnSetFlowDirection", "select cboScrollBarVisibilities Hidden", "click btnSetVerticalScrollbar");
            Assert.Equal(FlowDirection.RightToLeft, driver.Get("dataGridForMouseWheel", "FlowDirection"));
            Assert.Equal(ScrollBarVisibility.Hidden, driver.Get("dataGridForMouseWheel", "VerticalScrollBarVisibility"));
        }

        [Fact]
        public void LoadAddNewRowItems()
        {
            PluginDriver driver = OpenNew(20);
            // Loading items enables the grouping box and the placeholder-position button.
            Assert.Equal(new object[] { true, true }, new[] { driver.Get("groupingBox", "IsEnabled"), driver.Get("btnSetNewItemPlaceholderPosition", "IsEnabled") });
            List<string> rows = Rows(driver, NewGrid);
            // The 21st row is the new-item placeholder, whose four cells are empty.
            Assert.Equal(21, rows.Count);
            Assert.Equal(new[] { "lower 7 | UPPER 7 | 2 | -7", " |  |  | " }, new[] { rows[7], rows[20] });
        }

        [Fact]
        public void EditShowsErrorsAndEscapeRestores()
        {
            PluginDriver driver = OpenNew(20, "select dataGridForAddNewRow #7", "type dataGridForAddNewRow LowercaseString=Lower 7", "key dataGridForAddNewRow Enter");
            // The first "show" line describes the grid, and it carries the property error as soon
            // as "Lower 7" is committed.
            Assert.Contains("Errors=\"Uppercase letters are not allowed.\"", Show(driver)[0]);
            Run(driver, "type dataGridForAddNewRow Positive=-3", "type dataGridForAddNewRow Negative=4", "type dataGridForAddNewRow Uppercase=upper", "key dataGridForAddNewRow Enter");
            // After four bad values, ValidationErrors lists one message per property, in column
            // order.
            Assert.Equal(new[] { Item.LowercaseStringError, Item.UppercaseStringError, Item.PositiveIntError, Item.NegativeIntError }, (IEnumerable<string>)New(driver, "ValidationErrors"));

            driver.Run("key dataGridForAddNewRow Escape");
            // Escape restores every original value of row 7 and clears the errors from the grid
            // line.
            Assert.Equal("lower 7 | UPPER 7 | 2 | -7", Rows(driver, NewGrid)[7]);
            Assert.DoesNotContain("Errors=", Show(driver)[0]);
        }

        [Fact]
        public void NewItemGoesToItsSortedPlace()
        {
            // With five items, "#5" selects the placeholder row, and typing into it starts a new
            // item with default values "", 0 and -1.
            PluginDriver driver = OpenNew(5, "click sortingBox",
                "select dataGridForAddNewRow #5", "type dataGridForAddNewRow Lowercase=lower 35");
            Assert.Equal("lower 35 |  | 0 | -1", Rows(driver, NewGrid)[5]);
            driver.Run("key dataGridForAddNewRow Enter");
            List<string> rows = Rows(driver, NewGrid);
            // The sort is descending on strings, not numbers, so "lower 35" falls between "lower
            // 4" and "lower 3" once Enter commits it.
            Assert.Equal(new[] { "lower 4", "lower 35", "lower 3" }, rows.Take(3).Select(r => r.Split(" | ")[0]));
        }

        [Fact]
        public void GroupAndSort()
        {
            PluginDriver driver = OpenNew(20, "click sortingBox");
            List<string> sorted = Rows(driver, NewGrid).Select(r => r.Split(" | ")[0]).ToList();
            Assert.Equal(new[] { "lower 9", "lower 8" }, sorted.Take(2));
            // String order again: "lower 2" sorts above "lower 19" in descending order.
            Assert.Equal(new[] { "lower 2", "lower 19" }, sorted.Skip(7).Take(2));
            // The final empty value belongs to the placeholder row, which stays last.
            Assert.Equal(new[] { "lower 10", "lower 1", "lower 0", "" }, sorted.Skip(17));

            driver.Run("click groupingBox");
            // Grouping is on the third cell, PositiveInt, and the group for 4 comes first.
            Assert.Equal(new[] { "4", "4", "4", "4", "3" }, Rows(driver, NewGrid).Take(5).Select(r => r.Split(" | ")[2]));
            Assert.Equal("lower 9 | UPPER 9 | 4 | -9", Rows(driver, NewGrid)[0]);

            // Turning both sorting and grouping off returns the items to load order.
            Run(driver, "click sortingBox", "click groupingBox");
            Assert.Equal("lower 1 | UPPER 1 | 1 | -1", Rows(driver, NewGrid)[1]);
        }

        [Fact]
        public void ReadOnlyAndDetails()
        {
            PluginDriver driver = OpenNew(4, "click isReadOnlyBox", "select dataGridForAddNewRow #1");
            Assert.Equal(true, New(driver, "IsReadOnly"));
            // On a read-only grid, the driver answers a typed edit with an error line instead of
            // changing the cell.
            Assert.StartsWith("[error] cannot edit", driver.Run("type dataGridForAddNewRow Lowercase=x")[0]);

            driver.Run("click detailsBox");
            IList<string> shown = Show(driver);
            // With details shown, each of the four rows has a detail line, and row 3's detail
            // shows its uppercase value.
            Assert.Equal(4, shown.Count(l => l.Contains("\"Item: LowercaseString = \"")));
            Assert.Contains(shown, l => l.EndsWith("TextBlock Text=\"UPPER 3\""));

            driver.Run("click detailsBox");
            // Turning details off again leaves the four detail panels collapsed rather than
            // removed.
            Assert.Equal(4, Show(driver).Count(l => l.Contains("StackPanel Visibility=\"Collapsed\"")));
        }

        /// <summary>
        /// Matches the text that the placeholder style puts in the new-item row.
        /// </summary>
        static readonly Predicate<string> AddNewItem = l => l.Contains("\"add new item...\"");

        [Fact]
        public void PlaceholderStyleAndPosition()
        {
            PluginDriver driver = OpenNew(2, "click placeholderStyleBox");
            Assert.Contains(Show(driver), AddNewItem);

            Run(driver, "select cboNewItemPlaceholderPositions None", "click btnSetNewItemPlaceholderPosition");
            // Position None removes the placeholder row, which leaves only the two items.
            Assert.Equal(2, Rows(driver, NewGrid).Count);
            Run(driver, "select cboNewItemPlaceholderPositions AtEnd", "click btnSetNewItemPlaceholderPosition");
            Assert.Contains(Show(driver), AddNewItem);

            driver.Run("click placeholderStyleBox");
            Assert.DoesNotContain(Show(driver), AddNewItem);
            // Turning the style off removes its text, but the placeholder row stays, giving three
            // rows.
            Assert.Equal(3, Rows(driver, NewGrid).Count);
        }

        [Fact]
        public void NonDigitCountsAndIndexesAreIgnored()
        {
            // Each input contains a character other than a digit ("1x", "12.5", "-3", "a", a blank
            // or a space), so each is expected to change nothing.
            PluginDriver driver = Open("Star Columns", "set txtItemsCountForStarColumns Text 1x", "click btnGetItemsForStarColumns",
                "select lbColumns FirstName", "set txtMaxWidth Text 12.5", "click btnMaxWidth", "set txtMinWidth Text -3", "click btnMinWidth",
                "set txtAddColumn Text ", "click btnAddColumn", "set txtRemoveColumn Text a", "click btnRemoveColumn",
                "select tabControl Add New Row", "set txtItemsCountForAddNewRow Text  ", "click btnGetItemsForAddNewRow");
            // Expected: no items on either grid, FirstName's maximum still infinite and its
            // minimum still 20, six columns, and grouping still disabled.
            Assert.Equal(new object[] { null, double.PositiveInfinity, 20.0, 6, null, false }, new[] { Star(driver, "ItemsSource"),
                Star(driver, "Columns[0].MaxWidth"), Star(driver, "Columns[0].MinWidth"), Star(driver, "Columns.Count"), New(driver, "ItemsSource"), driver.Get("groupingBox", "IsEnabled") });
            // Bad input must not surface as an unhandled exception in the driver's output.
            Assert.DoesNotContain(driver.Output, l => l.StartsWith("[unhandled]"));
        }

        [Fact]
        public void GridCommitsNoRowWithErrors()
        {
            PluginDriver driver = OpenNew(20, "select dataGridForAddNewRow #7", "type dataGridForAddNewRow Lowercase=upper 7");
            // Before Enter, the lowercase text raises no error.
            Assert.Empty((IList)New(driver, "ValidationErrors"));
            Run(driver, "key dataGridForAddNewRow Enter", "select dataGridForAddNewRow #3");
            // On commit, an item-level error appears, and the selection stays on row 7 because the
            // row cannot be left.
            Assert.Equal(new object[] { Item.ObjectStringError, 7 }, new[] { ((IList)New(driver, "ValidationErrors"))[0], New(driver, "SelectedIndex") });

            // With the string fixed, the unparsable Negative value still blocks the commit, so the
            // selection stays on row 7.
            Run(driver, "type dataGridForAddNewRow Lowercase=lower 70", "type dataGridForAddNewRow Negative=abc", "key dataGridForAddNewRow Enter", "select dataGridForAddNewRow #3");
            Assert.Equal(7, New(driver, "SelectedIndex"));
            Run(driver, "type dataGridForAddNewRow Negative=-8", "key dataGridForAddNewRow Enter", "select dataGridForAddNewRow #3");
            // Once every value is valid, the row commits and the selection moves to row 3.
            Assert.Equal(3, New(driver, "SelectedIndex"));
            Assert.Equal("lower 70 | UPPER 7 | 2 | -8", Rows(driver, NewGrid)[7]);
        }

        static List<string> Changes(NewItemListCollectionView view)
        {
            List<string> changes = new List<string>();
            // Remove events have a NewStartingIndex of -1, so the old index is recorded for them
            // instead.
            view.CollectionChanged += (s, e) => changes.Add(e.Action + " " + (e.NewStartingIndex >= 0 ? e.NewStartingIndex : e.OldStartingIndex));
            return changes;
        }

        static IEnumerable<string> Lower(NewItemListCollectionView view)
        {
            return view.OfType<Item>().Select(i => i.LowercaseString);
        }

        static IEnumerable<int> Positive(NewItemListCollectionView view)
        {
            return view.OfType<Item>().Select(i => i.PositiveInt);
        }

        static List<IdeiIeoItem> Words(params string[] words)
        {
            // Each item gets its word and an uppercase copy; the remaining constructor values are
            // the same for every item.
            return words.Select(w => new IdeiIeoItem(w, w.ToUpperInvariant(), -1, 0)).ToList();
        }

        [Fact]
        public void ViewSortsStringsByItsCulture()
        {
            NewItemListCollectionView view = new NewItemListCollectionView(Words("zebra", "ärm", "lower 10", "lower 9"));
            view.SortDescriptions.Add(new SortDescription("LowercaseString", ListSortDirection.Ascending));
            // Under the view's starting culture, "ärm" sorts first. The strings are compared as
            // text, so "lower 10" comes before "lower 9".
            Assert.Equal(new[] { "ärm", "lower 10", "lower 9", "zebra" }, Lower(view));

            view.Culture = new CultureInfo("sv-SE");
            // Setting Culture re-sorts the view at once, and Swedish rules put "ä" after "z".
            Assert.Equal(new[] { "lower 10", "lower 9", "zebra", "ärm" }, Lower(view));
        }

        [Fact]
        public void ViewGroupsAndMovesAnEditedItem()
        {
            NewItemListCollectionView view = new NewItemListCollectionView(new IdeiIeoItemList(7));
            view.GroupDescriptions.Add(new PropertyGroupDescription("PositiveInt"));
            Assert.Equal(new[] { 0, 0, 1, 1, 2, 3, 4 }, Positive(view));

            List<string> changes = Changes(view);
            // Element 2 is in the group for 1. After it is edited to 4, the view raises Remove at
            // 2 and Add at 6, moving it to the end of the last group.
            Item moved = (Item)view.Cast<object>().ElementAt(2);
            view.EditItem(moved);
            moved.PositiveInt = 4;
            view.CommitEdit();
            Assert.Equal(new[] { "Remove 2", "Add 6" }, changes);
            Assert.Equal(new[] { 0, 0, 1, 2, 3, 4, 4 }, Positive(view));
            Assert.Same(moved, view.Cast<object>().ElementAt(6));
        }

        [Fact]
        public void ViewAddsCommitsAndCancelsNewItems()
        {
            IdeiIeoItemList list = new IdeiIeoItemList(3);
            NewItemListCollectionView view = new NewItemListCollectionView(list);
            view.SortDescriptions.Add(new SortDescription("NegativeInt", ListSortDirection.Descending));
            List<string> changes = Changes(view);

            // AddNew appends to the source list itself, and while the item is pending the view
            // keeps it at the end, index 3, unsorted.
            IdeiIeoItem added = Assert.IsType<IdeiIeoItem>(view.AddNew());
            Assert.Same(added, list[3]);
            Assert.Equal(3, view.IndexOf(added));
            view.CommitNew();
            // CommitNew moves the new item (-1) to its sorted place, which is ahead of the
            // existing -1, so it lands at index 1.
            Assert.Equal(new[] { "Add 3", "Remove 3", "Add 1" }, changes);
            Assert.Equal(new[] { 0, -1, -1, -2 }, view.Cast<object>().OfType<Item>().Select(i => i.NegativeInt));

            changes.Clear();
            object dropped = view.AddNew();
            view.CancelNew();
            Assert.Equal(new[] { "Add 4", "Remove 4" }, changes);
            // CancelNew raises Add then Remove at 4 and takes the item out of the source list.
            Assert.DoesNotContain(dropped, list);
            // The list holds four items but the view enumerates five entries; OfType<Item> above
            // skips the entries that are not items.
            Assert.Equal(5, view.Cast<object>().Count());

            view.EditItem(added);
            // While an item is being edited, the view does not allow a new item to be added.
            Assert.False(view.CanAddNew);
        }
    }
}
