/*
 * Drives the demo's first group of samples through a PluginDriver as a user would. Open starts a
 * fresh driver on one sample and runs its command strings; Do runs further commands and joins
 * their output lines with newlines; Get reads a property path of a named element, Text by default.
 * Commands such as click, type, select, key, hover, drag, hold, nav and wait go to the driver, and
 * output lines tagged [navigate], [messagebox], [tooltip] or [error] report what a command did
 * outside the page's own elements. Each test calls Open first, since d is null until then, and
 * then asserts on element properties or on the output Do returns.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PluginHost;
using SilverlightControlDemoPage.HelperClasses.BindingHelper;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// Samples I (buttons, lists, text, popups, tooltips), driven as the user does: one test a job, then the rules
    /// and branches those jobs rest on.
    /// </summary>
    public class SamplesOneTests
    {
        /// <summary>
        /// The driver of the current test, replaced by each Open and used by Do and Get.
        /// </summary>
        PluginDriver d;

        void Open(string sample, params string[] commands)
        {
            d = new PluginDriver();
            d.Start("http://localhost/TestPage.html#" + sample);
            Do(commands);
        }

        /// <summary>
        /// Each command may give several output lines; SelectMany keeps them in command order and
        /// Join makes one newline-separated string, which is empty when no command reported
        /// anything.
        /// </summary>
        string Do(params string[] commands)
        {
            return string.Join("\n", commands.SelectMany(c => d.Run(c)));
        }

        /// <summary>
        /// path is a dotted property path on the named element, such as "Parent.Parent.IsEnabled"
        /// or "Items[2].Header".
        /// </summary>
        object Get(string name, string path = "Text")
        {
            return d.Get(name, path);
        }

        [Fact]
        public void ButtonClickRunsTheBoundCommandAfterClick()
        {
            // With both checkboxes ticked the click handler writes its line first and then the
            // command reports its parameter, which starts as the text box's initial text.
            Open("Button", "click ckbSetCommand", "click ckbSetCommandParameter", "click btnTest1");
            Assert.Equal("In btnTest1_Click method.\r\nExecuting Command and CommandParameter is Runger", Get("tbDisplay1"));
            // select followed by type replaces the selected initial text, and the new parameter
            // reaches the command through its binding.
            Do("select txtCommandParameter Runger", "type txtCommandParameter Ann", "click btnTest1");
            Assert.Equal("In btnTest1_Click method.\r\nExecuting Command and CommandParameter is Ann", Get("tbDisplay1"));
            // Unticking the parameter checkbox keeps the command running with a null parameter;
            // unticking the command checkbox leaves only the click handler's line.
            Do("click ckbSetCommandParameter", "click btnTest1");
            Assert.EndsWith("CommandParameter is (null)", (string)Get("tbDisplay1"));
            Do("click ckbSetCommand", "click btnTest1");
            Assert.Equal("In btnTest1_Click method.\r\n", Get("tbDisplay1"));
        }

        [Fact]
        public void ButtonDirectModeResetsAndCopiesTheParameter()
        {
            // Switching to direct mode unticks the command checkbox and clears both Command and
            // the panel's DataContext, so direct mode starts with nothing bound.
            Open("Button", "click ckbSetCommand", "click rdoDirect1");
            Assert.Equal(false, Get("ckbSetCommand", "IsChecked"));
            Assert.Null(Get("btnTest1", "Command"));
            Assert.Null(Get("panel1", "DataContext"));
            // In direct mode the typed text is copied straight into CommandParameter, even the
            // empty string left by Ctrl+A and Back.
            Do("click ckbSetCommand", "click ckbSetCommandParameter", "select txtCommandParameter Runger", "type txtCommandParameter abc");
            Assert.Equal("abc", Get("btnTest1", "CommandParameter"));
            Do("click btnTest1");
            Assert.EndsWith("CommandParameter is abc", (string)Get("tbDisplay1"));
            Do("key txtCommandParameter Ctrl+A", "key txtCommandParameter Back");
            Assert.Equal("", Get("btnTest1", "CommandParameter"));
            // Returning to binding mode restores the initial parameter text and unticks the
            // parameter checkbox.
            Do("click rdoBind1");
            Assert.Equal("Runger", Get("txtCommandParameter"));
            Assert.Equal(false, Get("ckbSetCommandParameter", "IsChecked"));
        }

        [Fact]
        public void ButtonCanExecuteIsStaleUntilCanExecuteChanged()
        {
            // The command still executes on this first click although cbCanExcute1 was set to
            // False before the command was attached.
            Open("Button", "select cbCanExcute1 False", "click ckbSetCommand", "click btnTest1");
            Assert.EndsWith("is (null)", (string)Get("tbDisplay1"));
            // Toggling cbCanExcute1 leaves IsEnabled unchanged, yet the next click no longer runs
            // the command; only cbCanExcute2 moves IsEnabled, to false and back to true.
            Do("select cbCanExcute1 True", "select cbCanExcute1 False");
            Assert.Equal(true, Get("btnTest1", "IsEnabled"));
            Do("click btnTest1");
            Assert.Equal("In btnTest1_Click method.\r\n", Get("tbDisplay1"));
            Do("select cbCanExcute2 False");
            Assert.Equal(false, Get("btnTest1", "IsEnabled"));
            Do("select cbCanExcute2 True");
            Assert.Equal(true, Get("btnTest1", "IsEnabled"));
        }

        [Fact]
        public void ButtonScenarioTwoCommandKindAndIsEnabled()
        {
            // cbSetCommand picks a command by index: #1 executes with a null parameter, #2
            // disables the button and #0 enables it again, until cbButton2IsEnabled is set to
            // False.
            Open("Button", "select cbSetCommand #1", "click btnTest2");
            Assert.Equal("In btnTest2_Click method.\r\nExecuting Command and CommandParameter is (null)", Get("tbDisplay2"));
            Do("select cbSetCommand #2");
            Assert.Equal(false, Get("btnTest2", "IsEnabled"));
            Do("select cbSetCommand #0");
            Assert.Equal(true, Get("btnTest2", "IsEnabled"));
            Do("select cbButton2IsEnabled False");
            Assert.Equal(false, Get("btnTest2", "IsEnabled"));
            // In direct mode, choosing #2 resets cbButton2IsEnabled to its first entry while the
            // button stays disabled.
            Do("click rdoDirect2", "select cbSetCommand #2");
            Assert.Equal(0, Get("cbButton2IsEnabled", "SelectedIndex"));
            Assert.Equal(false, Get("btnTest2", "IsEnabled"));
        }

        [Fact]
        public void HyperlinkOpensTheExternalSite()
        {
            Open("HyperlinkButton");
            // The navigate line holds the target URI and the window name the link asks for.
            Assert.Equal("[navigate] http://visitmix.com/ _blank", Do("click mixLink"));
        }

        [Fact]
        public void HyperlinksGoToOtherSamplesThroughTheNavigatingGrid()
        {
            // An internal link changes the shown sample and the menu selection together, so
            // demoTitle and lbMenu's selected TextBlock agree.
            Open("HyperlinkButton", "click toolTipLink");
            Assert.Equal("ToolTip Demonstration", Get("demoTitle"));
            Assert.Equal("ToolTip", ((TextBlock)Get("lbMenu", "SelectedItem")).Text);
            // nav goes back to the hyperlink sample first, since the home link lives there.
            Do("nav HyperlinkButton", "click homeLink");
            Assert.Equal("Home", ((TextBlock)Get("lbMenu", "SelectedItem")).Text);
        }

        [Fact]
        public void ListBoxButtonsCycleTheirOwnSelectionMode()
        {
            // Each toggle button changes only its own list's SelectionMode: one click on
            // toggleMode gives lb Multiple with the label Multiple, while two clicks on
            // toggleMode2 leave lb1 at Single with the label Extended.
            Open("ListBox", "click toggleMode", "click toggleMode2", "click toggleMode2");
            Assert.Equal(SelectionMode.Multiple, Get("lb", "SelectionMode"));
            Assert.Equal("Multiple", Get("toggleMode", "Content"));
            Assert.Equal(SelectionMode.Single, Get("lb1", "SelectionMode"));
            Assert.Equal("Extended", Get("toggleMode2", "Content"));
            // In Multiple mode two selects add up to two selected items; two more clicks on
            // toggleMode bring lb back to Single.
            Do("select lb #0", "select lb #1");
            Assert.Equal(2, Get("lb", "SelectedItems.Count"));
            Do("click toggleMode", "click toggleMode");
            Assert.Equal(SelectionMode.Single, Get("lb", "SelectionMode"));
            Assert.Equal("Single", Get("toggleMode", "Content"));
        }

        [Fact]
        public void MessageBoxShowsTheTypedTitleAndText()
        {
            // Ctrl+A before each type replaces the box's initial text, so the message box line
            // shows exactly the typed title and text.
            Open("MessageBox", "key tbContent Ctrl+A", "type tbContent Hello", "key tbTitle Ctrl+A", "type tbTitle Greeting");
            Assert.Equal("[messagebox] Greeting: Hello", Do("click TextButton"));
            // The OK/Cancel radio adds the button set to the same message box line.
            Assert.Equal("[messagebox] Greeting: Hello [OK/Cancel]", Do("click rbOKCancel", "click TextButton"));
        }

        [Fact]
        public void PasswordBoxEchoesThePassword()
        {
            Open("PasswordBox", "type passwordBox abc");
            Assert.Equal("abc", Get("passwordText"));
        }

        /// <summary>
        /// Only the first typed character becomes PasswordChar; emptying the text box afterwards
        /// keeps the previous character.
        /// </summary>
        [Fact]
        public void PasswordCharFollowsTheFirstTypedCharacterAndKeepsItWhenEmptied()
        {
            Open("PasswordBox", "type passwordCharText #x");
            Assert.Equal('#', Get("passwordCharBox", "PasswordChar"));
            Do("key passwordCharText Ctrl+A", "key passwordCharText Back");
            Assert.Equal('#', Get("passwordCharBox", "PasswordChar"));
        }

        [Fact]
        public void PopupDialogOpensInItsParentedPopupAndClosesWithX()
        {
            // The dialog opens inside its parented popup, and its X button closes that same popup.
            Open("Popup", "click parentedPopupButton");
            Assert.Equal(true, Get("popupDialogInVisualTree", "IsOpen"));
            Do("click closeDialogButton");
            Assert.Equal(false, Get("popupDialogInVisualTree", "IsOpen"));
        }

        [Fact]
        public void UnparentedPopupDialogDisablesThePageWhileOpen()
        {
            // Clicking the unparented button twice still leaves the page disabled; the dialog
            // shares the page's DataContext, and closing it re-enables both the scroll viewer and
            // the panel two levels above the parented button.
            Open("Popup", "click unParentedPopupButton", "click unParentedPopupButton");
            Assert.Equal(false, Get("mainContentScrollViewer", "IsEnabled"));
            Assert.Equal(false, Get("parentedPopupButton", "Parent.Parent.IsEnabled"));
            Assert.Same(Get("mainContentScrollViewer", "DataContext"), Get("closeDialogButton", "DataContext"));
            Do("click closeDialogButton");
            Assert.Equal(true, Get("mainContentScrollViewer", "IsEnabled"));
            Assert.Equal(true, Get("parentedPopupButton", "Parent.Parent.IsEnabled"));
        }

        [Fact]
        public void ControlsInTheDisabledPageTakeNoInputWhileTheDialogIsOpen()
        {
            // With the dialog open, the driver refuses the click and the menu select on disabled
            // elements and reports each as an [error] line, so the parented popup stays shut.
            Open("Popup", "click showOptionsCheckBox", "click unParentedPopupButton");
            Assert.Equal(false, Get("parentedPopupButton", "IsEnabled"));
            string shown = Do("click parentedPopupButton", "select lbMenu Slider", "click shaderCheckBox");
            Assert.Equal("[error] Button parentedPopupButton is disabled\n[error] ListBox lbMenu is disabled", shown);
            Assert.Equal(false, Get("popupDialogInVisualTree", "IsOpen"));
            // shaderCheckBox produced no error line and ends checked, unlike the two refused
            // elements.
            Assert.Equal(true, Get("shaderCheckBox", "IsChecked"));
            // After the dialog closes, the same click on parentedPopupButton opens its popup.
            Do("click closeDialogButton", "click parentedPopupButton");
            Assert.Equal(true, Get("popupDialogInVisualTree", "IsOpen"));
        }

        [Fact]
        public void DraggingTheDialogThumbMovesItsPopup()
        {
            // Dragging the thumb by 3 and 5 moves the popup from 100 on each axis to 103
            // horizontally and 105 vertically.
            Open("Popup", "click parentedPopupButton", "drag dialogThumb 3 5");
            Assert.Equal(105.0, Get("popupDialogInVisualTree", "rootPopup.VerticalOffset"));
            Assert.Equal(103.0, Get("popupDialogInVisualTree", "rootPopup.HorizontalOffset"));
        }

        [Fact]
        public void PlacementComboIsBoundBothWaysToThePopup()
        {
            // The combo sets the attached ToolTipService placement on the popup, and setting it in
            // code moves the combo's selection back to match, so the binding runs both ways.
            Open("Popup", "select placementCombo Top");
            Popup popup = (Popup)d.Find("rootPopup");
            Assert.Equal(PlacementMode.Top, ToolTipService.GetPlacement(popup));
            ToolTipService.SetPlacement(popup, PlacementMode.Left);
            Assert.Equal(PlacementMode.Left, Get("placementCombo", "SelectedItem"));
        }

        [Fact]
        public void ProgressBarAnimationEndsAtItsMaximum()
        {
            // After the click the animation has run to its end, where Value rests at 100.
            Open("ProgressBar", "click animateButton");
            Assert.Equal(100.0, Get("animateMe", "Value"));
        }

        [Fact]
        public void RepeatButtonsCountEveryClickAndRepeat()
        {
            // Three clicks count 3; holding the red button 600 ms counts 102 while holding the
            // blue one 100 ms counts 1, and the disabled button counts nothing.
            Open("RepeatButton", "click rbtn", "click rbtn", "click rbtn", "hold redBtn 600", "hold blueBtn 100", "hold Disabled 900");
            Assert.Equal("3", Get("tbCountNormal"));
            Assert.Equal("102", Get("tbCountRed"));
            Assert.Equal("1", Get("tbCountBlue"));
            Assert.Equal("0", Get("tbCountGreen"));
        }

        [Fact]
        public void MasterComboDrivesTheDetailCombo()
        {
            // Choosing an entry in the master combo selects the detail item whose SelectedValue is
            // 102 and whose first name is the rep text shown.
            Open("Selector[SelectedValue Path]", "select combobox1 Bruno");
            Assert.Equal(102, Get("comboBox2", "SelectedValue"));
            Assert.Equal("Bruno's rep", Get("comboBox2", "SelectedItem.FirstName"));
        }

        [Fact]
        public void SelectedValueAndPathComeFromTheTextBoxes()
        {
            // SelectedValuePath comes from one text box and SelectedValue from the other, applied
            // only when their buttons are clicked.
            Open("Selector[SelectedValue Path]", "type lBoxSVP FirstName", "click setSVPButton", "type lBoxSV Dana", "click setSVButton");
            Assert.Equal("FirstName", Get("lbox", "SelectedValuePath"));
            Assert.Equal("Dana", Get("lbox", "SelectedItem.FirstName"));
            // A value that no item carries clears the selection, and an empty path text sets the
            // path to null.
            Do("key lBoxSV Ctrl+A", "type lBoxSV Nobody", "click setSVButton");
            Assert.Null(Get("lbox", "SelectedItem"));
            Do("key lBoxSVP Ctrl+A", "key lBoxSVP Back", "click setSVPButton");
            Assert.Null(Get("lbox", "SelectedValuePath"));
        }

        [Fact]
        public void ShowButtonPrintsSelectedValueAndPathWithTooltip()
        {
            // The show button writes "SV: ...   SVP: ..." into the text block, and hovering shows
            // the same text as its tooltip.
            Open("Selector[SelectedValue Path]", "type lBoxSVP FirstName", "click setSVPButton", "select lbox Dana", "click showSVButton");
            Assert.Equal("SV: Dana   SVP: FirstName", Get("lBoxSVSVP"));
            Assert.Equal("[tooltip] SV: Dana   SVP: FirstName", Do("hover lBoxSVSVP"));
            // With no path, the null path is printed as the word null.
            Do("key lBoxSVP Ctrl+A", "key lBoxSVP Back", "click setSVPButton", "select lbox #5", "click showSVButton");
            Assert.EndsWith("   SVP: null", (string)Get("lBoxSVSVP"));
        }

        [Fact]
        public void SliderMinMaxValueAreSetAndReadBackCoerced()
        {
            // Min, Max and Value are read back as text; a Value of 20 above Max is coerced to 10.
            Open("Slider");
            Assert.Equal(new object[] { "0", "10", "0" }, new[] { Get("Min"), Get("Max"), Get("Value") });
            Do("type MinText 3", "click btnSetMin", "type ValueText 20", "click btnSetValue");
            Assert.Equal(new object[] { "3", "10", "10" }, new[] { Get("Min"), Get("Max"), Get("Value") });
            // Setting Max 2 below Min 3 pulls Max and then Value up to 3.
            Do("type MaxText 2", "click btnSetMax");
            Assert.Equal(new object[] { "3", "3", "3" }, new[] { Get("Min"), Get("Max"), Get("Value") });
            // The text 2.5 for Min and abc for Max change nothing, so all three stay at 3.
            Do("key MinText Ctrl+A", "type MinText 2.5", "click btnSetMin", "key MaxText Ctrl+A", "type MaxText abc", "click btnSetMax");
            Assert.Equal(new object[] { "3", "3", "3" }, new[] { Get("Min"), Get("Max"), Get("Value") });
        }

        [Fact]
        public void TabControlsEachGetTheNewTab()
        {
            // After two clicks tabControl1 holds 6 items and tabControl4 holds 3, and the new
            // items carry the header or content text asserted.
            Open("TabControl", "click addTabButton", "click addTabButton");
            Assert.Equal(6, Get("tabControl1", "Items.Count"));
            Assert.Equal(3, Get("tabControl4", "Items.Count"));
            Assert.Equal("Dynamically created TabItem", Get("tabControl3", "Items[2].Header"));
            Assert.Equal("Some content", Get("tabControl2", "Items[2].Content"));
        }

        [Fact]
        public void AlignmentAndWrappingRadiosReachTheBoundTextBox()
        {
            // The radios reach the text box through the binding helpers, setting TextAlignment and
            // TextWrapping; NoWrap switches wrapping back.
            Open("TextBox", "click rbAlignCenter", "click rbWrap");
            Assert.Equal(System.Windows.TextAlignment.Center, Get("TextBoxWrappingAlignment", "TextAlignment"));
            Assert.Equal(System.Windows.TextWrapping.Wrap, Get("TextBoxWrappingAlignment", "TextWrapping"));
            Do("click rbNoWrap");
            Assert.Equal(System.Windows.TextWrapping.NoWrap, Get("TextBoxWrappingAlignment", "TextWrapping"));
        }

        [Fact]
        public void AlignmentAndWrappingTextParseIgnoringCaseElseFallBack()
        {
            // The helpers parse their strings ignoring case, so "center" and "WRAP" give Center
            // and Wrap.
            BindingTextAlignment alignment = new BindingTextAlignment { TextAlignmentString = "center" };
            BindingTextWrapping wrapping = new BindingTextWrapping { TextWrappingString = "WRAP" };
            Assert.Equal(System.Windows.TextAlignment.Center, alignment.TextAlignment);
            Assert.Equal(System.Windows.TextWrapping.Wrap, wrapping.TextWrapping);
            // A string that names no member, or a null string, falls back to Left and NoWrap.
            alignment.TextAlignmentString = "Middle";
            wrapping.TextWrappingString = null;
            Assert.Equal(System.Windows.TextAlignment.Left, alignment.TextAlignment);
            Assert.Equal(System.Windows.TextWrapping.NoWrap, wrapping.TextWrapping);
        }

        [Fact]
        public void TypedTextIsLoggedAsCompletedInput()
        {
            // Each typed character is logged as its own completed line, and the composition status
            // reads (None) once typing is done.
            Open("TextBox", "type TextBoxTextInput ab");
            Assert.EndsWith("Complete : a\r\nComplete : b\r\n", (string)Get("TextBoxText"));
            Assert.Equal("(None)", Get("TextBoxTextCompositionStatus"));
        }

        [Fact]
        public void CaretBoxesZoomAcrossTheGridWhileFocused()
        {
            // At rest the white caret box is 100 wide and the video caret's row is 25 high.
            Open("TextBox");
            Assert.Equal(100.0, Get("TextBoxWhiteCaret", "Width"));
            Assert.Equal(25.0, Get("TextBoxVideoCaret", "Parent.Height"));
            // While the white box has focus it is 15 wide, scaled 20 across and 2 down, its row is
            // 50 high and its parent moves to z-index 1.
            Do("type TextBoxWhiteCaret x");
            Assert.Equal(15.0, Get("TextBoxWhiteCaret", "Width"));
            Assert.Equal(20.0, Get("TextBoxWhiteCaret", "RenderTransform.ScaleX"));
            Assert.Equal(2.0, Get("TextBoxWhiteCaret", "RenderTransform.ScaleY"));
            Assert.Equal(50.0, Get("TextBoxWhiteCaret", "Parent.Height"));
            Assert.Equal(1, Canvas.GetZIndex((System.Windows.UIElement)Get("TextBoxWhiteCaret", "Parent")));
            Assert.Equal(0, Get("TextBoxWhiteCaret", "SelectionStart"));
            // Focusing another caret box restores the white box's width, scale, row height and
            // z-index.
            Do("type TextBoxImageCaret x");
            Assert.Equal(100.0, Get("TextBoxWhiteCaret", "Width"));
            Assert.Equal(1.0, Get("TextBoxWhiteCaret", "RenderTransform.ScaleX"));
            Assert.Equal(25.0, Get("TextBoxWhiteCaret", "Parent.Height"));
            Assert.Equal(0, Canvas.GetZIndex((System.Windows.UIElement)Get("TextBoxWhiteCaret", "Parent")));
        }

        [Fact]
        public void ClipboardButtonsCutCopyPasteAndLog()
        {
            // Copy, cut and paste each log one success line with the text they handled; pasting
            // the cut word back where it was rebuilds the original string.
            Open("TextBox - Clipboard", "type myCustomTextBox Hello World", "select myCustomTextBox World", "click copyButton",
                "select myCustomTextBox Hello", "click cutButton", "click pasteButton");
            Assert.Equal("Hello World", Get("myCustomTextBox"));
            Assert.Equal("Log:\nCopy operation completed succesfully: World\nCut operation completed succesfully: Hello\n"
                + "Paste operation completed succesfully: Hello\n", Get("log"));
        }

        [Fact]
        public void ClipboardEmptySelectionAndEmptyClipboardAreLogged()
        {
            // Copy with no selection and paste with an empty clipboard are each logged as empty,
            // yet the paste still removes the selected "ell", leaving "Ho".
            Open("TextBox - Clipboard", "type myCustomTextBox Hello", "click copyButton", "select myCustomTextBox ell", "click pasteButton");
            Assert.Equal("Ho", Get("myCustomTextBox"));
            Assert.Equal("Log:\nCopy operation resulted in empty string\nPaste operation resulted in empty string\n", Get("log"));
        }

        [Fact]
        public void ClipboardShortcutsRunThroughTheLoggingHandler()
        {
            // Ctrl+X and Ctrl+V pass through the same logging handler as the buttons: the cut and
            // both pastes each add a line, and the text ends with the cut word twice.
            Open("TextBox - Clipboard", "type myCustomTextBox Hello World", "select myCustomTextBox World",
                "key myCustomTextBox Ctrl+X", "key myCustomTextBox Ctrl+V", "key myCustomTextBox Ctrl+V");
            Assert.Equal("Hello WorldWorld", Get("myCustomTextBox"));
            Assert.EndsWith("Cut operation completed succesfully: World\nPaste operation completed succesfully: World\n"
                + "Paste operation completed succesfully: World\n", (string)Get("log"));
        }

        [Fact]
        public void DelayedClipboardAccessIsRefused()
        {
            Open("TextBox - Clipboard", "type myCustomTextBox Hello World", "select myCustomTextBox World");
            // The delayed copy is refused with a SecurityException shown in a message box; the
            // delayed cut leaves the text unchanged, and both operations log a failure.
            Assert.StartsWith("[messagebox] : Clipboard access denied: System.Security.SecurityException", Do("click delayCopyButton"));
            Do("click delayCutButton");
            Assert.Equal("Hello World", Get("myCustomTextBox"));
            Assert.Contains("\nCopy operation failed: ", (string)Get("log"));
            Assert.Contains("\nCut operation failed: ", (string)Get("log"));
        }

        [Fact]
        public void ClipboardStatusLineFollowsTheClipboardEverySecond()
        {
            // The status line is refreshed once a second, so each read waits 1000 ms after the
            // change.
            Open("TextBox - Clipboard", "wait 1000");
            Assert.Equal("Clipboard contains text: FALSE", Get("status"));
            Do("type myCustomTextBox Hi", "select myCustomTextBox Hi", "click copyButton", "wait 1000");
            Assert.Equal("Clipboard contains text: TRUE", Get("status"));
        }

        [Fact]
        public void TooltipsShowTextImagesAndTheCustomer()
        {
            Open("ToolTip");
            // A string tooltip is printed as its text, an image tooltip's output starts with
            // Image, and the customer tooltip prints its element tree, one TextBlock per field.
            Assert.Equal("[tooltip] I'm ToolTip of Button", Do("hover Button"));
            Assert.StartsWith("Image", Do("hover CheckBox"));
            Assert.Equal("StackPanel\n  TextBlock Text=\"John\"\n  TextBlock Text=\"Doe\"\n  TextBlock Text=\"555 Five Street\"", Do("hover customerTB"));
        }

        [Fact]
        public void RefusedValuesShowTheirValidationTooltipUntilMended()
        {
            // Each refused value shows its own validation message as a tooltip.
            Open("ToolTip", "type validatedTextBox Bad", "click agreeCheckBox", "click opt1CheckBox");
            Assert.Equal("[tooltip] You have entered some data incorrectly, probably due to simple ineptitude.", Do("hover validatedTextBox"));
            Assert.Equal("[tooltip] must be checked", Do("hover agreeCheckBox"));
            Assert.Equal("[tooltip] You must select a valid option.", Do("hover opt1CheckBox"));
            // After corrected text and a second click on each box no tooltip appears, so the three
            // hovers return an empty string.
            Do("select validatedTextBox Bad", "type validatedTextBox Good", "click agreeCheckBox", "click opt1CheckBox");
            Assert.Equal("", Do("hover validatedTextBox", "hover agreeCheckBox", "hover opt1CheckBox"));
        }

        [Fact]
        public void NumericTextBoxKeepsTypedDigitsOnlyButPastesAnything()
        {
            // Typing drops the letter and keeps 123, while a paste inserts letters anyway.
            Open("TextBox", "type numericTextBox 12a3");
            Assert.Equal("123", Get("numericTextBox"));
            Do("select TextBoxLeft Left", "key TextBoxLeft Ctrl+C", "key numericTextBox Ctrl+V");
            Assert.Contains("Left", (string)Get("numericTextBox"));
        }
    }
}
