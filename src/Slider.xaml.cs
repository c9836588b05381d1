/*
 * Lets the user type a minimum, maximum or value for the named Slider, then mirrors all three back
 * into labels after each attempt; GetXamlCode returns example markup as text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    public partial class SliderSample : UserControl, ISampleContent
    {
        public SliderSample()
        {
            // Required to initialize variables
            InitializeComponent();
            // Fills the labels once at start, so they show the slider's initial range before any
            // button is pressed.
            UpdateMinMaxValue();
        }

        public string GetXamlCode()
        {
            string xaml = "";

            xaml += "<Slider /> \n\n";

            xaml += "<Slider IsDirectionReversed=\"True\" /> \n\n";

            xaml += "<Slider IsEnabled=\"False\" /> \n\n";

            xaml += "<Slider Orientation=\"Vertical\" />";

            return xaml;
        }

        private void UpdateMinMaxValue()
        {
            Min.Text = Slider.Minimum.ToString();
            Max.Text = Slider.Maximum.ToString();
            Value.Text = Slider.Value.ToString();
        }

        private void SetMin_Click(object sender, RoutedEventArgs e)
        {
            // Text that Convert.ToInt32 rejects, such as abc or 2.5, throws and is ignored, which
            // leaves the slider unchanged. The finally block refreshes all three labels either
            // way, since changing one range value may move the others.
            try
            {
                Slider.Minimum = Convert.ToInt32(MinText.Text);
            }
            catch
            {
            }
            finally
            {
                UpdateMinMaxValue();
            }
        }
        private void SetMax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Slider.Maximum = Convert.ToInt32(MaxText.Text);
            }
            catch
            {
            }
            finally
            {
                UpdateMinMaxValue();
            }
        }
        private void SetValue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Slider.Value = Convert.ToInt32(ValueText.Text);
            }
            catch
            {
            }
            finally
            {
                UpdateMinMaxValue();
            }
        }
    }
}
