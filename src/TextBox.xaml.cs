/*
 * Builds the TextBox sample page, including three caret-brush text boxes that stretch across the
 * whole grid while focused and shrink back when focus leaves. The constructor resolves those boxes
 * and the names of their same-sized reference boxes into a dictionary. Loaded then starts a
 * two-stage LayoutUpdated chain: the first pass copies reference sizes, and the second measures
 * the grid's horizontal extent and builds a pair of storyboards for each box. The focus handlers
 * play those storyboards, and a completion handler clears the selection. Radio buttons push
 * alignment and wrapping choices into binding resources, and three text-composition handlers log
 * input-method progress.
 */
namespace SilverlightControlDemoPage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public partial class TextBoxSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Factor for the focused height. It is the ScaleY target of the expand animation and also
        /// the multiplier the focus handlers apply to the parent panel's Height, so the panel grows
        /// along with the scaled box.
        /// </summary>
        private const double _defaultCaretBrushHeightScale = 2;
        /// <summary>
        /// NaN means no grid child has been measured yet, and UpdateBoundaries takes the first
        /// value it sees. Loaded resets both bounds to NaN before they are measured again.
        /// </summary>
        private double _gridXMin = double.NaN;
        private double _gridXMax = double.NaN;

        public TextBoxSample()
        {
            InitializeComponent();
            _textBoxGrid = FindName("TextBoxGrid") as Grid;
            _textBoxWrappingAlignment = FindName("TextBoxWrappingAlignment") as TextBox;

            // Passing true as handledEventsToo makes these logging handlers run even after the
            // TextBox itself marks the composition events handled.
            TextBoxTextInput.AddHandler(UIElement.TextInputStartEvent, new TextCompositionEventHandler(TextBoxTextInput_TextInputStart), true);
            TextBoxTextInput.AddHandler(UIElement.TextInputUpdateEvent, new TextCompositionEventHandler(TextBoxTextInput_TextInputUpdate), true);
            TextBoxTextInput.AddHandler(UIElement.TextInputEvent, new TextCompositionEventHandler(TextBoxTextInput_TextInput), true);

            // Each key names a caret-brush box, and the value names the box whose rendered size it
            // must copy. The loop below fills in the control references.
            _dictionaryCaretBrushTextBoxInfo.Add("TextBoxWhiteCaret", new CaretBrushTextBoxInfo { textBoxReferenceName = "TextBoxLeft"   });
            _dictionaryCaretBrushTextBoxInfo.Add("TextBoxImageCaret", new CaretBrushTextBoxInfo { textBoxReferenceName = "TextBoxCenter" });
            _dictionaryCaretBrushTextBoxInfo.Add("TextBoxVideoCaret", new CaretBrushTextBoxInfo { textBoxReferenceName = "TextBoxRight"  });

            foreach (var caretBrushInfo in _dictionaryCaretBrushTextBoxInfo)
            {
                var caretBrushTextBoxKey   = caretBrushInfo.Key;
                var caretBrushTextBoxValue = caretBrushInfo.Value;

                // The as-cast gives null when a name does not resolve to a TextBox, and
                // UpdateSizes then fails when it sets Width.
                caretBrushTextBoxValue.textBoxControl = FindName( caretBrushTextBoxKey ) as TextBox;
            }

            Loaded += new RoutedEventHandler(TextBoxSample_Loaded);
        }

        /// <summary>
        /// Pairs a caret-brush box with the name of the reference box whose ActualWidth and
        /// ActualHeight it adopts.
        /// </summary>
        class CaretBrushTextBoxInfo
        {
            public string    textBoxReferenceName;
            public TextBox   textBoxControl;
        }

        /// <summary>
        /// Holds the expand and collapse storyboards for one box. UpdateAnimations builds a
        /// separate pair for each box.
        /// </summary>
        class CaretBrushTextBoxAnimationInfo
        {
            public Storyboard GotFocus  = new Storyboard();
            public Storyboard LostFocus = new Storyboard();
        }

        /// <summary>
        /// Describes one animation to build: the storyboard that receives it, the object and
        /// property it animates, and its To value.
        /// </summary>
        class ScaleAnimationInfo
        {
            public Storyboard       animationStoryBoard;
            public DependencyObject animationObject;
            public DependencyProperty animationProperty;
            public double           value;
        }

        void TextBoxSample_Loaded(object sender, RoutedEventArgs e)
        {
            _gridXMin = double.NaN;
            _gridXMax = double.NaN;
            // Sizes can only be read after layout has run, so the work waits for the next
            // LayoutUpdated.
            _textBoxGrid.LayoutUpdated += new EventHandler(Grid_LayoutUpdatedChangeSize);
        }

        void Grid_LayoutUpdatedChangeSize(object sender, EventArgs e)
        {
            // Unsubscribing with a new delegate works because delegate equality compares the
            // target and the method. Sizes set by UpdateSizes only take effect in a later layout
            // pass, so measuring and animation setup move to the next LayoutUpdated.
            _textBoxGrid.LayoutUpdated -= new EventHandler(Grid_LayoutUpdatedChangeSize);
            _textBoxGrid.LayoutUpdated += new EventHandler(Grid_LayoutUpdatedBoundariesAnimation);
            UpdateSizes();
        }

        void Grid_LayoutUpdatedBoundariesAnimation(object sender, EventArgs e)
        {
            // Unhooks itself so that boundaries and storyboards are built once per Loaded, not on
            // every later layout pass.
            _textBoxGrid.LayoutUpdated -= new EventHandler(Grid_LayoutUpdatedBoundariesAnimation);
            UpdateBoundaries();
            UpdateAnimations();
        }

        /// <summary>
        /// Updates the Width/Height of textbox controls which should have
        /// the same size as other textboxes
        /// </summary>
        void UpdateSizes()
        {
            // Sets an explicit Width and Height on both the box and its parent panel, which is the
            // Height the focus handlers later double and halve.
            foreach (var caretBrushTextBoxEntry in _dictionaryCaretBrushTextBoxInfo)
            {
                var caretBrushTextBoxValue = caretBrushTextBoxEntry.Value;

                var textBox              = caretBrushTextBoxValue.textBoxControl;
                var textBoxOfReference   = FindName( caretBrushTextBoxValue.textBoxReferenceName ) as TextBox;
                textBox.Width            = textBoxOfReference.ActualWidth;
                textBox.Height           = textBoxOfReference.ActualHeight;

                var textBoxParentPanel   = textBox.Parent as Panel;
                textBoxParentPanel.Width = textBoxOfReference.ActualWidth;
                textBoxParentPanel.Height= textBoxOfReference.ActualHeight;
            }
        }
        /// <summary>
        /// Updates the grid's absolute horizontal boundaries (leftmost left position, rightmost right position)
        /// </summary>
        void UpdateBoundaries()
        {
            // Runs only while the control has a parent. For each child, the top-left corner in
            // grid coordinates gives the left edge, and corner.X plus ActualWidth gives the right
            // edge. The smallest left and the largest right are kept. Example: children at X 0
            // with width 100 and at X 120 with width 80 give a minimum of 0 and a maximum of 200.
            if (Parent != null)
            {
                foreach (var child in _textBoxGrid.Children)
                {
                    var corner = child.TransformToVisual(_textBoxGrid).Transform(new Point());

                    if (double.IsNaN(_gridXMin) || corner.X < _gridXMin)
                    {
                        _gridXMin = corner.X;
                    }
                    if (double.IsNaN(_gridXMax) || corner.X + (child as FrameworkElement).ActualWidth > _gridXMax)
                    {
                        _gridXMax = corner.X + (child as FrameworkElement).ActualWidth;
                    }
                }
            }
        }

        Dictionary<string, CaretBrushTextBoxInfo> _dictionaryCaretBrushTextBoxInfo = new Dictionary<string,CaretBrushTextBoxInfo>();
        /// <summary>
        /// Storyboard pair for each box, rebuilt by UpdateAnimations and read by the focus handlers
        /// and GotFocus_Completed.
        /// </summary>
        Dictionary<TextBox, CaretBrushTextBoxAnimationInfo> _dictionaryCaretBrushTextBoxAnimationInfo = new Dictionary<TextBox, CaretBrushTextBoxAnimationInfo>();
        Grid _textBoxGrid;
        TextBox _textBoxWrappingAlignment;

        void UpdateAnimations()
        {
            if (Parent != null)
            {
                // We need to create new animations for each textbox control as we can't use the same Storyboard in multiple
                // time trees.
                foreach (var caretBrushTextBoxEntry in _dictionaryCaretBrushTextBoxInfo)
                {
                    var caretBrushTextBoxValue = caretBrushTextBoxEntry.Value;

                    var textBox = caretBrushTextBoxValue.textBoxControl;

                    CaretBrushTextBoxAnimationInfo animationInfo = new CaretBrushTextBoxAnimationInfo();

                    // Only the expand storyboard reports completion. GotFocus_Completed finds the
                    // box it belongs to by comparing storyboards.
                    animationInfo.GotFocus.Completed += new EventHandler(GotFocus_Completed);

                    // Each textbox should scale to this size
                    double textBoxScaleWidth = 15;
                    // The box's left edge in grid coordinates, used below together with the grid
                    // bounds to place the scale origin.
                    var cornerRelativeToTextBoxGrid = textBox.TransformToVisual(_textBoxGrid).Transform(new Point());

                    List<ScaleAnimationInfo> scaleAnimations = new List<ScaleAnimationInfo>();

                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.GotFocus,  animationObject = textBox, animationProperty=TextBox.WidthProperty,  value=textBoxScaleWidth});
                    // The expand animation keeps Height at its current value, so the vertical
                    // growth comes only from ScaleY.
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.GotFocus,  animationObject = textBox, animationProperty=TextBox.HeightProperty, value=textBox.Height});

                    // The collapse animation restores the Width and Height captured now, which are
                    // the sizes UpdateSizes copied from the reference box.
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.LostFocus, animationObject = textBox, animationProperty=TextBox.WidthProperty,  value=textBox.Width});
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.LostFocus, animationObject = textBox, animationProperty=TextBox.HeightProperty, value=textBox.Height});

                    (textBox.RenderTransform as ScaleTransform).CenterX = (cornerRelativeToTextBoxGrid.X - _gridXMin) * textBoxScaleWidth / (_gridXMax - _gridXMin - textBoxScaleWidth);
                    (textBox.RenderTransform as ScaleTransform).CenterY = 0.0;

                    // The box first narrows to a width of 15, and then a ScaleX of grid width
                    // divided by 15 stretches it to span the whole grid. CenterX, set just above,
                    // places the stretched left edge on the grid's left bound: the left offset
                    // times 15, divided by (grid width minus 15). Example: a grid width of 315 and
                    // an offset of 100 give ScaleX 21 and CenterX 5, so the left edge moves by 5
                    // minus 105, which is 100 to the left.
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.GotFocus,  animationObject = textBox.RenderTransform, animationProperty = ScaleTransform.ScaleXProperty,  value = (_gridXMax - _gridXMin)/ textBoxScaleWidth });
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.GotFocus,  animationObject = textBox.RenderTransform, animationProperty = ScaleTransform.ScaleYProperty,  value = _defaultCaretBrushHeightScale  });
                    
                    // The collapse animation returns both scale factors to 1, which undoes the
                    // stretch.
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.LostFocus, animationObject = textBox.RenderTransform, animationProperty = ScaleTransform.ScaleXProperty,  value = 1.0 });
                    scaleAnimations.Add(new ScaleAnimationInfo{ animationStoryBoard = animationInfo.LostFocus, animationObject = textBox.RenderTransform, animationProperty = ScaleTransform.ScaleYProperty,  value = 1.0 });

                    int animationDurationInMilliseconds = 200;

                    foreach (var scaleAnimationInfo in scaleAnimations)
                    {
                        // Each entry becomes a 200 ms DoubleAnimation with only To set, so it
                        // animates from the property's current value.
                        var result = new DoubleAnimation { Duration = TimeSpan.FromMilliseconds(animationDurationInMilliseconds) };

                        result.To = scaleAnimationInfo.value;
                        
                        Storyboard.SetTarget         (result, scaleAnimationInfo.animationObject  );
                        Storyboard.SetTargetProperty (result, new PropertyPath(scaleAnimationInfo.animationProperty));
                        
                        scaleAnimationInfo.animationStoryBoard .Children.Add(result);
                    }

                    // Remove before Add replaces a pair left by an earlier Loaded. Remove on a
                    // missing key only returns false, while Add alone would throw on a duplicate
                    // key.
                    _dictionaryCaretBrushTextBoxAnimationInfo.Remove(textBox);
                    _dictionaryCaretBrushTextBoxAnimationInfo.Add(textBox, animationInfo);
                }
            }
        }
        #region Textbox Focus Events

        /// <summary>
        /// Raises the parent's Canvas.ZIndex by one so the expanding box draws above its
        /// neighbours, and doubles the parent's Height to fit the ScaleY of 2. This needs the pair
        /// that UpdateAnimations registered for the box; otherwise the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            textBox.Parent.SetValue(Canvas.ZIndexProperty, (int)(textBox.Parent.GetValue(Canvas.ZIndexProperty)) + 1);

            (textBox.Parent as Panel).Height *= _defaultCaretBrushHeightScale;

            var textBoxAnimationInfo = _dictionaryCaretBrushTextBoxAnimationInfo[textBox];

            // The collapse storyboard is stopped first so that both storyboards are not driving
            // the same properties at once.
            textBoxAnimationInfo.LostFocus.Stop();
            textBoxAnimationInfo.GotFocus.Begin();
        }

        /// <summary>
        /// Mirrors TextBox_GotFocus: ZIndex goes back down by one and the parent's Height is
        /// divided by the same factor, so a focus and unfocus pair leaves both values where they
        /// started.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            textBox.Parent.SetValue(Canvas.ZIndexProperty, (int)(textBox.Parent.GetValue(Canvas.ZIndexProperty)) - 1);

            (textBox.Parent as Panel).Height /= _defaultCaretBrushHeightScale;

            var textBoxAnimationInfo = _dictionaryCaretBrushTextBoxAnimationInfo[textBox];

            textBoxAnimationInfo.GotFocus.Stop();
            textBoxAnimationInfo.LostFocus.Begin();
        }

        /// <summary>
        /// Finds the box that owns the completed expand storyboard and collapses its selection to
        /// an empty one at the start of the text.
        /// </summary>
        private void GotFocus_Completed(object sender, EventArgs e)
        {
            var storyboard = sender as Storyboard;

            // For all textboxes which use the caret brush effect
            foreach( var dictionaryEntry in _dictionaryCaretBrushTextBoxAnimationInfo ) 
            {
                var textBox = dictionaryEntry.Key;
                var animationInfo = dictionaryEntry.Value;

                var scaleStoryboard = animationInfo.GotFocus;
                if(storyboard == scaleStoryboard)
                {
                    textBox.Select(0,0);
                }
            }
        }
        #endregion
        #region ISampleContent Members

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += @"<TextBox Text=""TextBlock""/>" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Read Only"" IsReadOnly=""True"" />" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Trebuchet MS Font"" FontFamily=""Trebuchet MS"" />" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Red Background"" Background=""Red"" />" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Red Foreground"" Foreground=""Red"" />" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Multiline TextBox&#xD;Multiline TextBox&#xD;...""" + "\n";
            xamlCode += @"   AcceptsReturn=""True"" Foreground=""Red"" />" + "\n" + "\n";
            xamlCode += @"<TextBox Text=""Scrollbar TextBox&#xD;Scrollbar TextBox&#xD;...""" + "\n";
            xamlCode += @"   AcceptsReturn=""True"" VerticalScrollBarVisibility=""Auto""" + "\n";
            xamlCode += @"   IsReadOnly=""True"" Foreground=""Gray"" />" + "\n" + "\n";

            return xamlCode;
        }

        #endregion

        /// <summary>
        /// The group name picks which binding resource to update, and the button's Tag supplies the
        /// value as a string. Buttons in other groups are ignored.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                switch (rb.GroupName)
                {
                    case "Alignment":
                        (Resources["BindingTextAlignment"] as SilverlightControlDemoPage.HelperClasses.BindingHelper.BindingTextAlignment).TextAlignmentString = rb.Tag.ToString();
                        break;
                    case "Wrapping":
                        (Resources["BindingTextWrapping"] as SilverlightControlDemoPage.HelperClasses.BindingHelper.BindingTextWrapping).TextWrappingString = rb.Tag.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Start begins a new log by replacing the text, while Update and Complete append to it.
        /// The status box shows the current composition text, or (None) when that text is null or
        /// empty.
        /// </summary>
        private void TextBoxTextInput_TextInputStart(object sender, TextCompositionEventArgs e)
        {
            TextBoxText.Text = "Start : " + e.TextComposition.CompositionText + "\r\n";
            TextBoxTextCompositionStatus.Text = string.IsNullOrEmpty(e.TextComposition.CompositionText) ? "(None)" : e.TextComposition.CompositionText;
        }

        private void TextBoxTextInput_TextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            TextBoxText.Text += "Update : " + e.TextComposition.CompositionText + "\r\n";
            TextBoxTextCompositionStatus.Text = string.IsNullOrEmpty(e.TextComposition.CompositionText) ? "(None)" : e.TextComposition.CompositionText;
        }

        private void TextBoxTextInput_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Complete logs e.Text, the committed input, rather than the composition text.
            TextBoxText.Text += "Complete : " + e.Text + "\r\n";
            TextBoxTextCompositionStatus.Text = string.IsNullOrEmpty(e.TextComposition.CompositionText) ? "(None)" : e.TextComposition.CompositionText;
        }
    }
}
