/*
 * Animates text size so the user can compare text hinting modes. Radio buttons apply a mode either
 * to two animated controls or to their parent panels. The Loaded handler records the controls and
 * starts the size storyboard. Later RadioButton_Checked calls walk that list, so a button checked
 * before loading finishes affects nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
   public partial class TextAnimationSample : UserControl, ISampleContent
   {
      public TextAnimationSample()
      {
         // Required to initialize variables
         InitializeComponent();
      }


      /// <summary>
      /// Returns test instructions rather than markup, with carriage returns separating the lines.
      /// </summary>
      public string GetXamlCode()
      {
         string xaml = "";
         xaml += "  TextOptions value can be unset, or set to Fixed or\r";
         xaml += "Animated. If TextOptions value is unset or is\r";
         xaml += "Fixed, text size change should seem discrete, text should always\r";
         xaml += "be sharp. If TextOptions value is Animated (for animation), text\r";
         xaml += "size change should seem continuous, but text should seem smooth\r";
         xaml += "Pay attention at text sharpness when font size is the smallest.\r";
         xaml += "\r";
         xaml += "  1. Watch how default animation goes.\r";
         xaml += "  2. With Control value being unset, iterate Panel values.\r";
         xaml += "Text animation should look according to the selected panel value\r";
         xaml += "as described above.\r";
         xaml += "  3. Select Default as Control value, iterate Panel values.\r";
         xaml += "Text animation should always look discrete and sharp regardless\r";
         xaml += "of the Panel value.\r";
         xaml += "  4. Select Animated as Control value, iterate Panel\r";
         xaml += "values. Text animation should always look continuous and smooth\r";
         xaml += "regardless of the Panel value.\r";
         return xaml;
      }

      /// <summary>
      /// Holds the two controls that the hinting options act on; it is filled only by
      /// UserControl_Loaded.
      /// </summary>
      List<FrameworkElement> _listAnimatedControls = new List<FrameworkElement>();
      private void UserControl_Loaded(object sender, RoutedEventArgs e)
      {
         // Actual animated controls to do render option change
         _listAnimatedControls.Add(FindName("AnimatedTextBox") as FrameworkElement);
         // Both names are looked up with FindName, and the as cast puts null in the list for a
         // missing or non-element result.
         _listAnimatedControls.Add(FindName("AnimatedTextBlock") as FrameworkElement);

         // Run the storyboard that makes the content larger and smaller.
         Storyboard story = Resources["AnimateTextSizeChange"] as Storyboard;

         // starts the text animation   
         story.Begin();
      }

      private void RadioButton_Checked(object sender, RoutedEventArgs e)
      {
         RadioButton selectedRadioButton = sender as RadioButton;

         foreach (FrameworkElement animatedControl in _listAnimatedControls)
         {
            // Buttons in the group named PenelTextRenderingOptions target each control's parent
            // instead. A mode set on the panel reaches the text only while the control has no
            // value of its own, as the instructions describe.
            FrameworkElement elementToApply = animatedControl;

            // if the radio button group is related to the panel set the property on the panel instead of element
            if (selectedRadioButton.GroupName == "PenelTextRenderingOptions")
               elementToApply = animatedControl.Parent as FrameworkElement;

            // An empty Tag means unset: ClearValue removes the local value, so the element falls
            // back to what it inherits or to its default.
            if (selectedRadioButton.Tag.ToString() == "")
            {
               // Value not set
               elementToApply.ClearValue(TextOptions.TextHintingModeProperty);
            }
            else
            {
               // Any non-empty Tag other than Animated, such as Fixed, selects Fixed.
               TextHintingMode value = TextHintingMode.Fixed;
               if (selectedRadioButton.Tag.ToString() == "Animated")
                  value = TextHintingMode.Animated;

               elementToApply.SetValue(TextOptions.TextHintingModeProperty, value);
            }
         }
      }
   }
}
