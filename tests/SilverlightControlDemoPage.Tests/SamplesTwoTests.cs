/*
 * Drives the date, style, fluid list, media and text animation samples through a PluginDriver and
 * tests converters and the alignment icon directly. Open fixes the current culture to invariant so
 * date texts read the same on any machine, starts a fresh driver on the sample, and runs commands
 * without keeping their output. G reads a property path, S formats it as text through
 * PluginDriver.Format, and C reads the Color of a brush property; Styles opens the ImplicitStyles
 * sample with one click command per named button. The Fluid tests wait through Settle for parts
 * that the sample adds from pool timers, and the last tests build a converter and icons without
 * going through the driver.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using PluginHost;
using Xunit;
using Icon = SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses.TextAlignmentIcon;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>The Calendar, DatePicker, ImplicitStyles, ListBox - Fluid, MediaElement and TextAnimation samples, the converters and the alignment icon.</summary>
    public class SamplesTwoTests
    {
        PluginDriver d;

        void Open(string sample, params string[] commands)
        {
            // Invariant culture makes DateTime.ToString give the month/day/year text asserted
            // below.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            d = new PluginDriver();
            d.Start("http://localhost/TestPage.html#" + sample);
            Run(commands);
        }

        void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                d.Run(command);
            }
        }

        /// <summary>
        /// Each name becomes a click command run in order right after the sample opens; with no
        /// names the sample only opens.
        /// </summary>
        void Styles(params string[] clicked)
        {
            Open("ImplicitStyles", Array.ConvertAll(clicked, name => "click " + name));
        }

        object G(string name, string path)
        {
            return d.Get(name, path);
        }

        string S(string name, string path = "Content")
        {
            // path defaults to Content, the text of buttons and similar controls.
            return PluginDriver.Format(d.Get(name, path));
        }

        object C(string name, string path)
        {
            // Appends ".Color", so C("x", "Foreground") reads x.Foreground.Color.
            return d.Get(name, path + ".Color");
        }

        // ---- Calendar, DatePicker ----

        [Fact]
        public void CalendarShowsTheSelectedDate()
        {
            // A selected date appears in the text box, and setting it to null empties the text.
            Open("Calendar", "set cal SelectedDate 2024-03-15");
            Assert.Equal("03/15/2024 00:00:00", S("txtSelectedDate", "Text"));
            Run("set cal SelectedDate null");
            Assert.Equal("", S("txtSelectedDate", "Text"));
        }

        [Fact]
        public void CalendarShowsTheBrowsedMonth()
        {
            Open("Calendar");
            // DisplayDate starts at today and then follows a value set on the calendar.
            Assert.Equal(DateTime.Today.ToString(), S("txtDisplayDate", "Text"));
            Run("set cal DisplayDate 2024-04-01");
            Assert.Equal("04/01/2024 00:00:00", S("txtDisplayDate", "Text"));
        }

        [Fact]
        public void CalendarSelectionModeFollowsTheRadios()
        {
            Open("Calendar");
            // Each radio sets the matching SelectionMode; the MultiRange radio maps to the
            // MultipleRange value.
            foreach (string mode in new[] { "MultiRange", "None", "SingleRange", "SingleDate" })
            {
                Run("click rb" + mode);
                Assert.Equal(mode == "MultiRange" ? "MultipleRange" : mode, S("cal", "SelectionMode"));
            }
        }

        [Fact]
        public void CalendarBlacksOutPastDates()
        {
            // Ticking adds one blackout range and unticking removes it.
            Open("Calendar", "click chbxPastDateSelection");
            Assert.Equal(1, G("cal", "BlackoutDates.Count"));
            Run("click chbxPastDateSelection");
            Assert.Equal(0, G("cal", "BlackoutDates.Count"));
            // With a date already selected the box ends ticked yet no blackout range is added.
            Run("set cal SelectedDate 2024-03-15", "click chbxPastDateSelection");
            Assert.Equal(true, G("chbxPastDateSelection", "IsChecked"));
            Assert.Equal(0, G("cal", "BlackoutDates.Count"));
        }

        [Fact]
        public void CalendarRangeRefusesAStartAfterTheEnd()
        {
            // The end is set first so the start lies before it; a start after the end is refused,
            // leaving DisplayDateStart null and the picker's text empty.
            Open("Calendar", "set dpDisplayDateEnd SelectedDate 2024-06-01", "set dpDisplayDateStart SelectedDate 2024-01-01");
            Assert.Equal(new DateTime(2024, 1, 1), G("cal", "DisplayDateStart"));
            Run("set dpDisplayDateStart SelectedDate 2024-07-01");
            Assert.Null(G("cal", "DisplayDateStart"));
            Assert.Equal("", S("dpDisplayDateStart", "Text"));
        }

        [Fact]
        public void DatePickersMirrorEachOther()
        {
            // A date set in either picker is copied to the other and to the text box, and clearing
            // one clears the other and the text.
            Open("DatePicker", "set datePicker SelectedDate 2024-03-15");
            Assert.Equal(new DateTime(2024, 3, 15), G("datePickerLong", "SelectedDate"));
            Assert.Equal("03/15/2024 00:00:00", S("txtSelectedDate", "Text"));
            Run("set datePickerLong SelectedDate 2024-03-20");
            Assert.Equal(new DateTime(2024, 3, 20), G("datePicker", "SelectedDate"));
            Run("set datePickerLong SelectedDate null");
            Assert.Null(G("datePicker", "SelectedDate"));
            Assert.Equal("", S("txtSelectedDate", "Text"));
        }

        [Fact]
        public void DatePickersForbidPastDates()
        {
            // As in the calendar sample, ticking adds one blackout range, and with a date selected
            // the tick adds none.
            Open("DatePicker", "click chbxPastDateSelection");
            Assert.Equal(1, G("datePickerLong", "BlackoutDates.Count"));
            Run("click chbxPastDateSelection", "set datePicker SelectedDate 2024-03-15", "click chbxPastDateSelection");
            Assert.Equal(true, G("chbxPastDateSelection", "IsChecked"));
            Assert.Equal(0, G("datePickerLong", "BlackoutDates.Count"));
        }

        // ---- ImplicitStyles ----

        [Fact]
        public void AddedTextBlockTakesTheLeftPanelStyle()
        {
            // The added TextBlock takes the left panel's blue implicit style; after the second
            // click the panel holds 4 children.
            Styles("btnAddOrRemoveATextBlock");
            Assert.Equal("Another TextBlock", S("panelLeftInside", "Children[1]"));
            Assert.Equal(Colors.Blue, C("tbAdded", "Foreground"));
            Run("click btnAddOrRemoveATextBlock");
            Assert.Equal(4, G("panelLeftInside", "Children.Count"));
        }

        [Fact]
        public void TextBlockStyleIsRemovedAndAddedBack()
        {
            // Removing the TextBlock style turns the left text black and the button then offers to
            // add it back; clicking again restores blue.
            Styles("btnAddOrRemoveTextBlockStyle");
            Assert.Equal(Colors.Black, C("tbLeft", "Foreground"));
            Assert.Equal("Add TextBlock Style", S("btnAddOrRemoveTextBlockStyle"));
            Run("click btnAddOrRemoveTextBlockStyle");
            Assert.Equal(Colors.Blue, C("tbLeft", "Foreground"));
        }

        [Fact]
        public void ButtonStyleInTheLeftPanel()
        {
            // The left panel's button style gives a blue Background, and removing it leaves
            // Background null.
            Styles("btnAddOrRemoveButtonStyle");
            Assert.Equal(Colors.Blue, C("btnLeft", "Background"));
            Run("click btnAddOrRemoveButtonStyle");
            Assert.Null(G("btnLeft", "Background"));
        }

        [Fact]
        public void AddedRadioButtonTakesTheRightPanelStyle()
        {
            // The added RadioButton takes the right panel's yellow style; the second click leaves
            // 3 children.
            Styles("btnAddOrRemoveRadioButton");
            Assert.Equal("RadioButton(Right)", S("panelRightInside", "Children[3]"));
            Assert.Equal(Colors.Yellow, C("rbAdded", "Foreground"));
            Run("click btnAddOrRemoveRadioButton");
            Assert.Equal(3, G("panelRightInside", "Children.Count"));
        }

        [Fact]
        public void HyperlinkButtonStyleInTheRightPanel()
        {
            // The HyperlinkButton style in the right panel gives yellow, and removing it leaves
            // Background null.
            Styles("btnAddOrRemoveHyperlinkButtonStyle");
            Assert.Equal(Colors.Yellow, C("panelRightInside", "Children[2].Background"));
            Run("click btnAddOrRemoveHyperlinkButtonStyle");
            Assert.Null(G("panelRightInside", "Children[2].Background"));
        }

        [Fact]
        public void AppStylesYieldToNearerStyles()
        {
            // With app resources added tbRight turns red, while tbLeft keeps the blue of its
            // nearer panel style and the title stays black; clearing them returns tbRight to
            // black.
            Styles("btnAddOrClearAppResources");
            Assert.Equal(Colors.Red, C("tbRight", "Foreground"));
            Assert.Equal(Colors.Blue, C("tbLeft", "Foreground"));
            Assert.Equal(Colors.Black, C("demoTitle", "Foreground"));
            Run("click btnAddOrClearAppResources");
            Assert.Equal(Colors.Black, C("tbRight", "Foreground"));
        }

        [Fact]
        public void ExchangedTextBlocksChangeStyles()
        {
            // After the swap tbRight is first in the left panel and turns blue, while tbLeft turns
            // black; a second click swaps them back.
            Styles("btnExchangeTextBlock");
            Assert.Same(d.Find("tbRight"), G("panelLeftInside", "Children[0]"));
            Assert.Equal(Colors.Blue, C("tbRight", "Foreground"));
            Assert.Equal(Colors.Black, C("tbLeft", "Foreground"));
            Run("click btnExchangeTextBlock");
            Assert.Equal("TextBlock(Left)", S("panelLeftInside", "Children[0]"));
        }

        [Fact]
        public void MovedButtonTakesTheRightPanelStyle()
        {
            // Moving the button into the right panel restyles it yellow; moving it back leaves
            // Background null and restores the button's label.
            Styles("btnMoveLeftButtonToRight");
            Assert.Same(d.Find("btnLeft"), G("panelRightInside", "Children[3]"));
            Assert.Equal(Colors.Yellow, C("btnLeft", "Background"));
            Run("click btnMoveLeftButtonToRight");
            Assert.Null(G("btnLeft", "Background"));
            Assert.Equal("Move L button to R", S("btnMoveLeftButtonToRight"));
        }

        [Fact]
        public void ComboBoxStylesAddChangeAndRemove()
        {
            // Adding then changing the ComboBox style leaves gray; removing it nulls Background,
            // and the item style makes the first item blue.
            Styles("btnAddOrRemoveComboBoxStyle", "btnChangeComboBoxStyle");
            Assert.Equal(Colors.Gray, C("comboBox", "Background"));
            Assert.Equal("Remove ComboBox Style", S("btnAddOrRemoveComboBoxStyle"));
            Run("click btnAddOrRemoveComboBoxStyle", "click btnAddOrRemoveComboBoxItemStyle");
            Assert.Null(G("comboBox", "Background"));
            Assert.Equal(Colors.Blue, C("comboBox", "Items[0].Background"));
        }

        [Fact]
        public void ListBoxStylesAddChangeAndRemove()
        {
            // The ListBox style starts blue, the changed style is gray, and the item style colors
            // the second item blue.
            Styles("btnAddOrRemoveListBoxStyle");
            Assert.Equal(Colors.Blue, C("listBox", "Background"));
            Run("click btnChangeListBoxStyle", "click btnAddOrRemoveListBoxItemStyle");
            Assert.Equal(Colors.Gray, C("listBox", "Background"));
            Assert.Equal(Colors.Blue, C("listBox", "Items[1].Background"));
        }

        [Fact]
        public void StylesStopAtTemplatesExceptForControls()
        {
            // inner is the second child of the panel inside txtTemplated's template root; panel is
            // the Background of the first child of btnControlTemplate's template root.
            const string inner = "TemplateRoot.Child.Children[1]", panel = "TemplateRoot.Children[0].Background";
            Styles();
            // Both the TextBlock and the Button inside the text box's template are blue at first.
            Assert.Equal(Colors.Blue, C("txtTemplated", "TemplateRoot.Child.Children[0].Foreground"));
            Assert.Equal(Colors.Blue, C("txtTemplated", inner + ".Background"));
            // Removing the button style from the text box's resources nulls the inner button's
            // Background; adding it back colors that button's own template root blue.
            Run("click btnAddOrRemoveButtonStyleFromTextBoxResources");
            Assert.Null(G("txtTemplated", inner + ".Background"));
            Run("click btnAddOrRemoveButtonStyleFromTextBoxResources");
            Assert.Equal(Colors.Blue, C("txtTemplated", inner + ".TemplateRoot.Background"));

            // StackPanel styles added to the outer panel and to the button leave the template's
            // StackPanel without a Background.
            Run("click btnAddOrRemoveStackPanelStyleToPanel", "click btnAddOrRemoveStackPanelStyleToButton");
            Assert.Null(G("btnControlTemplate", panel));
            // After the template and SP panel buttons the template's StackPanel is yellow and the
            // content control's content is blue.
            Run("click btnAddOrRemoveStackPanelStyleToTemplate", "click btnAddOrRemoveSPStyleToPanel");
            Assert.Equal(Colors.Yellow, C("btnControlTemplate", panel));
            Assert.Equal(Colors.Blue, C("contentControl", "Content.Background"));
        }

        [Fact]
        public void PopupTakesStylesFromParentAndChild()
        {
            // Two drags of 10 add up to a HorizontalOffset of 20, and the parent and child panel
            // styles color the popup's TextBox background and TextBlock foreground blue.
            Styles("btnShowPopup", "btnAddOrRemoveTextBoxStyleToPopParentPanel", "btnAddOrRemoveTextBlockStyleToPopChildPanel");
            Run("drag Thumb 10 5", "drag Thumb 10 5");
            Assert.Equal(20.0, G("popup", "HorizontalOffset"));
            Assert.Equal(Colors.Blue, C("panelPopupChild", "Child.Children[1].Background"));
            Assert.Equal(Colors.Blue, C("panelPopupChild", "Child.Children[2].Foreground"));
            // After X the popup is closed and btnShowPopup reads "Close Popup"; clicking it opens
            // the popup again.
            Run("click X");
            Assert.Equal(false, G("popup", "IsOpen"));
            Assert.Equal("Close Popup", S("btnShowPopup"));
            Run("click btnShowPopup");
            Assert.Equal(true, G("popup", "IsOpen"));
        }

        // ---- ListBox - Fluid ----

        void Fluid()
        {
            ThreadPool.SetMinThreads(8, 8); // the sample's timers need free pool threads
            // Every Fluid test starts once lm holds its 8 portfolio parts.
            Open("ListBox - Fluid");
            Settle("lm", 8);
        }

        /// <summary>
        /// Lets time pass until the layout manager holds count parts (the sample adds them from pool timers).
        /// </summary>
        void Settle(string layout, int count)
        {
            // Polls every 100 ms for at most 5000 ms; the extra 100 ms wait afterwards lets a late
            // addition beyond count fail the assert instead of passing unseen.
            for (int waited = 0; waited < 5000 && (int)G(layout, "Items.Count") != count; waited += 100)
            {
                d.Wait(100);
            }
            d.Wait(100);
            Assert.Equal(count, G(layout, "Items.Count"));
        }

        [Fact]
        public void FluidPortfolioIsLaidInWithTheAppTemplates()
        {
            Fluid();
            // Next Page is found as a Button, and the Pink part's cell two levels up sits at row
            // 2, column 1.
            Assert.IsType<Button>(d.Find("Next Page"));
            FrameworkElement pink = (FrameworkElement)G("Pink", "Parent.Parent");
            Assert.Equal(2, Grid.GetRow(pink));
            Assert.Equal(1, Grid.GetColumn(pink));
        }

        [Fact]
        public void FluidSwitchesBetweenPortfolioAndContacts()
        {
            Fluid();
            // Switching to contacts empties lm and switching back empties contactLayout; clicking
            // portfolio twice more still ends with 8 parts.
            Run("click contactlistButton");
            Settle("contactLayout", 3);
            Assert.Equal(0, G("lm", "Items.Count"));
            Run("click portfolioButton");
            Assert.Equal(0, G("contactLayout", "Items.Count"));
            Settle("lm", 8);
            Run("click portfolioButton", "click portfolioButton");
            Settle("lm", 8);
        }

        [Fact]
        public void FluidNextPageRebuildsThePortfolio()
        {
            Fluid();
            // 300 ms after Next Page the portfolio is empty, and it then refills to 8.
            Run("click Next Page", "wait 300");
            Assert.Equal(0, G("lm", "Items.Count"));
            Settle("lm", 8);
        }

        [Fact]
        public void FluidQuickReturnVisitEndsWithAllParts()
        {
            Fluid();
            // Leaving and returning quickly twice must still end with exactly 8 parts once the
            // waits are over.
            Run("select lbMenu Slider", "select lbMenu ListBox - Fluid", "select lbMenu Slider", "select lbMenu ListBox - Fluid", "wait 1000");
            Settle("lm", 8);
        }

        [Fact]
        public void FluidContactsAreEditedByTheTickedActions()
        {
            Fluid();
            Run("click contactlistButton");
            Settle("contactLayout", 3);
            // With Add ticked, Do action inserts a contact named "added" at the front, making 10
            // with the former first contact second.
            Run("click Add", "click Do action");
            ObservableCollection<Contact> list = (ObservableCollection<Contact>)G("contactLayout", "Items[2].ContactsList");
            Assert.Equal(10, list.Count);
            Assert.Equal("added", list[0].Name);
            Assert.Equal("Avery", list[1].Name);
            // With Add and Replace clicked, the first contact becomes "replaced".
            Run("click Add", "click Replace", "click Do action");
            Assert.Equal("replaced", list[0].Name);
            // After these clicks a command run on a contact outside the list leaves the count at
            // 10, while the last contact's own command removes it, leaving 9.
            Run("click Add", "click Remove", "click Replace", "click Do action");
            new Contact().CommandAction.Execute(new Contact());
            Assert.Equal(10, list.Count);
            Run("click Add", "click Replace");
            list[9].CommandAction.Execute(list[9]);
            Assert.Equal(9, list.Count);
        }

        [Fact]
        public void FluidSecondVisitHasOnlyItsOwnParts()
        {
            Fluid();
            // After a second visit the contacts still take the action, and Find locates the added
            // contact.
            Run("select lbMenu Slider", "select lbMenu ListBox - Fluid");
            Settle("lm", 8);
            Run("click contactlistButton");
            Settle("contactLayout", 3);
            Run("click Add", "click Do action");
            Assert.NotNull(d.Find("added"));
        }

        // ---- MediaElement, TextAnimation ----

        [Fact]
        public void MediaPlaysAndPauses()
        {
            // The play button toggles between Pause and Play labels as the media element plays and
            // pauses.
            Open("MediaElement", "click tbPlay");
            Assert.Equal("Pause", S("tbPlay"));
            Assert.Equal(MediaElementState.Playing, G("mediaElement", "CurrentState"));
            Run("click tbPlay");
            Assert.Equal("Play", S("tbPlay"));
            Assert.Equal(MediaElementState.Paused, G("mediaElement", "CurrentState"));
        }

        [Fact]
        public void MediaStopRewindsTheTimeline()
        {
            // Stop sets the timeline to 0 and the position to zero even after a seek.
            Open("MediaElement", "click tbPlay", "set timeline Value 0.5", "click stopButton");
            Assert.Equal(0.0, G("timeline", "Value"));
            Assert.Equal(TimeSpan.Zero, G("mediaElement", "Position"));
        }

        [Fact]
        public void MediaSeeksWithTheTimeline()
        {
            // A timeline value of 0.25 moves the media to 10 seconds.
            Open("MediaElement", "set timeline Value 0.25");
            Assert.Equal(TimeSpan.FromSeconds(10), G("mediaElement", "Position"));
        }

        [Fact]
        public void MediaMutes()
        {
            // The mute button flips IsMuted and its label between "Sound On" and "Sound Off".
            Open("MediaElement", "click muteButton");
            Assert.Equal("Sound On", S("muteButton"));
            Assert.Equal(true, G("mediaElement", "IsMuted"));
            Run("click muteButton");
            Assert.Equal("Sound Off", S("muteButton"));
            Assert.Equal(false, G("mediaElement", "IsMuted"));
        }

        [Fact]
        public void TextSizeStoryboardRunsOnLoad()
        {
            // The storyboard has run to its end by the time FontSize is read, at 32.
            Open("TextAnimation");
            Assert.Equal(32.0, G("AnimatedTextBlock", "FontSize"));
        }

        [Fact]
        public void HintingRadiosSetThePanelOrTheElements()
        {
            // The panel radio sets Animated on the text box's parent, the control default radio
            // sets Fixed on the text block, and after the unset radio the box reports Animated.
            Open("TextAnimation", "click rbPanelAnimated");
            FrameworkElement box = d.Find("AnimatedTextBox");
            Assert.Equal(TextHintingMode.Animated, TextOptions.GetTextHintingMode((DependencyObject)box.Parent));
            Run("click rbControlDefault");
            Assert.Equal(TextHintingMode.Fixed, TextOptions.GetTextHintingMode(d.Find("AnimatedTextBlock")));
            Run("click rbControlUnset");
            Assert.Equal(TextHintingMode.Animated, TextOptions.GetTextHintingMode(box));
        }

        // ---- Converters, alignment icon ----

        [Fact]
        public void ColorToBrushConvertsOnlyColors()
        {
            // The converter is looked up by name in the icon's assembly, and Activator's second
            // argument allows a non-public constructor.
            Type type = typeof(Icon).Assembly.GetType("SilverlightControlDemoPage.HelperClasses.ColorToBrushConverter");
            IValueConverter brush = (IValueConverter)Activator.CreateInstance(type, true);
            Assert.Equal(Colors.Red, ((SolidColorBrush)brush.Convert(Colors.Red, typeof(Brush), null, null)).Color);
            Assert.Equal(Colors.Red, brush.ConvertBack(new SolidColorBrush(Colors.Red), typeof(Color), null, null));
            // Only a Color converting to a Brush, and only a SolidColorBrush converting back, are
            // accepted; the other inputs shown raise ArgumentException.
            Assert.Throws<ArgumentException>(() => brush.Convert("Red", typeof(Brush), null, null));
            Assert.Throws<ArgumentException>(() => brush.Convert(Colors.Red, typeof(string), null, null));
            Assert.Throws<ArgumentException>(() => brush.ConvertBack(new LinearGradientBrush(), typeof(Color), null, null));
        }

        [Fact]
        public void AlignmentIconsPlaceAndColorLines()
        {
            // Setting Color on the page's icon colors the fill of its fourth child.
            Open("RichTextBox", "set TextAlignmentIcon Color #FFFF0000");
            Assert.Equal(Colors.Red, C("TextAlignmentIcon", "Children[3].Fill"));

            // An icon added to the page in code also recolors its first child when Color changes.
            TextAlignmentIcon old = new TextAlignmentIcon { Name = "old" };
            ((Panel)d.Find("demoGrid")).Children.Add(old);
            d.Wait(0);
            old.Color = Colors.Green;
            Assert.Equal(Colors.Green, C("old", "Children[0].Fill"));

            // Each string is an alignment name followed by the widths of columns 0 and 2: "Left02"
            // is cut to "Left" for parsing and expects widths 0 and 2.
            foreach (string line in new[] { "Left02", "Center11", "Right20", "Justify00" })
            {
                Icon icon = new Icon { Alignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), line.Remove(line.Length - 2)) };
                old.Alignment = icon.Alignment;
                Assert.Equal(line, icon.Alignment + Stars(icon));
                // The reused icon follows the same strings except for Justify, where it reports
                // widths 0 and 2.
                Assert.Equal(line == "Justify00" ? "Justify02" : line, old.Alignment + Stars(old));
            }
        }

        /// <summary>
        /// Concatenates the numeric widths of columns 0 and 2, so widths 0 and 2 give "02".
        /// </summary>
        static string Stars(Grid icon)
        {
            return "" + icon.ColumnDefinitions[0].Width.Value + icon.ColumnDefinitions[2].Width.Value;
        }
    }
}
