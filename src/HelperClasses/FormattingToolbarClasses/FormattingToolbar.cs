/*
 * Links a RichTextBox to a set of template buttons and selectors: the toolbar shows the formatting
 * of the box's current selection and applies the user's choices back to that selection.
 * OnApplyTemplate looks up each named template part and assigns it to a private property. That
 * property's setter hooks up the part's Click or value-changed handler; for bold, italic and
 * underline it also adds a two-way binding to a private dependency property. Setting
 * RichTextControl subscribes to SelectionChanged, which reads each property from the selection and
 * pushes it into the toolbar. The toolbar handlers write values back with ApplyPropertyValue and
 * return focus to the box. Two dialogs made in the constructor insert hyperlinks and inline UI
 * elements through their Closed events.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Documents;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    /// <summary>
    /// These names must match the x:Name values in the control template, because OnApplyTemplate
    /// looks up the same strings. A part that is missing or of another type becomes null, and the
    /// feature it drives stays inactive without an error.
    /// </summary>
    [TemplatePart(Name = "ForegroundSelector", Type = typeof(ColorSelector))]
    [TemplatePart(Name = "ItalicToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "UnderlineToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "FontFamilySelector", Type = typeof(FontFamilySelector))]
    [TemplatePart(Name = "FontSizeSelector", Type = typeof(FontSizeSelector))]
    [TemplatePart(Name = "InsertHyperlinkButton", Type = typeof(Button))]
    [TemplatePart(Name = "LeftAlignmentRadioButton", Type = typeof(RadioButton))]
    [TemplatePart(Name = "CenterAlignmentRadioButton", Type = typeof(RadioButton))]
    [TemplatePart(Name = "RightAlignmentRadioButton", Type = typeof(RadioButton))]
    [TemplatePart(Name = "JustifyRadioButton", Type = typeof(RadioButton))]

    [TemplatePart(Name = "IsReadOnlyToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "BoldToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "TextWrappingToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "InsertInlineUIContainerButton", Type = typeof(Button))]
    [TemplatePart(Name = "FlowDirectionToggleButton", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "SelectAllButton", Type = typeof(Button))]
    public class FormattingToolbar : Control
    {
        /// <summary>
        /// The _contentLoaded flag turns repeat calls into no-ops, so the XAML resource is loaded
        /// into this instance at most once. The constructor calls this before it creates the
        /// dialogs.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/SilverlightControlDemoPage;component/HelperClasses/FormattingToolbarClasses/FormattingToolbar.xaml", System.UriKind.Relative));
        }


        /// <summary>
        /// Set by InitializeComponent the first time it runs and never cleared.
        /// </summary>
        private bool _contentLoaded;
        /// <summary>
        /// The bindings built in the toggle-button setters use these registered names as paths.
        /// Renaming a registration without renaming the path breaks that two-way link silently.
        /// Each defaults to false.
        /// </summary>
        private static DependencyProperty IsBoldProperty = DependencyProperty.Register("IsBold", typeof(bool), typeof(FormattingToolbar),
            new PropertyMetadata(default(bool)));
        private static DependencyProperty IsItalicProperty = DependencyProperty.Register("IsItalic", typeof(bool), typeof(FormattingToolbar),
            new PropertyMetadata(default(bool)));
        private static DependencyProperty IsUnderlineProperty = DependencyProperty.Register("IsUnderline", typeof(bool), typeof(FormattingToolbar),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// SelectionChanged sets these to match the selection, and the two-way bindings carry the
        /// value into the toggle's IsChecked. A click goes the other way: ToggleButton flips
        /// IsChecked before it raises Click, so the Click handlers read the value the user just
        /// chose.
        /// </summary>
        private bool IsBold { get { return (bool)GetValue(IsBoldProperty); } set { SetValue(IsBoldProperty, value); } }
        private bool IsItalic { get { return (bool)GetValue(IsItalicProperty); } set { SetValue(IsItalicProperty, value); } }
        private bool IsUnderline { get { return (bool)GetValue(IsUnderlineProperty); } set { SetValue(IsUnderlineProperty, value); } }

        /// <summary>
        /// Write-only setters that push the selection's values into the selectors. A null family is
        /// ignored, and so is a size of zero or below (for example 0 or -1), so the selector keeps
        /// its last value. If the selector part is absent, nothing happens.
        /// </summary>
        private FontFamily FontFamilyValue { set { if (value != null && FontFamilySelector != null) { FontFamilySelector.FontFamilyValue = value; } } }
        private double FontSizeValue { set { if (value > 0 && FontSizeSelector != null) { FontSizeSelector.FontSizeValue = value; } } }
        /// <summary>
        /// There is no value filter here because a Color is a struct and cannot be null. Any colour
        /// read from the selection reaches the selector whenever that selector exists.
        /// </summary>
        private Color ForegroundValue { set { if (ForegroundSelector != null) { ForegroundSelector.ColorValue = value; } } }
        /// <summary>
        /// Null means the value read from the selection was not a TextAlignment. In that case all
        /// four radio buttons are cleared, so no alignment is shown as active.
        /// </summary>
        private TextAlignment? TextAlignmentValue
        {
            set
            {
                if (value != null)
                {
                    // Only the matching button is set to checked here. The other three are not
                    // touched by this branch.
                    switch ((TextAlignment)value)
                    {
                        case TextAlignment.Left:
                            if (LeftAlignmentRadioButton != null) LeftAlignmentRadioButton.IsChecked = true; break;
                        case TextAlignment.Center:
                            if (CenterAlignmentRadioButton != null) CenterAlignmentRadioButton.IsChecked = true; break;
                        case TextAlignment.Right:
                            if (RightAlignmentRadioButton != null) RightAlignmentRadioButton.IsChecked = true; break;
                        case TextAlignment.Justify:
                            if (JustifyRadioButton != null) JustifyRadioButton.IsChecked = true; break;
                        // Any TextAlignment outside these four leaves the radio buttons as they
                        // are, and the return below skips the clearing loop.
                        default: break;
                    }
                    return;
                }
                // The array can hold nulls for template parts that were not found, which is why
                // each entry is checked before use.
                foreach (RadioButton alignment in new RadioButton[] { LeftAlignmentRadioButton, CenterAlignmentRadioButton, RightAlignmentRadioButton, JustifyRadioButton })
                {
                    if (alignment != null) alignment.IsChecked = false;
                }
            }
        }


        /// <summary>
        /// The handler is taken off the previous box before it is added to the new one, so only
        /// the current box drives this toolbar, and only once.
        /// </summary>
        public RichTextBox RichTextControl { get { return richTextControl; } set { if (richTextControl != null) richTextControl.SelectionChanged -= RichTextControl_SelectionChanged; richTextControl = value; if (RichTextControl != null) RichTextControl.SelectionChanged += RichTextControl_SelectionChanged; } }
        /// <summary>
        /// Each assignment builds a new two-way binding whose Source is this toolbar, links it to
        /// the button's IsChecked, and then subscribes Click. The field is stored first so the
        /// getter returns the new button at once.
        /// </summary>
        private ToggleButton BoldToggleButton { get { return boldToggleButton; } set { boldToggleButton = value; if (boldToggleButton != null) { bindingIsBold = new Binding("IsBold"); bindingIsBold.Mode = BindingMode.TwoWay; bindingIsBold.Source = this; boldToggleButton.SetBinding(ToggleButton.IsCheckedProperty, bindingIsBold); boldToggleButton.Click += boldToggleButton_Click; } } }
        /// <summary>
        /// Same pattern as bold, with IsItalic as the binding path and italicToggleButton_Click as
        /// the handler.
        /// </summary>
        private ToggleButton ItalicToggleButton { get { return italicToggleButton; } set { italicToggleButton = value; if (italicToggleButton != null) { bindingIsItalic = new Binding("IsItalic"); bindingIsItalic.Mode = BindingMode.TwoWay; bindingIsItalic.Source = this; italicToggleButton.SetBinding(ToggleButton.IsCheckedProperty, bindingIsItalic); italicToggleButton.Click += italicToggleButton_Click; } } }
        private ToggleButton UnderlineToggleButton { get { return underlineToggleButton; } set { underlineToggleButton = value; if (underlineToggleButton != null) { bindingIsUnderline = new Binding("IsUnderline"); bindingIsUnderline.Mode = BindingMode.TwoWay; bindingIsUnderline.Source = this; underlineToggleButton.SetBinding(ToggleButton.IsCheckedProperty, bindingIsUnderline); underlineToggleButton.Click += underlineToggleButton_Click; } } }

        /// <summary>
        /// Each selector's value-changed event applies its value to the selection. If the selector
        /// exposes ValueEditTextBox at the moment it is assigned, that box's LostFocus hands focus
        /// back to the rich text box. When ValueEditTextBox is null at that point, the focus hook
        /// is never added.
        /// </summary>
        private FontFamilySelector FontFamilySelector { get { return fontFamilySelector; } set { fontFamilySelector = value; if (fontFamilySelector != null) { fontFamilySelector.FontFamilyValueChanged += fontFamilySelector_FontFamilyChanged; if (fontFamilySelector.ValueEditTextBox != null) fontFamilySelector.ValueEditTextBox.LostFocus += Selector_LostFocus; } } }
        private FontSizeSelector FontSizeSelector { get { return fontSizeSelector; } set { fontSizeSelector = value; if (fontSizeSelector != null) { fontSizeSelector.FontSizeValueChanged += fontSizeSelector_FontSizeChanged; if (fontSizeSelector.ValueEditTextBox != null) fontSizeSelector.ValueEditTextBox.LostFocus += Selector_LostFocus; } } }
        private ColorSelector ForegroundSelector { get { return foregroundSelector; } set { foregroundSelector = value; if (foregroundSelector != null) { foregroundSelector.ColorValueChanged += foregroundSelector_ColorValueChanged; if (foregroundSelector.ValueEditTextBox != null) foregroundSelector.ValueEditTextBox.LostFocus += Selector_LostFocus; } } }

        /// <summary>
        /// The radio buttons only get a Click handler. Their checked state is otherwise set by
        /// TextAlignmentValue from the selection.
        /// </summary>
        private RadioButton LeftAlignmentRadioButton { get { return leftAlignmentRadioButton; } set { leftAlignmentRadioButton = value; if (LeftAlignmentRadioButton != null) LeftAlignmentRadioButton.Click += leftAlignmentRadioButton_Click; } }
        private RadioButton CenterAlignmentRadioButton { get { return centerAlignmentRadioButton; } set { centerAlignmentRadioButton = value; if (CenterAlignmentRadioButton != null) CenterAlignmentRadioButton.Click += centerAlignmentRadioButton_Click; } }
        private RadioButton RightAlignmentRadioButton { get { return rightAlignmentRadioButton; } set { rightAlignmentRadioButton = value; if (RightAlignmentRadioButton != null) RightAlignmentRadioButton.Click += rightAlignmentRadioButton_Click; } }
        private RadioButton JustifyRadioButton { get { return justifyRadioButton; } set { justifyRadioButton = value; if (JustifyRadioButton != null) JustifyRadioButton.Click += justifyRadioButton_Click; } }

        /// <summary>
        /// The two insert buttons only open their dialogs, and the insertion itself happens in the
        /// dialogs' Closed handlers.
        /// </summary>
        private Button InsertHyperlinkButton { get { return insertHyperlinkButton; } set { insertHyperlinkButton = value; if (InsertHyperlinkButton != null) InsertHyperlinkButton.Click += InsertHyperlink_Click; } }
        private Button InsertInlineUIContainerButton { get { return insertInlineUIContainerButton; } set { insertInlineUIContainerButton = value; if (InsertInlineUIContainerButton != null) InsertInlineUIContainerButton.Click += InsertInlineUIContainer_Click; } }
        /// <summary>
        /// These toggles change properties of the whole RichTextBox, not of the selection.
        /// </summary>
        private ToggleButton TextWrappingToggleButton { get { return textWrappingToggleButton; } set { textWrappingToggleButton = value; if (TextWrappingToggleButton != null) TextWrappingToggleButton.Click += TextWrappingToggleButton_Click; } }
        private ToggleButton IsReadOnlyToggleButton { get { return isReadOnlyToggleButton; } set { isReadOnlyToggleButton = value; if (IsReadOnlyToggleButton != null) IsReadOnlyToggleButton.Click += IsReadOnlyToggleButton_Click; } }
        private ToggleButton FlowDirectionToggleButton { get { return flowDirectionToggleButton; } set { flowDirectionToggleButton = value; if (FlowDirectionToggleButton != null) FlowDirectionToggleButton.Click += FlowDirectionToggleButton_Click; } }
        private Button SelectAllButton { get { return selectAllButton; } set { selectAllButton = value; if (SelectAllButton != null) SelectAllButton.Click += SelectAllButton_Click; } }


        /// <summary>
        /// Each of these is replaced by the matching toggle-button setter with a binding whose
        /// Source is this toolbar.
        /// </summary>
        private Binding bindingIsBold = new Binding("IsBold");
        private Binding bindingIsItalic = new Binding("IsItalic");
        private Binding bindingIsUnderline = new Binding("IsUnderline");

        /// <summary>
        /// Holds the horizontal scrollbar visibility saved when wrapping is turned on, and restored
        /// when it is turned off. It starts as Auto, so turning wrapping off before it was ever
        /// turned on sets Auto.
        /// </summary>
        private ScrollBarVisibility backupHorizontalScrollBarVisibility = ScrollBarVisibility.Auto;


        /// <summary>
        /// Backing fields for the private part properties. The properties add the event wiring;
        /// these fields only hold references.
        /// </summary>
        RichTextBox richTextControl;

        ToggleButton boldToggleButton;
        ToggleButton italicToggleButton;
        ToggleButton underlineToggleButton;

        FontFamilySelector fontFamilySelector;
        FontSizeSelector fontSizeSelector;
        ColorSelector foregroundSelector;

        RadioButton leftAlignmentRadioButton;
        RadioButton centerAlignmentRadioButton;
        RadioButton rightAlignmentRadioButton;
        RadioButton justifyRadioButton;

        Button insertHyperlinkButton;
        Button insertInlineUIContainerButton;
        ToggleButton textWrappingToggleButton;
        ToggleButton isReadOnlyToggleButton;
        ToggleButton flowDirectionToggleButton;
        Button selectAllButton;


        /// <summary>
        /// Made once in the constructor, so the same two instances are shown on every click.
        /// </summary>
        InsertHyperlinkDialog insertHyperlinkDialog;
        InsertInlineUIConainerDialog insertInlineUIContainerDialog;

        /// <summary>
        /// Loads the XAML, creates both dialogs and attaches their Closed handlers once, so those
        /// handlers run after every showing. The inline dialog is given a starting snippet to edit.
        /// </summary>
        public FormattingToolbar()
        {
            this.InitializeComponent();

            insertHyperlinkDialog = new InsertHyperlinkDialog();
            insertInlineUIContainerDialog = new InsertInlineUIConainerDialog();

            insertHyperlinkDialog.Closed += InsertHyperlinkDialog_Closed;
            insertInlineUIContainerDialog.Closed += InsertInlineUIConainerDialog_Closed;

            // The user's text is later placed inside a Grid before parsing. A leading XML comment
            // followed by one or more elements therefore parses, as this preset shows.
            insertInlineUIContainerDialog.XamlValue = "<!-- You can insert any valid UIElement object, that can be parsed using XamlReader.Load -->\r" +
                "<Button Content=\"Button Content\"/>";
        }



        /// <summary>
        /// Every lookup uses "as", so a missing or wrongly typed part becomes null and its setter
        /// skips the wiring. Nothing here reads the current selection, so the parts only show the
        /// selection's formatting after the next SelectionChanged.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.BoldToggleButton = this.GetTemplateChild("BoldToggleButton") as ToggleButton;
            this.ItalicToggleButton = this.GetTemplateChild("ItalicToggleButton") as ToggleButton;
            this.UnderlineToggleButton = this.GetTemplateChild("UnderlineToggleButton") as ToggleButton;

            this.FontFamilySelector = this.GetTemplateChild("FontFamilySelector") as FontFamilySelector;
            this.FontSizeSelector = this.GetTemplateChild("FontSizeSelector") as FontSizeSelector;
            this.ForegroundSelector = this.GetTemplateChild("ForegroundSelector") as ColorSelector;

            this.LeftAlignmentRadioButton = this.GetTemplateChild("LeftAlignmentRadioButton") as RadioButton;
            this.CenterAlignmentRadioButton = this.GetTemplateChild("CenterAlignmentRadioButton") as RadioButton;
            this.RightAlignmentRadioButton = this.GetTemplateChild("RightAlignmentRadioButton") as RadioButton;
            this.JustifyRadioButton = this.GetTemplateChild("JustifyRadioButton") as RadioButton;

            this.InsertHyperlinkButton = this.GetTemplateChild("InsertHyperlinkButton") as Button;
            this.InsertInlineUIContainerButton = this.GetTemplateChild("InsertInlineUIContainerButton") as Button;
            this.TextWrappingToggleButton = this.GetTemplateChild("TextWrappingToggleButton") as ToggleButton;
            this.IsReadOnlyToggleButton = this.GetTemplateChild("IsReadOnlyToggleButton") as ToggleButton;
            this.FlowDirectionToggleButton = this.GetTemplateChild("FlowDirectionToggleButton") as ToggleButton;
            this.SelectAllButton = this.GetTemplateChild("SelectAllButton") as Button;
        }



        /// <summary>
        /// Reads each formatting property of the selection and pushes it into the toolbar. When a
        /// value is not of the expected type, as for a selection whose parts differ, the type
        /// checks skip it. Bold, italic, font family, size and foreground then keep their previous
        /// values. Underline instead falls back to false, and alignment clears all four radio
        /// buttons.
        /// </summary>
        private void RichTextControl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            RichTextBox richTextBox = sender as RichTextBox;
            if (richTextBox != null)
            {
                // Bold
                object fontWeightObject = richTextBox.Selection.GetPropertyValue(Inline.FontWeightProperty);
                if (fontWeightObject is FontWeight)
                {
                    FontWeight fontWeight = (FontWeight)fontWeightObject;
                    // Any weight other than Normal counts as bold, so SemiBold or Black text also
                    // shows the bold toggle as checked.
                    if (fontWeight == FontWeights.Normal)
                    {
                        IsBold = false;
                    }
                    else
                    {
                        IsBold = true;
                    }
                }

                // Italic
                object fontStyleObject = richTextBox.Selection.GetPropertyValue(Inline.FontStyleProperty);
                if (fontStyleObject is FontStyle)
                {
                    FontStyle fontStyle = (FontStyle)fontStyleObject;
                    // Any style other than Normal counts as italic, so Oblique text also checks
                    // the italic toggle.
                    if (fontStyle == FontStyles.Normal)
                    {
                        IsItalic = false;
                    }
                    else
                    {
                        IsItalic = true;
                    }
                }

                // Underline
                TextDecorationCollection textDecorations = richTextBox.Selection.GetPropertyValue(Inline.TextDecorationsProperty) as TextDecorationCollection;
                // This compares by reference with the shared Underline collection. A null result,
                // an unset value or any other collection leaves the underline toggle unchecked.
                if (textDecorations == TextDecorations.Underline)
                {
                    IsUnderline = true;
                }
                else
                {
                    IsUnderline = false;
                }

                // FontFamily
                FontFamily fontFamily = richTextBox.Selection.GetPropertyValue(Inline.FontFamilyProperty) as FontFamily;
                // A null result, including a value that is not a FontFamily, leaves the family
                // selector showing its previous value.
                if (fontFamily != null)
                {
                    this.FontFamilyValue = fontFamily;
                }

                // FontSize
                object fontSizeObject = richTextBox.Selection.GetPropertyValue(Inline.FontSizeProperty);
                // Only a boxed double is passed on, and the FontSizeValue setter further ignores
                // sizes of zero or below.
                if (fontSizeObject is double)
                {
                    this.FontSizeValue = (double)fontSizeObject;
                }

                // Foreground
                Brush brush = richTextBox.Selection.GetPropertyValue(Inline.ForegroundProperty) as SolidColorBrush;
                if (brush is SolidColorBrush)
                {
                    SolidColorBrush solidColorBrush = brush as SolidColorBrush;
                    this.ForegroundValue = solidColorBrush.Color;
                }

                // TextAlignment
                object textAlignment = richTextBox.Selection.GetPropertyValue(Block.TextAlignmentProperty);
                // The "as" conversion yields null for anything that is not a boxed TextAlignment,
                // and null clears the alignment buttons.
                this.TextAlignmentValue = textAlignment as TextAlignment?;
            }
        }



        /// <summary>
        /// Works only when the selection text is empty, meaning a caret with nothing selected. It
        /// starts at Selection.Start and climbs out of nested inlines, such as a Run inside a Bold
        /// inside a Hyperlink, by moving to each inline's ElementStart. It stops once the parent is
        /// no longer an Inline and then casts that parent to Paragraph. It returns null when there
        /// is no box, when text is selected, or when the final parent is not a Paragraph.
        /// </summary>
        private Paragraph GetCurrentParagraph()
        {
            Paragraph currentParagraph = null;
            if (RichTextControl != null && RichTextControl.Selection.Text == "")
            {
                TextPointer textPointer = RichTextControl.Selection.Start;
                while (true)
                {
                    Inline inline = textPointer.Parent as Inline;
                    if (inline != null)
                    {
                        textPointer = inline.ElementStart;
                    }
                    else
                    {
                        break;
                    }
                }
                currentParagraph = textPointer.Parent as Paragraph;
            }
            return currentParagraph;
        }


        /// <summary>
        /// By the time Click fires, IsBold already holds the new IsChecked through the binding.
        /// Checked applies Bold and unchecked applies Normal to the whole selection. Focus then
        /// returns to the box so typing can go on.
        /// </summary>
        private void boldToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                FontWeight fontWeight = FontWeights.Normal;
                if (IsBold == true)
                {
                    fontWeight = FontWeights.Bold;
                }
                RichTextControl.Selection.ApplyPropertyValue(Inline.FontWeightProperty, fontWeight);

                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Same flow as bold: checked applies Italic and unchecked applies Normal.
        /// </summary>
        private void italicToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                FontStyle fontStyle = FontStyles.Normal;
                if (IsItalic == true)
                {
                    fontStyle = FontStyles.Italic;
                }
                RichTextControl.Selection.ApplyPropertyValue(Inline.FontStyleProperty, fontStyle);

                RichTextControl.Focus();
            }
        }
        private void underlineToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                // Applying null removes all text decorations from the selection, not only the
                // underline.
                TextDecorationCollection textDecorations = null;
                if (IsUnderline == true)
                {
                    textDecorations = TextDecorations.Underline;
                }
                RichTextControl.Selection.ApplyPropertyValue(Inline.TextDecorationsProperty, textDecorations);
                RichTextControl.Focus();
            }
        }

        /// <summary>
        /// Applies the selector's new family to the selection exactly as delivered, with no check
        /// on the value.
        /// </summary>
        private void fontFamilySelector_FontFamilyChanged(object sender, FontFamilySelector.FontFamilyValueChangedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, e.NewValue);
                RichTextControl.Focus();
            }
        }

        /// <summary>
        /// Applies the new size as delivered. The positive-size filter only affects the opposite
        /// direction, in FontSizeValue.
        /// </summary>
        private void fontSizeSelector_FontSizeChanged(object sender, FontSizeSelector.FontSizeValueChangedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.Selection.ApplyPropertyValue(Inline.FontSizeProperty, e.NewValue);
                RichTextControl.Focus();
            }
        }

        /// <summary>
        /// A change event whose old and new colours are equal skips the apply, but focus still
        /// returns to the box. Each real change applies a new SolidColorBrush.
        /// </summary>
        private void foregroundSelector_ColorValueChanged(object sender, ColorSelector.ColorValueChangedEventArgs e)
        {
            Color newValue = e.NewValue;
            Color oldValue = e.OldValue;
            if (RichTextControl != null)
            {
                if (oldValue != newValue)
                {
                    SolidColorBrush brush = new SolidColorBrush(newValue);
                    RichTextControl.Selection.ApplyPropertyValue(Inline.ForegroundProperty, brush);
                }
                RichTextControl.Focus();
            }
        }

        /// <summary>
        /// The four alignment handlers differ only in the TextAlignment they pass on. Each one
        /// refocuses the box afterwards.
        /// </summary>
        private void leftAlignmentRadioButton_Click(object sender, RoutedEventArgs e)
        {
            AlignmentRadioButton_Click(sender as ToggleButton, TextAlignment.Left);
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }
        private void centerAlignmentRadioButton_Click(object sender, RoutedEventArgs e)
        {
            AlignmentRadioButton_Click(sender as ToggleButton, TextAlignment.Center);
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }
        private void rightAlignmentRadioButton_Click(object sender, RoutedEventArgs e)
        {
            AlignmentRadioButton_Click(sender as ToggleButton, TextAlignment.Right);
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }
        private void justifyRadioButton_Click(object sender, RoutedEventArgs e)
        {
            AlignmentRadioButton_Click(sender as ToggleButton, TextAlignment.Justify);
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Updates the radio buttons first and then applies the alignment. TextAlignment is a Block
        /// property, so it acts on paragraphs rather than on runs.
        /// </summary>
        private void AlignmentRadioButton_Click(ToggleButton button, TextAlignment alignment)
        {
            this.TextAlignmentValue = alignment;
            if (RichTextControl != null)
            {
                RichTextControl.Selection.ApplyPropertyValue(Block.TextAlignmentProperty, alignment);
            }
        }


        /// <summary>
        /// Shared by the three selectors' edit boxes, so leaving any of them returns focus to the
        /// rich text box.
        /// </summary>
        private void Selector_LostFocus(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }


        /// <summary>
        /// Only shows the dialog. The hyperlink is built and inserted later, in
        /// InsertHyperlinkDialog_Closed.
        /// </summary>
        private void InsertHyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (insertHyperlinkDialog != null)
            {
                insertHyperlinkDialog.Show();
            }
        }

        private void InsertInlineUIContainer_Click(object sender, RoutedEventArgs e)
        {
            if (insertInlineUIContainerDialog != null)
            {
                insertInlineUIContainerDialog.Show();
            }
        }

        /// <summary>
        /// Acts only when DialogResult is true. It builds a Hyperlink holding a single Run with the
        /// dialog text. The link is inserted only when the selection start is not already inside a
        /// hyperlink; otherwise it is dropped without a message. Focus returns to the box in every
        /// case, including cancel.
        /// </summary>
        private void InsertHyperlinkDialog_Closed(object sender, System.EventArgs e)
        {
            InsertHyperlinkDialog dialog = sender as InsertHyperlinkDialog;
            if (dialog != null)
            {
                if (dialog.DialogResult == true)
                {
                    try
                    {
                        // The Uri is built before the empty checks, so an empty string or a string
                        // invalid for the chosen UriKind throws. The catch then drops the whole
                        // insert and tells the user why.
                        Uri uri = new Uri(dialog.UriStringValue, dialog.UriKindValue);

                        Hyperlink hyperlink = new Hyperlink();

                        // An empty target name leaves TargetName at its default.
                        if (dialog.TargetName != "")
                        {
                            hyperlink.TargetName = dialog.TargetName;
                        }
                        if (dialog.UriStringValue != "")
                        {
                            hyperlink.NavigateUri = uri;
                        }
                        hyperlink.Inlines.Add(new Run()
                        {
                            Text = dialog.HyperlinkText
                        });

                        // This guard stops links being nested: a caret inside an existing link
                        // makes the insert a no-op.
                        if (richTextControl != null && IsPositionInHyperlink(richTextControl.Selection.Start) == false)
                        {
                            richTextControl.Selection.Insert(hyperlink);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Climbs from the position through enclosing inlines, as GetCurrentParagraph does. For a
        /// caret in a Run inside a Bold inside a Hyperlink, the Run leads to the Bold, the Bold
        /// leads to the Hyperlink, and the result is true. Reaching a non-Inline parent such as a
        /// Paragraph ends the walk with false.
        /// </summary>
        private bool IsPositionInHyperlink(TextPointer position)
        {
            bool result = false;
            while (true)
            {
                Inline inline = position.Parent as Inline;
                if (inline != null)
                {
                    if (inline as Hyperlink != null)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        position = inline.ElementStart;
                    }
                }
                else
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses the dialog's markup and inserts it as an InlineUIContainer at the selection,
        /// subject to the same hyperlink guard. Parse errors from XamlReader.Load and insert errors
        /// reach the catch and are shown to the user. Focus returns afterwards in all cases.
        /// </summary>
        private void InsertInlineUIConainerDialog_Closed(object sender, System.EventArgs e)
        {
            InsertInlineUIConainerDialog dialog = sender as InsertInlineUIConainerDialog;
            if (dialog != null)
            {
                if (dialog.DialogResult == true)
                {
                    try
                    {
                        string xamlValue = dialog.XamlValue;

                        // The wrapping Grid declares the default and x namespaces, so the user's
                        // snippet needs none of its own. The Grid, not the snippet, becomes the
                        // container's child.
                        UIElement uiElement = XamlReader.Load("<Grid " +
                             "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" " +
                             "xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
                             xamlValue + "</Grid>") as UIElement;

                        InlineUIContainer container = new InlineUIContainer()
                        {
                            Child = uiElement
                        };
 

                        // The same hyperlink guard applies here, so no UI container is placed
                        // inside a link. Parse errors are shown by the catch below.
                        if (richTextControl != null && IsPositionInHyperlink(richTextControl.Selection.Start) == false)
                        {
                            richTextControl.Selection.Insert(container);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            if (RichTextControl != null)
            {
                RichTextControl.Focus();
            }
        }

        /// <summary>
        /// Turning wrapping on saves the box's current horizontal scrollbar visibility, and turning
        /// it off restores that saved value. The IsChecked state is read from the sender, cast to
        /// ToggleButton.
        /// </summary>
        private void TextWrappingToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                bool? isChecked = (sender as ToggleButton).IsChecked;
                if (isChecked == true)
                {
                    this.backupHorizontalScrollBarVisibility = this.RichTextControl.HorizontalScrollBarVisibility;
                    this.RichTextControl.TextWrapping = TextWrapping.Wrap;
                }
                else
                {
                    this.RichTextControl.TextWrapping = TextWrapping.NoWrap;
                    this.RichTextControl.HorizontalScrollBarVisibility = this.backupHorizontalScrollBarVisibility;
                }
                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Copies the toggle's checked state straight into IsReadOnly. It reads the stored part
        /// rather than the sender.
        /// </summary>
        private void IsReadOnlyToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.IsReadOnly = this.IsReadOnlyToggleButton.IsChecked.Value;
                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Only an IsChecked of exactly false gives LeftToRight. Both true and null give
        /// RightToLeft.
        /// </summary>
        private void FlowDirectionToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.FlowDirection = FlowDirectionToggleButton.IsChecked == false ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
                RichTextControl.Focus();
            }
        }
        /// <summary>
        /// Selects all the content and then refocuses the box, so the selection is visible and
        /// active.
        /// </summary>
        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (RichTextControl != null)
            {
                RichTextControl.SelectAll();
                RichTextControl.Focus();
            }
        }


        /// <summary>
        /// Finds the two icons by name within the button's name scope and shows one by opacity.
        /// Both icons must exist, otherwise nothing changes; a null IsChecked hides both.
        /// </summary>
        private void IsReadOnlyToggleButton_Toggled(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton != null)
            {
                Image isReadOnlyFalseIcon = toggleButton.FindName("IsReadOnlyFalseIcon") as Image;
                Image isReadOnlyTrueIcon = toggleButton.FindName("IsReadOnlyTrueIcon") as Image;

                if (isReadOnlyFalseIcon != null && isReadOnlyTrueIcon != null)
                {
                    isReadOnlyFalseIcon.Opacity = toggleButton.IsChecked == false ? 1 : 0;
                    isReadOnlyTrueIcon.Opacity = toggleButton.IsChecked == true ? 1 : 0;
                }
            }
        }
        /// <summary>
        /// Sets the button label to match FlowDirectionToggleButton_Click. A null IsChecked shows
        /// RTL, the same as the direction that handler applies.
        /// </summary>
        private void FlowDirectionToggleButton_Toggled(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton != null)
            {
                toggleButton.Content = toggleButton.IsChecked == false ? "LTR" : "RTL";
            }
        }
    }
}
