/*
 * Shows ProgressBar samples. A click handler animates animateMe's Value, and GetXamlCode supplies
 * the markup text shown beside the demo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    public partial class ProgressBarSample : UserControl, ISampleContent
    {
        public ProgressBarSample()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a fresh storyboard on each click, so every click restarts the bar at 0 and runs
        /// it to 100 over five seconds, about 20 units per second.
        /// </summary>
        void animateProgressBar(object sender, RoutedEventArgs e)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = 100;
            animation.Duration = new Duration(TimeSpan.FromSeconds(5));
            Storyboard.SetTarget(animation, animateMe);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Value"));

            Storyboard sb = new Storyboard();
            sb.Children.Add(animation);
            sb.Begin();
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<ProgressBar Value='50'/> \n\n";
            xamlCode += "<ProgressBar IsIndeterminate='True'/>";
            return xamlCode;
        }
    }
}
