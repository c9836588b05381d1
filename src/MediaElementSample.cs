/*
 * Drives a MediaElement from a timeline slider running from 0 to 1 and from three buttons, and
 * GetXamlCode returns the matching markup as text. Moving the slider seeks to that fraction of the
 * clip once its length is known, and Stop rewinds through the slider. The play and mute toggles
 * each switch the media and their own label between two states. The play toggle is written by
 * three handlers: its own click, the slider and Stop.
 */
namespace SilverlightControlDemoPage
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	public partial class MediaElementSample : UserControl, ISampleContent
	{
		public MediaElementSample()
		{
			InitializeComponent();
		}

        public string GetXamlCode()
        {
            string code = "";

            // The snippet opens with the namespace mapping for the c: prefix that the Slider uses.
            // The lines starting with // are plain text in the string, not markup.
            code += "// need to declare the extended dll \n";
            code += " xmlns:c=\"clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls\"\n\n";

            code += "// using the MediaElement\n";
            code += "<StackPanel>\n";
            code += "   <MediaElement x:Name=\"mediaElement\" Source=\"Resources/1.wmv\" />\n";
            code += "   <c:Slider x:Name=\"timeline\" Maximum=\"1\" ValueChanged=\"timeLine_ValueChanged\"/>\n";
            code += "   <StackPanel>\n";
            code += "      <Button Content=\"Stop\" Click=\"Stop_Click\" />\n";
            code += "      <ToggleButton Content=\"Play\" Click=\"PlayPause_Click\" />\n";
            code += "      <ToggleButton Content=\"Sound Off\" Click=\"Mute_Click\" />\n";
            code += "   </StackPanel>\n";
            code += "</StackPanel>";

            return code;
        }

        void timeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider runs from 0 to 1, so its value is a fraction of the clip length; 0.25 of
            // a 40-second clip seeks to 10 seconds. NaturalDuration has no TimeSpan before the
            // media opens, and then there is nothing to seek.
            if (!this.mediaElement.NaturalDuration.HasTimeSpan)
            {
                return;
            }
            // The product is cast to long, which drops any fractional tick.
            double ticks = (sender as Slider).Value * this.mediaElement.NaturalDuration.TimeSpan.Ticks;
            this.mediaElement.Position = new TimeSpan((long)ticks);

            // The toggle is forced to its Pause state only when the media reports Playing;
            // otherwise it is left as it is.
            if (this.mediaElement.CurrentState == MediaElementState.Playing)
            {
                this.tbPlay.IsChecked = true;
                this.tbPlay.Content = "Pause";
            }
        }

        void PlayPause_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton play = sender as ToggleButton;
            // IsChecked is nullable, and a null value falls to the else branch and pauses.
            if (play.IsChecked != null && play.IsChecked.Value)
            {
                play.Content = "Pause";
                this.mediaElement.Play();
            }
            else
            {
                play.Content = "Play";
                this.mediaElement.Pause();
            }

        }

        void Stop_Click(object sender, RoutedEventArgs e)
        {
            // The slider is reset before Stop, which also raises ValueChanged and seeks to zero;
            // the play toggle then goes back to Play.
            this.timeline.Value = 0.0;
            this.mediaElement.Stop();
            // These lines run after the slider reset, so they override any Pause label that
            // ValueChanged set while the media was still playing.
            this.tbPlay.IsChecked = false;
            this.tbPlay.Content = "Play";
        }

        void Mute_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton mute = sender as ToggleButton;
            // The label names the opposite of the current state, so muted shows Sound On.
            if (mute.IsChecked != null && mute.IsChecked.Value)
            {
                mute.Content = "Sound On";
                this.mediaElement.IsMuted = true;
            }
            else
            {
                mute.Content = "Sound Off";
                this.mediaElement.IsMuted = false;
            }
        }
    }
}
