/*
 * Hosts one sample at a time, chosen by name, in either a tab layout (rootTab, with a demo tab
 * plus a code tab) or a split layout (demoGrid beside codeTb). FindAndLoadExample builds a type
 * name, creates the sample by reflection, and keeps it and its XAML text in shared fields. The
 * radio-button handlers then move that same instance between layouts. PopupSample gets extra
 * handling so its rootPopup is open only when its demo is visible.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SilverlightControlDemoPage
{
    public partial class SamplePage : UserControl
    {
        /// <summary>
        /// The single live sample instance. A UIElement can have only one parent, so each layout
        /// takes it over by first clearing both containers.
        /// </summary>
        private UIElement currSample;
        private string strXaml;

        public SamplePage()
        {
            InitializeComponent();
        }

        internal void FindAndLoadExample(string sampleName)
        {
            // For "Repeat Button" this yields "SilverlightControlDemoPage.Repeat_ButtonSample"
            // after the replacements below.
            string sampleTypeString = string.Format(CultureInfo.InvariantCulture, "SilverlightControlDemoPage.{0}Sample", sampleName);
            sampleTypeString = sampleTypeString.Replace('-', '_');
            sampleTypeString = sampleTypeString.Replace(' ', '_');
            sampleTypeString = sampleTypeString.Replace('[', '_');
            sampleTypeString = sampleTypeString.Replace(']', '_');

            // Searches the assembly containing Page; passing false returns null instead of
            // throwing when no such type exists.
            Type t = typeof(Page).Assembly.GetType(sampleTypeString, false);
            if (null == t)
            {
                ShowError(string.Format(CultureInfo.InvariantCulture, "Failed to find {0}!", sampleTypeString));
            }
            else
            {
                // Any exception from construction, the ISampleContent cast or GetXamlCode lands in
                // the catch and is shown through ShowError.
                try
                {
                    currSample = Activator.CreateInstance(t) as UIElement;
                    strXaml = (currSample as ISampleContent).GetXamlCode();

                    if (rootSplit.Visibility == Visibility.Visible)
                    {
                        EnsureSampleInSplit();
                    }
                    else
                    {
                        EnsureSampleInTab();
                    }
                    // In tab mode with another tab selected, keeps the new PopupSample's popup
                    // closed while its demo tab is hidden.
                    if (!rbSplit.IsChecked.Value &&
                        currSample is PopupSample &&
                        (rootTab.SelectedItem as TabItem).Name != "demoTab")
                    {
                        (((PopupSample)currSample).FindName("rootPopup") as Popup).IsOpen = false;
                    }
                }
                catch (Exception e)
                {
                    ShowError(string.Format(CultureInfo.InvariantCulture, "Failed to load {0}! ({1}: {2})", sampleTypeString, e.GetType().Name, e.Message));
                }
            }

            // The title is set even when finding or loading the sample failed.
            demoTitle.Text = sampleName + " Demonstration";
        }

        public void OpenPopupSamplesPopup()
        {
            // Runs only in split mode with demoTab still the selected tab item.
            if (rbSplit.IsChecked.Value &&
                        currSample is PopupSample &&
                        (rootTab.SelectedItem as TabItem).Name == "demoTab")
            {
                Popup popup = (Popup)((PopupSample)currSample).FindName("rootPopup");
                // Closing first forces a change, so the popup is reopened even when it was already
                // open.
                popup.IsOpen = false;
                popup.IsOpen = true;
            }
        }

        /// <summary>
        /// Replaces the content of both layouts with the message, so whichever layout is visible
        /// shows the failure.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "An error occured!";
            }

            ((demoTab.Content as Grid).Children).Clear();
            ((demoTab.Content as Grid).Children).Add(new TextBlock() { Text = errorMessage });

            demoGrid.Children.Clear();

            codeTb.Text = errorMessage;
            ((rootTab.Items[1] as TabItem).Content as TextBox).Text = errorMessage;
        }

        private void rbTab_Checked(object sender, RoutedEventArgs e)
        {
            // Each field is checked for null because the handler may fire before they are
            // assigned.
            if (rootTab != null)
            {
                EnsureSampleInTab();
                rootTab.Visibility = Visibility.Visible;
            }
            if (rootSplit != null)
            {
                rootSplit.Visibility = Visibility.Collapsed;
            }
        }

        private void rbSplit_Checked(object sender, RoutedEventArgs e)
        {
            if (rootTab != null)
            {
                EnsureSampleInSplit();
                rootTab.Visibility = Visibility.Collapsed;
            }
            if (rootSplit != null)
            {
                rootSplit.Visibility = Visibility.Visible;
            }
        }

        private void EnsureSampleInTab()
        {
            // Clears both containers before adding, since the sample may still be a child of the
            // split-mode grid.
            demoGrid.Children.Clear();
            (demoTab.Content as Grid).Children.Clear();

            (demoTab.Content as Grid).Children.Add(currSample);
            ((rootTab.Items[1] as TabItem).Content as TextBox).Text = strXaml;

            // Need to enable the Popup manually for the code we want to run
            if (currSample is PopupSample
                && (rootTab.SelectedItem as TabItem).Name == "demoTab")
            {
                (((PopupSample)currSample).FindName("rootPopup") as Popup).IsOpen = true;
            }
        }

        /// <summary>
        /// Mirrors EnsureSampleInTab for the split layout; here the popup opens regardless of the
        /// selected tab.
        /// </summary>
        private void EnsureSampleInSplit()
        {
            demoGrid.Children.Clear();
            (demoTab.Content as Grid).Children.Clear();

            demoGrid.Children.Add(currSample);
            codeTb.Text = strXaml;

            // Need to enable the Popup manually for the code we want to run
            if (currSample is PopupSample)
            {
                (((PopupSample)currSample).FindName("rootPopup") as Popup).IsOpen = true;
            }
        }

        private void rootTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reopens the popup when the user switches back to the demo tab; AddedItems[0] is the
            // newly selected tab.
            if (currSample is PopupSample && (e.AddedItems[0] as TabItem).Name == "demoTab")
            {
                (((PopupSample)currSample).FindName("rootPopup") as Popup).IsOpen = true;
            }
        }
    }
}
