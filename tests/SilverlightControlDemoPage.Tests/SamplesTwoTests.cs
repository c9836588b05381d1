using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using PluginHost;
using Xunit;
using Icon = SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses.TextAlignmentIcon;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// Calendar, DatePicker, ImplicitStyles, ListBox - Fluid, MediaElement, TextAnimation (C3, C4, C6, C8, C9, C19),
    /// the colour converter and the alignment icon (D15, D16).
    /// </summary>
    public class SamplesTwoTests
    {
        PluginDriver d;

        void Open(string sample, params string[] commands)
        {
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

        object G(string name, string path)
        {
            return d.Get(name, path);
        }

        string S(string name, string path)
        {
            return PluginDriver.Format(d.Get(name, path));
        }

        object Color(string name, string path)
        {
            return d.Get(name, path + ".Color");
        }

        // ---- C3 Calendar ----

        [Fact]
        public void CalendarShowsTheSelectedDateAndKeepsItWhenCleared()
        {
            Open("Calendar");
            Run("set cal SelectedDate 2024-03-15");
            Assert.Equal("03/15/2024 00:00:00", S("txtSelectedDate", "Text"));
            Run("set cal SelectedDate null");
            Assert.Equal("03/15/2024 00:00:00", S("txtSelectedDate", "Text"));
        }

        [Fact]
        public void CalendarShowsTheBrowsedMonth()
        {
            Open("Calendar");
            Assert.Equal(DateTime.Today.ToString(), S("txtDisplayDate", "Text"));
            Run("set cal DisplayDate 2024-04-01");
            Assert.Equal("04/01/2024 00:00:00", S("txtDisplayDate", "Text"));
        }

        [Fact]
        public void CalendarSelectionModeFollowsTheRadios()
        {
            Open("Calendar", "click rbMultiRange");
            Assert.Equal(CalendarSelectionMode.MultipleRange, G("cal", "SelectionMode"));
            Run("click rbNone");
            Assert.Equal(CalendarSelectionMode.None, G("cal", "SelectionMode"));
            Run("click rbSingleRange");
            Assert.Equal(CalendarSelectionMode.SingleRange, G("cal", "SelectionMode"));
            Run("click rbSingleDate");
            Assert.Equal(CalendarSelectionMode.SingleDate, G("cal", "SelectionMode"));
        }

        [Fact]
        public void CalendarBlacksOutPastDatesUnlessOneIsSelected()
        {
            Open("Calendar", "click chbxPastDateSelection");
            Assert.Equal(false, G("chbxPastDateSelection", "IsChecked"));
            Assert.Equal(1, G("cal", "BlackoutDates.Count"));
            Run("click chbxPastDateSelection");
            Assert.Equal(0, G("cal", "BlackoutDates.Count"));

            Run("set cal SelectedDate 2024-03-15", "click chbxPastDateSelection");
            Assert.Equal(true, G("chbxPastDateSelection", "IsChecked"));
            Assert.Equal(0, G("cal", "BlackoutDates.Count"));
        }

        [Fact]
        public void CalendarRangeFollowsThePickersAndRefusesAStartAfterTheEnd()
        {
            Open("Calendar", "set dpDisplayDateEnd SelectedDate 2024-06-01", "set dpDisplayDateStart SelectedDate 2024-01-01");
            Assert.Equal(new DateTime(2024, 1, 1), G("cal", "DisplayDateStart"));
            Assert.Equal(new DateTime(2024, 6, 1), G("cal", "DisplayDate"));

            Run("set dpDisplayDateStart SelectedDate 2024-07-01");
            Assert.Null(G("cal", "DisplayDateStart"));
            Assert.Null(G("dpDisplayDateStart", "SelectedDate"));
            Assert.Equal("", S("dpDisplayDateStart", "Text"));
            Assert.Equal(new DateTime(2024, 6, 1), G("cal", "DisplayDateEnd"));
        }

        // ---- C4 DatePicker ----

        [Fact]
        public void DatePickersMirrorEachOther()
        {
            Open("DatePicker");
            Run("set datePicker SelectedDate 2024-03-15");
            Assert.Equal(new DateTime(2024, 3, 15), G("datePickerLong", "SelectedDate"));
            Assert.Equal("03/15/2024 00:00:00", S("txtSelectedDate", "Text"));
            Run("set datePickerLong SelectedDate 2024-03-20");
            Assert.Equal(new DateTime(2024, 3, 20), G("datePicker", "SelectedDate"));
            Run("set datePickerLong SelectedDate null");
            Assert.Null(G("datePicker", "SelectedDate"));
            Assert.Equal("", S("txtSelectedDate", "Text"));
        }

        [Fact]
        public void DatePickersForbidPastDatesUnlessOneIsSelected()
        {
            Open("DatePicker", "click chbxPastDateSelection");
            Assert.Equal(1, G("datePicker", "BlackoutDates.Count"));
            Assert.Equal(1, G("datePickerLong", "BlackoutDates.Count"));
            Run("click chbxPastDateSelection");
            Assert.Equal(0, G("datePickerLong", "BlackoutDates.Count"));

            Run("set datePicker SelectedDate 2024-03-15", "click chbxPastDateSelection");
            Assert.Equal(true, G("chbxPastDateSelection", "IsChecked"));
            Assert.Equal(0, G("datePicker", "BlackoutDates.Count"));
        }

        // ---- C6 ImplicitStyles ----

        [Fact]
        public void AddedTextBlockTakesTheLeftPanelStyle()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveATextBlock");
            Assert.Equal("Another TextBlock", S("panelLeftInside", "Children[1]"));
            Assert.Equal(Colors.Blue, Color("tbAdded", "Foreground"));
            Run("click btnAddOrRemoveATextBlock");
            Assert.Equal(4, G("panelLeftInside", "Children.Count"));
            Assert.Equal("Add A TextBlock", S("btnAddOrRemoveATextBlock", "Content"));
        }

        [Fact]
        public void TextBlockStyleIsRemovedAndAddedBack()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveTextBlockStyle");
            Assert.Equal(Colors.Black, Color("tbLeft", "Foreground"));
            Assert.Equal("Add TextBlock Style", S("btnAddOrRemoveTextBlockStyle", "Content"));
            Run("click btnAddOrRemoveTextBlockStyle");
            Assert.Equal(Colors.Blue, Color("tbLeft", "Foreground"));
            Assert.Equal("Remove TextBlock Style", S("btnAddOrRemoveTextBlockStyle", "Content"));
        }

        [Fact]
        public void ButtonStyleInTheLeftPanel()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveButtonStyle");
            Assert.Equal(Colors.Blue, Color("btnLeft", "Background"));
            Run("click btnAddOrRemoveButtonStyle");
            Assert.Null(G("btnLeft", "Background"));
            Assert.Equal("Add Button Style", S("btnAddOrRemoveButtonStyle", "Content"));
        }

        [Fact]
        public void AddedRadioButtonTakesTheRightPanelStyle()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveRadioButton");
            Assert.Equal("RadioButton(Right)", S("panelRightInside", "Children[3]"));
            Assert.Equal(Colors.Yellow, Color("rbAdded", "Foreground"));
            Run("click btnAddOrRemoveRadioButton");
            Assert.Equal(3, G("panelRightInside", "Children.Count"));
        }

        [Fact]
        public void HyperlinkButtonStyleInTheRightPanel()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveHyperlinkButtonStyle");
            Assert.Equal(Colors.Yellow, Color("panelRightInside", "Children[2].Background"));
            Run("click btnAddOrRemoveHyperlinkButtonStyle");
            Assert.Null(G("panelRightInside", "Children[2].Background"));
        }

        [Fact]
        public void AppStylesReachOnlyElementsWithoutANearerStyle()
        {
            Open("ImplicitStyles", "click btnAddOrClearAppResources");
            Assert.Equal(Colors.Red, Color("tbRight", "Foreground"));
            Assert.Equal(Colors.Red, Color("comboBox", "Background"));
            Assert.Equal(Colors.Blue, Color("tbLeft", "Foreground"));
            Assert.Equal(Colors.Black, Color("demoTitle", "Foreground"));
            Run("click btnAddOrClearAppResources");
            Assert.Equal(Colors.Black, Color("tbRight", "Foreground"));
            Assert.Equal("Add default app resources", S("btnAddOrClearAppResources", "Content"));
        }

        [Fact]
        public void ExchangedTextBlocksTakeTheirNewPanelsStyles()
        {
            Open("ImplicitStyles", "click btnExchangeTextBlock");
            Assert.Same(d.Find("tbRight"), G("panelLeftInside", "Children[0]"));
            Assert.Equal(Colors.Blue, Color("tbRight", "Foreground"));
            Assert.Equal(Colors.Black, Color("tbLeft", "Foreground"));
            Run("click btnExchangeTextBlock", "click btnAddOrRemoveATextBlock");
            Assert.Same(d.Find("tbLeft"), G("panelLeftInside", "Children[0]"));
            Assert.Equal("Another TextBlock", S("panelLeftInside", "Children[1]"));
        }

        [Fact]
        public void MovedButtonTakesTheRightPanelStyle()
        {
            Open("ImplicitStyles", "click btnMoveLeftButtonToRight");
            Assert.Same(d.Find("btnLeft"), G("panelRightInside", "Children[3]"));
            Assert.Equal(Colors.Yellow, Color("btnLeft", "Background"));
            Run("click btnMoveLeftButtonToRight");
            Assert.Null(G("btnLeft", "Background"));
            Assert.Equal("Move L button to R", S("btnMoveLeftButtonToRight", "Content"));
        }

        [Fact]
        public void ComboBoxStylesAddChangeAndRemove()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveComboBoxStyle", "click btnChangeComboBoxStyle");
            Assert.Equal(Colors.Gray, Color("comboBox", "Background"));
            Assert.Equal("Remove ComboBox Style", S("btnAddOrRemoveComboBoxStyle", "Content"));
            Run("click btnAddOrRemoveComboBoxStyle", "click btnAddOrRemoveComboBoxItemStyle");
            Assert.Null(G("comboBox", "Background"));
            Assert.Equal(Colors.Blue, Color("comboBox", "Items[0].Background"));
        }

        [Fact]
        public void ListBoxStylesAddChangeAndRemove()
        {
            Open("ImplicitStyles", "click btnAddOrRemoveListBoxStyle");
            Assert.Equal(Colors.Blue, Color("listBox", "Background"));
            Run("click btnChangeListBoxStyle", "click btnAddOrRemoveListBoxItemStyle");
            Assert.Equal(Colors.Gray, Color("listBox", "Background"));
            Assert.Equal(Colors.Blue, Color("listBox", "Items[1].Background"));
        }

        [Fact]
        public void StylesStopAtTemplatesExceptForControls()
        {
            Open("ImplicitStyles");
            Assert.Equal(Colors.Blue, Color("txtTemplated", "TemplateRoot.Child.Children[0].Foreground"));
            Assert.Equal(Colors.Blue, Color("txtTemplated", "TemplateRoot.Child.Children[1].Background"));
            Run("click btnAddOrRemoveButtonStyleFromTextBoxResources");
            Assert.Null(G("txtTemplated", "TemplateRoot.Child.Children[1].Background"));
            Run("click btnAddOrRemoveButtonStyleFromTextBoxResources");
            Assert.Equal(Colors.Blue, Color("txtTemplated", "TemplateRoot.Child.Children[1].TemplateRoot.Background"));

            Run("click btnAddOrRemoveStackPanelStyleToPanel", "click btnAddOrRemoveStackPanelStyleToButton");
            Assert.Null(G("btnControlTemplate", "TemplateRoot.Children[0].Background"));
            Run("click btnAddOrRemoveStackPanelStyleToTemplate");
            Assert.Equal(Colors.Yellow, Color("btnControlTemplate", "TemplateRoot.Children[0].Background"));
            Run("click btnAddOrRemoveSPStyleToPanel");
            Assert.Equal(Colors.Blue, Color("contentControl", "Content.Background"));
        }

        [Fact]
        public void PopupTakesStylesFromItsParentAndItsOwnTree()
        {
            Open("ImplicitStyles", "click btnShowPopup", "drag Thumb 10 5", "drag Thumb 10 5");
            Assert.Equal(20.0, G("popup", "HorizontalOffset"));
            Assert.Equal(10.0, G("popup", "VerticalOffset"));
            Run("click btnAddOrRemoveTextBoxStyleToPopParentPanel", "click btnAddOrRemoveTextBlockStyleToPopChildPanel");
            Assert.Equal(Colors.Blue, Color("panelPopupChild", "Child.Children[1].Background"));
            Assert.Equal(Colors.Blue, Color("panelPopupChild", "Child.Children[2].Foreground"));

            Run("click X");
            Assert.Equal(false, G("popup", "IsOpen"));
            Assert.Equal("Close Popup", S("btnShowPopup", "Content"));
            Run("click btnShowPopup");
            Assert.Equal(true, G("popup", "IsOpen"));
        }

        // ---- C8 ListBox - Fluid ----

        void Fluid()
        {
            Open("ListBox - Fluid", "wait 600");
        }

        [Fact]
        public void FluidPortfolioIsLaidInWithTheAppTemplates()
        {
            Fluid();
            Assert.Equal(8, G("lm", "Items.Count"));
            Assert.Equal(0, G("contactLayout", "Items.Count"));
            FrameworkElement pink = (FrameworkElement)G("Pink", "Parent.Parent");
            Assert.IsType<Button>(d.Find("Next Page"));
            Assert.Equal(2, Grid.GetRow(pink));
            Assert.Equal(1, Grid.GetColumn(pink));
        }

        [Fact]
        public void FluidSwitchesBetweenPortfolioAndContacts()
        {
            Fluid();
            Run("click contactlistButton", "wait 1200");
            Assert.Equal(0, G("lm", "Items.Count"));
            Assert.Equal(3, G("contactLayout", "Items.Count"));
            Assert.Equal("Contacts.", S("contactLayout", "Items[0].TitleValue"));
            Run("click portfolioButton");
            Assert.Equal(0, G("contactLayout", "Items.Count"));
            Run("wait 1200");
            Assert.Equal(8, G("lm", "Items.Count"));
        }

        [Fact]
        public void FluidNextPageRebuildsThePortfolio()
        {
            Fluid();
            Run("click Next Page", "wait 300");
            Assert.Equal(0, G("lm", "Items.Count"));
            Run("wait 1200");
            Assert.Equal(8, G("lm", "Items.Count"));
        }

        [Fact]
        public void FluidContactsAreEditedByTheTickedActions()
        {
            Fluid();
            Run("click contactlistButton", "wait 1200", "click Add", "click Do action");
            ObservableCollection<Contact> list = (ObservableCollection<Contact>)G("contactLayout", "Items[2].ContactsList");
            Assert.Equal(10, list.Count);
            Assert.Equal("added", list[0].Name);
            Assert.Equal("Avery", list[1].Name);

            Run("click Add", "click Replace", "click Do action");
            Assert.Equal("replaced", list[0].Name);
            Run("click Add", "click Remove", "click Do action");
            Assert.Equal(10, list.Count);
            new Contact().CommandAction.Execute(new Contact());
            Assert.Equal(10, list.Count);
        }

        [Fact]
        public void FluidSecondVisitShowsAndEditsOnlyItsOwnParts()
        {
            Fluid();
            Run("select lbMenu Slider", "select lbMenu ListBox - Fluid", "wait 600");
            Assert.Equal(8, G("lm", "Items.Count"));
            Run("click contactlistButton", "wait 1200", "click Add", "click Do action");
            Assert.Equal(3, G("contactLayout", "Items.Count"));
            Assert.Equal("added", S("contactLayout", "Items[2].ContactsList[0].Name"));
            Assert.NotNull(d.Find("added"));
        }

        // ---- C9 MediaElement ----

        [Fact]
        public void MediaPlaysAndPauses()
        {
            Open("MediaElement", "click tbPlay");
            Assert.Equal("Pause", S("tbPlay", "Content"));
            Assert.Equal(MediaElementState.Playing, G("mediaElement", "CurrentState"));
            Run("click tbPlay");
            Assert.Equal("Play", S("tbPlay", "Content"));
            Assert.Equal(MediaElementState.Paused, G("mediaElement", "CurrentState"));
        }

        [Fact]
        public void MediaStopRewindsTheTimeline()
        {
            Open("MediaElement", "click tbPlay", "set timeline Value 0.5", "click stopButton");
            Assert.Equal(0.0, G("timeline", "Value"));
            Assert.Equal(TimeSpan.Zero, G("mediaElement", "Position"));
            Assert.Equal(MediaElementState.Stopped, G("mediaElement", "CurrentState"));
        }

        [Fact]
        public void MediaSeeksWithTheTimeline()
        {
            Open("MediaElement", "set timeline Value 0.25");
            Assert.Equal(TimeSpan.FromSeconds(10), G("mediaElement", "Position"));
            Assert.Equal("Play", S("tbPlay", "Content"));
        }

        [Fact]
        public void MediaMutes()
        {
            Open("MediaElement", "click muteButton");
            Assert.Equal("Sound On", S("muteButton", "Content"));
            Assert.Equal(true, G("mediaElement", "IsMuted"));
            Run("click muteButton");
            Assert.Equal("Sound Off", S("muteButton", "Content"));
            Assert.Equal(false, G("mediaElement", "IsMuted"));
        }

        // ---- C19 TextAnimation ----

        [Fact]
        public void TextSizeStoryboardRunsOnLoad()
        {
            Open("TextAnimation");
            Assert.Equal(32.0, G("AnimatedTextBox", "FontSize"));
            Assert.Equal(32.0, G("AnimatedTextBlock", "FontSize"));
        }

        [Fact]
        public void HintingRadiosSetThePanelOrTheElements()
        {
            Open("TextAnimation", "click rbPanelAnimated");
            FrameworkElement box = d.Find("AnimatedTextBox");
            Assert.Equal(TextHintingMode.Animated, TextOptions.GetTextHintingMode((DependencyObject)box.Parent));
            Assert.Equal(TextHintingMode.Animated, TextOptions.GetTextHintingMode(box));
            Run("click rbControlDefault");
            Assert.Equal(TextHintingMode.Fixed, TextOptions.GetTextHintingMode(d.Find("AnimatedTextBlock")));
            Run("click rbControlUnset");
            Assert.Equal(TextHintingMode.Animated, TextOptions.GetTextHintingMode(box));
        }

        // ---- D15, D16 ----

        [Fact]
        public void ColorToBrushConvertsOnlyColorsAndSolidBrushes()
        {
            Type type = typeof(Icon).Assembly.GetType("SilverlightControlDemoPage.HelperClasses.ColorToBrushConverter");
            IValueConverter converter = (IValueConverter)Activator.CreateInstance(type, true);
            CultureInfo culture = CultureInfo.InvariantCulture;

            Assert.Equal(Colors.Red, ((SolidColorBrush)converter.Convert(Colors.Red, typeof(Brush), null, culture)).Color);
            Assert.Equal(Colors.Red, converter.ConvertBack(new SolidColorBrush(Colors.Red), typeof(Color), null, culture));
            Assert.Throws<ArgumentException>(() => converter.Convert("Red", typeof(Brush), null, culture));
            Assert.Throws<ArgumentException>(() => converter.Convert(Colors.Red, typeof(string), null, culture));
            Assert.Throws<ArgumentException>(() => converter.ConvertBack(new LinearGradientBrush(), typeof(Color), null, culture));
        }

        [Fact]
        public void AlignmentIconsPlaceTheirLinesAndTakeTheirColor()
        {
            Open("RichTextBox", "set TextAlignmentIcon Color #FFFF0000");
            Assert.Equal(Colors.Red, Color("TextAlignmentIcon", "Children[0].Fill"));
            Assert.Equal(Colors.Red, Color("TextAlignmentIcon", "Children[3].Fill"));

            TextAlignmentIcon old = new TextAlignmentIcon();
            ((Panel)d.Find("demoGrid")).Children.Add(old);
            d.Wait(0);
            old.Color = Colors.Green;
            Assert.Equal(Colors.Green, ((SolidColorBrush)((Rectangle)old.Children[0]).Fill).Color);

            string[] expected = { "0 2", "1 1", "2 0", "0 0" };
            TextAlignment[] alignments = { TextAlignment.Left, TextAlignment.Center, TextAlignment.Right, TextAlignment.Justify };
            for (int i = 0; i < 4; i++)
            {
                Icon icon = new Icon { Alignment = alignments[i] };
                old.Alignment = alignments[i];
                Assert.Equal(expected[i], icon.ColumnDefinitions[0].Width.Value + " " + icon.ColumnDefinitions[2].Width.Value);
                Assert.Equal(i == 3 ? "0 2" : expected[i], old.ColumnDefinitions[0].Width.Value + " " + old.ColumnDefinitions[2].Width.Value);
            }
        }
    }
}
