/*
 * Hosts a ListBox demo: three buttons each cycle the selection mode of their own ListBox, and
 * GetXamlCode returns a short markup snippet as text. The three click handlers share no state.
 * Each one reads the current SelectionMode of lb, lb1 or lb2 and moves it one step along Single,
 * Multiple, Extended and back to Single. It then writes the new mode's name onto its button, so
 * after a click the label names the mode now in effect.
 */
namespace SilverlightControlDemoPage
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
   
	public partial class ListBoxSample : UserControl, ISampleContent
	{
		/// <summary>
		/// The named elements the handlers use, such as lb and toggleMode, are only set up once
		/// InitializeComponent has run.
		/// </summary>
		public ListBoxSample()
		{
			// Required to initialize variables
			InitializeComponent();
		}
        /// <summary>
        /// Builds the snippet by appending lines that each end in \n except the closing tag, giving
        /// a ListBox that holds three ListBoxItems and a Button. The Button line shows that an
        /// element other than ListBoxItem can be an item.
        /// </summary>
        public string GetXamlCode()
        {
            string code = "";

            code += "<ListBox Height=\"100\"> \n";
            code += "   <ListBoxItem Content=\"One\"/>\n";
            code += "   <ListBoxItem Content=\"Two\"/>\n";
            code += "   <ListBoxItem Content=\"Three\"/>\n";
            code += "   <!--Other Element works as well-->\n";
            code += "   <Button Content=\"Button\"/>\n";
            code += "</ListBox>";

            return code;
        }

        private void toggleMode_Click(object sender, RoutedEventArgs e)
        {
            // controls the display of modes for the first ListBox for single, multi, and extended
            if (lb.SelectionMode == SelectionMode.Single)
            {
                // Single goes to Multiple, where a plain click toggles each item's selection.
                lb.SelectionMode = SelectionMode.Multiple;
                toggleMode.Content = "Multiple";
            }
            else if (lb.SelectionMode == SelectionMode.Multiple)
            {
                // Multiple goes to Extended, where ranges and extra items are added with Shift and
                // Ctrl.
                lb.SelectionMode = SelectionMode.Extended;
                toggleMode.Content = "Extended";
            }
            else if (lb.SelectionMode == SelectionMode.Extended)
            {
                lb.SelectionMode = SelectionMode.Single;
                toggleMode.Content = "Single";
            }
        }

        /// <summary>
        /// Same three-step cycle as toggleMode_Click, but on lb1 and its own button.
        /// </summary>
        private void toggleMode1_Click(object sender, RoutedEventArgs e)
        {
            // controls the display of modes for the second ListBox for single, multi, and extended
            if(lb1.SelectionMode == SelectionMode.Single)
            {
                lb1.SelectionMode = SelectionMode.Multiple;
                toggleMode1.Content = "Multiple";
            }
            else if(lb1.SelectionMode == SelectionMode.Multiple)
            {
                lb1.SelectionMode = SelectionMode.Extended;
                toggleMode1.Content = "Extended";
            }
            else if(lb1.SelectionMode == SelectionMode.Extended)
            {
                lb1.SelectionMode = SelectionMode.Single;
                toggleMode1.Content = "Single";
            }
        }

        /// <summary>
        /// Same cycle again, on lb2 and toggleMode2.
        /// </summary>
        private void toggleMode2_Click(object sender, RoutedEventArgs e)
        {
            // controls the display of modes for a third ListBox for single, multi, and extended
            if (lb2.SelectionMode == SelectionMode.Single)
            {
                lb2.SelectionMode = SelectionMode.Multiple;
                toggleMode2.Content = "Multiple";
            }
            else if (lb2.SelectionMode == SelectionMode.Multiple)
            {
                lb2.SelectionMode = SelectionMode.Extended;
                toggleMode2.Content = "Extended";
            }
            else if (lb2.SelectionMode == SelectionMode.Extended)
            {
                lb2.SelectionMode = SelectionMode.Single;
                toggleMode2.Content = "Single";
            }
        }
    }
}
