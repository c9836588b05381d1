/*
 * Drives the RichTextBox sample through a PluginDriver the way a user would. It checks the
 * formatting toolbar, its font, size, colour and target selectors, the hyperlink and UI element
 * dialogs, and the serialized view of the box's content. It then tests RichTextSerializer and
 * BasicSerializer directly. xUnit creates a new instance for each test, so each test gets its own
 * driver, started by the constructor on the #RichTextBox page with the sample text in the box.
 * Small helpers run commands in order, commit typed text with a key, read toggle state, and reach
 * the first paragraph and its runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Jolt.Test.Serializers;
using PluginHost;
using SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// The RichTextBox sample, its formatting toolbar, selectors and dialogs, driven as the user does, and the
    /// serializers' rules.
    /// </summary>
    public class RichTextTests
    {
        /// <summary>
        /// This is the box's starting text. Tests compare PlainText with it to prove that an action
        /// changed nothing, and they select words from it by their text.
        /// </summary>
        const string Sample = "Type here, select some text and format it with the toolbar above.";
        /// <summary>
        /// A slash in a path names a part inside a named selector, such as the edit box or the
        /// combo box of FontFamilySelector.
        /// </summary>
        const string FamilyBox = "FontFamilySelector/ValueEditTextBox", SizeBox = "FontSizeSelector/ValueEditTextBox";
        const string ColorBox = "ForegroundSelector/ValueEditTextBox", TargetBox = "TargetNameSelectorControl/ValueEditTextBox";
        const string FamilyList = "FontFamilySelector/ValueSelectorComboBox", SizeList = "FontSizeSelector/ValueSelectorComboBox";
        const string ColorList = "ForegroundSelector/ValueSelectorComboBox";

        readonly PluginDriver driver = new PluginDriver();

        public RichTextTests()
        {
            driver.Start("http://localhost/TestPage.html#RichTextBox");
        }

        void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                driver.Run(command);
            }
        }

        /// <summary>
        /// Types the text, then presses a key, Enter by default. Tests pass other keys to see what
        /// happens when the text is not committed.
        /// </summary>
        void Commit(string box, string text, string key = "Enter")
        {
            Do("type " + box + " " + text, "key " + box + " " + key);
        }

        bool? On(string name)
        {
            // IsChecked is bool? on toggle buttons, so the cast keeps a null state visible to the
            // asserts.
            return (bool?)driver.Get(name, "IsChecked");
        }

        RichTextBox Rtx
        {
            get { return (RichTextBox)driver.Find("rtx"); }
        }

        InlineCollection Inlines
        {
            get { return ((Paragraph)Rtx.Blocks[0]).Inlines; }
        }

        Run RunOf(string text)
        {
            // Returns the one Run in the first paragraph whose text matches exactly, or null, and
            // throws if two match. A word can only be found this way once formatting has split it
            // into its own run.
            return Inlines.OfType<Run>().SingleOrDefault(r => r.Text == text);
        }

        string Serialized()
        {
            // Waits 120 ms, which is longer than the tenth of a second the serialized view is
            // expected to take to follow the text.
            driver.Run("wait 120");
            return (string)driver.Get("rtxSerialized", "Text");
        }

        [Fact]
        public void SerializedViewFollowsTheTextWithinATenthOfASecond()
        {
            // Selecting all and typing replaces the sample with Hi.
            Do("click SelectAllButton", "type rtx Hi");
            XElement tree = XElement.Parse(Serialized());
            // Dispatcher and Parent are not written as attributes.
            Assert.Null(tree.Attribute("Dispatcher"));
            Assert.Null(tree.Attribute("Parent"));
            // Collections become nested elements named Type.Property, for example
            // RichTextBox.Blocks holding a Paragraph.
            XElement run = tree.Element("RichTextBox.Blocks").Element("Paragraph").Element("Paragraph.Inlines").Element("Run");
            Assert.Equal("Hi", (string)run.Attribute("Text"));

            driver.Run("type rtx !");
            Assert.Contains("Text=\"Hi!\"", Serialized());

            // Once another sample is shown, the left one's view is no longer written.
            TextBox view = (TextBox)driver.Find("rtxSerialized");
            Do("select lbMenu Slider");
            // Clearing the view by hand and waiting past the refresh delay shows that nothing
            // writes to it again.
            view.Text = "";
            driver.Run("wait 120");
            Assert.Equal("", view.Text);
        }

        [Fact]
        public void ToolbarOnTheSampleBoxTogglesBoldItalicUnderlineOnTheSelection()
        {
            // Selects that phrase in the sample. Each toggle acts on the selection, which splits
            // it into its own run.
            Do("select rtx select some", "click BoldToggleButton", "click ItalicToggleButton", "click UnderlineToggleButton");
            // The toolbar is attached to the sample box and returns focus to it after a click.
            Assert.Same(Rtx, driver.Get("formattingToolbar", "RichTextControl"));
            Assert.Same(Rtx, FocusManager.GetFocusedElement());
            Run run = RunOf("select some");
            Assert.Equal(FontWeights.Bold, run.FontWeight);
            Assert.Equal(FontStyles.Italic, run.FontStyle);
            // Underline is the shared TextDecorations.Underline instance, and turning it off sets
            // null.
            Assert.Same(TextDecorations.Underline, run.TextDecorations);

            Do("click BoldToggleButton", "click ItalicToggleButton", "click UnderlineToggleButton");
            run = RunOf("select some");
            Assert.Equal(FontWeights.Normal, run.FontWeight);
            Assert.Equal(FontStyles.Normal, run.FontStyle);
            Assert.Null(run.TextDecorations);
        }

        [Fact]
        public void ToolbarFollowsTheCaretAndKeepsMixedValuesAsTheyWere()
        {
            // Formats "select some", then selects "Type", which lies outside that run, so bold
            // reads as off.
            Do("select rtx select some", "click BoldToggleButton", "click UnderlineToggleButton",
                "select " + FamilyList + " Arial", "select " + SizeList + " 14",
                "select " + ColorList + " #11", "click CenterAlignmentRadioButton", "select rtx Type");
            Assert.False(On("BoldToggleButton"));

            // Selecting "some" inside the formatted run reads its formats back into the toolbar.
            driver.Run("select rtx some");
            Assert.True(On("BoldToggleButton"));
            Assert.True(On("UnderlineToggleButton"));
            Assert.Equal("Arial", driver.Get(FamilyBox, "Text"));
            Assert.Equal("14", driver.Get(SizeBox, "Text"));
            // The colour picked from the list reads back as Red.
            Assert.Equal(Colors.Red, driver.Get("ForegroundSelector", "ColorValue"));
            Assert.True(On("CenterAlignmentRadioButton"));

            // Mixed: bold stays as it was, underline shows off; no alignment shows for two different ones.
            driver.Run("select rtx here, select");
            Assert.True(On("BoldToggleButton"));
            Assert.False(On("UnderlineToggleButton"));

            // Ctrl+End and Enter start a second paragraph, which is right-aligned while the first
            // stays centred, before everything is selected.
            Do("key rtx Ctrl+End", "key rtx Enter", "type rtx Second", "click RightAlignmentRadioButton", "click SelectAllButton");
            foreach (string radio in new[] { "LeftAlignment", "CenterAlignment", "RightAlignment", "Justify" })
            {
                Assert.False(On(radio + "RadioButton"));
            }
        }

        [Fact]
        public void FontFamilyIsPickedOrTypedAndBackspaceRecommitsTheCurrentOne()
        {
            // Picking from the list and committing typed text both set the family of the selected
            // run.
            Do("select rtx select some", "select " + FamilyList + " Arial");
            Assert.Equal("Arial", RunOf("select some").FontFamily.Source);
            Commit(FamilyBox, "Courier New");
            Assert.Equal("Courier New", RunOf("select some").FontFamily.Source);

            List<string> raised = new List<string>();
            ((FontFamilySelector)driver.Find("FontFamilySelector")).FontFamilyValueChanged += (s, e) => raised.Add(e.NewValue.Source);
            // Pressing Back instead of Enter abandons the partial name and recommits the current
            // family, which raises the event with Courier New.
            Commit(FamilyBox, "Verd", "Back");
            Assert.Equal("Courier New", driver.Get(FamilyBox, "Text"));
            // Picking Verdana twice raises the event only once, so a repeat of the same family is
            // not reported again.
            Do("select " + FamilyList + " Verdana", "select " + FamilyList + " Verdana");
            Assert.Equal(new[] { "Courier New", "Verdana" }, raised);
        }

        [Fact]
        public void FontSizeIsPickedOrTypedAndABadSizeIsRefused()
        {
            Do("select rtx select some", "select " + SizeList + " 14");
            Assert.Equal(14.0, RunOf("select some").FontSize);
            // The run keeps the full typed size, but the box shows at most two decimals, so 12.333
            // is applied as is and displayed as 12.33.
            Commit(SizeBox, "13.5");
            Assert.Equal(13.5, RunOf("select some").FontSize);
            Assert.Equal("13.5", driver.Get(SizeBox, "Text"));
            Commit(SizeBox, "12.333");
            Assert.Equal("12.33", driver.Get(SizeBox, "Text"));

            List<double> raised = new List<double>();
            ((FontSizeSelector)driver.Find("FontSizeSelector")).FontSizeValueChanged += (s, e) => raised.Add(e.NewValue);
            // "abc", a Tab-committed "20" and "-4" are all refused. The box shows 12.33 again, the
            // run keeps 12.333, and each attempt raises the event with the current size, three
            // times in all.
            Commit(SizeBox, "abc");
            Commit(SizeBox, "20", "Tab");
            Commit(SizeBox, "-4");
            Assert.Equal("12.33", driver.Get(SizeBox, "Text"));
            Assert.Equal(12.333, RunOf("select some").FontSize);
            Assert.Equal(new[] { 12.333, 12.333, 12.333 }, raised);
        }

        [Fact]
        public void TextColourIsPickedOrTypedAndABadColourAppliesNothing()
        {
            // After the list pick and a typed space, the edit box shows the applied colour as
            // #AARRGGBB text on white.
            Do("select rtx select some", "select " + ColorList + " #11", "type " + ColorBox + " ");
            Assert.Equal(Colors.Red, ((SolidColorBrush)RunOf("select some").Foreground).Color);
            Assert.Equal("#FFFF0000", driver.Get(ColorBox, "Text"));
            Assert.Equal(Colors.White, driver.Get(ColorBox, "Background.Color"));

            // A committed #AARRGGBB string is applied to the run, and the box is then emptied.
            Commit(ColorBox, "#FF00FF00");
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), ((SolidColorBrush)RunOf("select some").Foreground).Color);
            Assert.Equal("", driver.Get(ColorBox, "Text"));

            driver.Run("select rtx Type");
            // An unparsable colour applies nothing, so "Type here, " is still found as one whole
            // run.
            Commit(ColorBox, "notacolor");
            Assert.NotNull(RunOf("Type here, "));
        }

        [Fact]
        public void AlignmentRadioAlignsTheParagraph()
        {
            // Alignment is set on the paragraph, not on the run, and focus goes back to the box.
            Do("select rtx some", "click CenterAlignmentRadioButton");
            Assert.Equal(TextAlignment.Center, ((Paragraph)Rtx.Blocks[0]).TextAlignment);
            Assert.True(On("CenterAlignmentRadioButton"));
            Assert.Same(Rtx, FocusManager.GetFocusedElement());
        }

        [Fact]
        public void HyperlinkDialogInsertsALinkAtTheSelection()
        {
            Do("select rtx here", "click InsertHyperlinkButton", "type UriStringTextBox http://example.com",
                "select UriKindComboBox Absolute", "select TargetNameSelectorControl/ValueSelectorComboBox _blank",
                "type HyperlinkTextTextBox Example", "click OKButton");
            Hyperlink link = Inlines.OfType<Hyperlink>().Single();
            Assert.Equal(new Uri("http://example.com/"), link.NavigateUri);
            Assert.Equal("_blank", link.TargetName);
            // The typed text becomes the link's only Run.
            Assert.Equal("Example", ((Run)link.Inlines.Single()).Text);
            Assert.Contains("<Hyperlink ", Serialized());
        }

        [Fact]
        public void HyperlinkDialogInsertsNothingOnCancelABadAddressOrInsideALink()
        {
            // Cancel, and then Escape, each close the dialog without inserting anything.
            Do("select rtx here", "click InsertHyperlinkButton", "type UriStringTextBox http://a.org",
                "type HyperlinkTextTextBox Link", "click CancelButton", "click InsertHyperlinkButton", "key UriStringTextBox Escape");
            // The driver can no longer find the dialog's box, which shows the dialog has left the
            // tree.
            Assert.Contains("[error] no element named 'UriStringTextBox'", driver.Run("get UriStringTextBox Text"));
            // With the kind set to Absolute, "abc" does not parse, so OK inserts nothing.
            Do("click InsertHyperlinkButton", "select UriKindComboBox Absolute", "type UriStringTextBox abc", "click OKButton");
            Assert.Equal(Sample, Rtx.PlainText);

            // The first OK replaces "here" with a link that reads "Link". Selecting "in" inside
            // that link and pressing OK again leaves the text unchanged, so no link is nested.
            Do("click InsertHyperlinkButton", "type UriStringTextBox http://a.org", "click OKButton",
                "select rtx in", "click InsertHyperlinkButton", "click OKButton");
            Assert.Equal(Sample.Replace("here", "Link"), Rtx.PlainText);

            // Typing x and then Back leaves the address empty. With "Relative or absolute" and
            // Enter in the text box, a link with a null NavigateUri is inserted ahead of the
            // earlier one.
            Do("select rtx Type", "click InsertHyperlinkButton", "type UriStringTextBox x", "key UriStringTextBox Back",
                "select UriKindComboBox Relative or absolute", "key HyperlinkTextTextBox Enter");
            Hyperlink[] links = Inlines.OfType<Hyperlink>().ToArray();
            Assert.Null(links[0].NavigateUri);
            Assert.Equal(new Uri("http://a.org/"), links[1].NavigateUri);
        }

        [Fact]
        public void UIElementDialogInsertsTheTypedXaml()
        {
            Do("select rtx here", "click InsertInlineUIContainerButton");
            // The dialog opens with a commented template that ends, after a bare carriage return,
            // in a sample Button.
            Assert.EndsWith("-->\r<Button Content=\"Button Content\"/>", (string)driver.Get("XamlTextBox", "Text"));
            driver.Run("click OKButton");
            InlineUIContainer container = Inlines.OfType<InlineUIContainer>().Single();
            // The inserted content ends up wrapped: the container's child is a Grid whose only
            // child is the Button.
            Assert.Equal("Button Content", ((Button)((Grid)container.Child).Children.Single()).Content);

            // The container's Child is written as a nested Grid element, not as an attribute.
            XElement serialized = XElement.Parse(Serialized()).Descendants("InlineUIContainer").Single();
            Assert.Null(serialized.Attribute("Child"));
            Assert.Equal("Grid", serialized.Elements().Single().Name.LocalName);
        }

        [Fact]
        public void UIElementDialogRefusesBadXamlAndEscapeAndKeepsEnterForNewLines()
        {
            // Unclosed XAML is refused, and nothing is inserted.
            Do("select rtx here", "click InsertInlineUIContainerButton", "type XamlTextBox <Button", "click OKButton");
            Assert.Equal(Sample, Rtx.PlainText);

            // Enter adds a carriage return instead of confirming, and the text typed earlier is
            // still in the box.
            Do("click InsertInlineUIContainerButton", "key XamlTextBox Enter");
            Assert.Equal("<Button\r", driver.Get("XamlTextBox", "Text"));
            // Escape closes the dialog without inserting, even when the XAML is valid.
            Commit("XamlTextBox", "<Button/>", "Escape");
            Assert.Empty(Inlines.OfType<InlineUIContainer>());
            Assert.Contains("[error] no element named 'XamlTextBox'", driver.Run("get XamlTextBox Text"));
        }

        [Fact]
        public void WrapToggleSavesAndRestoresTheScrollBar()
        {
            // Starts from NoWrap with a visible horizontal bar, then turns wrapping on.
            Do("set rtx TextWrapping NoWrap", "set rtx HorizontalScrollBarVisibility Visible", "click TextWrappingToggleButton");
            Assert.Equal(TextWrapping.Wrap, Rtx.TextWrapping);

            // The bar is changed to Disabled, and turning wrapping off brings back the Visible
            // value saved when wrapping was turned on.
            Do("set rtx HorizontalScrollBarVisibility Disabled", "click TextWrappingToggleButton");
            Assert.Equal(TextWrapping.NoWrap, Rtx.TextWrapping);
            Assert.Equal(ScrollBarVisibility.Visible, Rtx.HorizontalScrollBarVisibility);
        }

        [Fact]
        public void ReadOnlyToggleLocksTheTextAndSwapsItsIcon()
        {
            // Read-only blocks typing, and the icons swap by setting their opacity to 0 or 1.
            Do("click IsReadOnlyToggleButton", "type rtx XYZ");
            Assert.True(Rtx.IsReadOnly);
            Assert.Equal(Sample, Rtx.PlainText);
            Assert.Equal(0.0, driver.Get("IsReadOnlyFalseIcon", "Opacity"));
            Assert.Equal(1.0, driver.Get("IsReadOnlyTrueIcon", "Opacity"));

            driver.Run("click IsReadOnlyToggleButton");
            Assert.False(Rtx.IsReadOnly);
            Assert.Equal(1.0, driver.Get("IsReadOnlyFalseIcon", "Opacity"));
        }

        [Fact]
        public void FlowDirectionToggleSwitchesTheBoxAndItsLabel()
        {
            // After each switch the toggle's label reads RTL or LTR.
            Do("click FlowDirectionToggleButton");
            Assert.Equal(FlowDirection.RightToLeft, Rtx.FlowDirection);
            Assert.Equal("RTL", driver.Get("FlowDirectionToggleButton", "Content"));

            driver.Run("click FlowDirectionToggleButton");
            Assert.Equal(FlowDirection.LeftToRight, Rtx.FlowDirection);
            Assert.Equal("LTR", driver.Get("FlowDirectionToggleButton", "Content"));
        }

        [Fact]
        public void SelectAllSelectsTheWholeDocument()
        {
            // The selection covers the whole sample, and focus returns to the box.
            Do("click SelectAllButton");
            Assert.Equal(Sample, Rtx.Selection.Text);
            Assert.Same(Rtx, FocusManager.GetFocusedElement());
        }

        [Fact]
        public void TargetNameIsPickedOrTypedAndEnterOrEscapeKeepTheDialogOpen()
        {
            // The target selector sits inside the hyperlink dialog, so the dialog is opened first.
            Do("click InsertHyperlinkButton", "select TargetNameSelectorControl/ValueSelectorComboBox _blank");
            TargetNameSelector selector = (TargetNameSelector)driver.Find("TargetNameSelectorControl");
            Assert.Equal("_blank", selector.TargetNameValue);
            Commit(TargetBox, "myFrame");
            Assert.Equal("myFrame", selector.TargetNameValue);
            // Escape abandons the typed name and restores myFrame.
            Commit(TargetBox, "other", "Escape");
            Assert.Equal("myFrame", driver.Get(TargetBox, "Text"));
            // Text typed without being committed is dropped when typing moves to another field,
            // and neither Enter nor Escape closed the dialog.
            Do("type " + TargetBox + " dropped", "type HyperlinkTextTextBox t");
            Assert.Equal("myFrame", driver.Get(TargetBox, "Text"));
            Assert.True(((ChildWindow)driver.Find("InsertHyperlinkDialogControl")).IsShown);
        }

        /// <summary>
        /// Gives the serializer properties and fields of several kinds. Framework and Element hold
        /// controls, which are not written as attributes, while Number, Brush and the null Missing
        /// are.
        /// </summary>
        public class Holder
        {
            public Button Framework { get; set; }
            public UIElement Element { get; set; }
            public double Number { get; set; }
            public Brush Brush = new SolidColorBrush(Colors.Red);
            public string Missing;
        }

        /// <summary>
        /// A value type with a string, a double and a list, used to check how struct fields are
        /// written.
        /// </summary>
        public struct Mark
        {
            public string Label;
            public double Value;
            public List<int> Items;
        }

        [Fact]
        public void SerializerWritesValuesAsAttributesAndTreesAsElements()
        {
            RichTextSerializer serializer = new RichTextSerializer();
            // Null input yields an element named Null.
            Assert.Equal("<Null />", serializer.SerializeObject(null).ToString());
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German culture uses a comma as the decimal separator, so the expected "0.1235" shows
            // that numbers are written culture-free and rounded to four decimals.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XElement holder = serializer.SerializeObject(new Holder { Framework = new Button(), Element = new Button { Content = "b" }, Number = 0.123456 });
                Assert.Equal(new[] { "Number", "Brush", "Missing" }, holder.Attributes().Select(a => a.Name.LocalName));
                // A brush is written as its colour's #AARRGGBB text, and a null field as Null.
                Assert.Equal(new[] { "0.1235", "#FFFF0000", "Null" }, holder.Attributes().Select(a => a.Value));
                XElement button = holder.Element("Holder.Element").Element("Button");
                Assert.Equal("b", (string)button.Attribute("Content"));
                // An object with members gets no text node, while a bare double is written as the
                // element's text.
                Assert.Empty(holder.Nodes().OfType<XText>());
                Assert.Equal("1.5", serializer.SerializeObject(1.5).Nodes().OfType<XText>().Single().Value);
                // A string is walked as an object, so its Length property appears as an attribute.
                Assert.Equal("2", (string)serializer.SerializeObject("ab").Attribute("Length"));
                Assert.Equal("Null", (string)serializer.SerializeObject(new Mark { Value = 0.123456 }).Attribute("Label"));
                Assert.Equal("0.1235", (string)serializer.SerializeObject(new Mark { Value = 0.123456, Items = new List<int>() }).Attribute("Value"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Exposes BasicSerializer's converter table, ignore table and FindClosestParentType to the
        /// tests. Attribute and Ignore return this, so calls can be chained.
        /// </summary>
        class TestSerializer : BasicSerializer
        {
            public TestSerializer Attribute(Type type, Func<object, object> convert)
            {
                AttributeSerializers.Add(type, o => convert(o));
                return this;
            }

            public object Convert(Type type, object o)
            {
                return AttributeSerializers[type](o);
            }

            public Type Closest(Type type, params Type[] types)
            {
                return FindClosestParentType(type, types);
            }

            public TestSerializer Ignore(Type type, params string[] names)
            {
                IgnoredTypeAttributeNames.Add(type, new List<string>(names));
                return this;
            }
        }

        [Fact]
        public void SerializerLookupPrefersAClassThenTheNarrowestInterface()
        {
            TestSerializer serializer = new TestSerializer();
            // Closest picks the candidate nearest to the type. A listed base class beats an
            // interface, so double gives ValueType over IFormattable, and otherwise the narrowest
            // interface wins, as IList over IEnumerable. The order of the candidates does not
            // matter.
            Assert.Equal(typeof(IFormattable), serializer.Closest(typeof(double), typeof(Size), typeof(IFormattable)));
            Assert.Equal(typeof(ValueType), serializer.Closest(typeof(double), typeof(IFormattable), typeof(ValueType)));
            Assert.Equal(typeof(IList), serializer.Closest(typeof(List<int>), typeof(IEnumerable), typeof(IList)));
            Assert.Equal(typeof(IList), serializer.Closest(typeof(List<int>), typeof(IList), typeof(IEnumerable)));
            Assert.Equal(typeof(Control), serializer.Closest(typeof(Button), typeof(UIElement), typeof(Control), typeof(object)));
            Assert.Equal(typeof(Control), serializer.Closest(typeof(Button), typeof(object), typeof(Control), typeof(UIElement)));
            // Names ignored on UIElement are also left out for a Button, which derives from it.
            XElement button = new TestSerializer().Ignore(typeof(UIElement), "Opacity", "Visibility").SerializeObject(new Button());
            Assert.Null(button.Attribute("Opacity") ?? button.Attribute("Visibility"));

            // Adding a converter for IComparable, which double also implements, makes serializing
            // a Holder throw the ambiguity exception.
            Assert.Throws<SerializerBase.SerializerAmbiguityException>(
                () => new TestSerializer().Attribute(typeof(IComparable), o => "c").SerializeObject(new Holder()));
            // A converter for double that returns an int makes serialization fail with the
            // incorrect-type exception.
            Assert.Throws<SerializerBase.SerializerIncorrectTypeException>(
                () => new TestSerializer().Attribute(typeof(double), o => 5).SerializeObject(new Holder()));
            // Size has no entry in the table, so the lookup throws the unsupported-type exception.
            Assert.Throws<SerializerBase.SerializerUnsupportedTypeSerializerException>(() => serializer.Convert(typeof(Size), "x"));
        }
    }
}
