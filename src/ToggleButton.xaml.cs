/*
 * Hosts a toggle button sample page and, through ISampleContent, returns a fixed XAML snippet of
 * four toggle button variants as display text.
 */
using System.Windows;
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
	public partial class ToggleButtonSample : UserControl, ISampleContent
	{
		public ToggleButtonSample()
		{
			InitializeComponent();
		}

		public string GetXamlCode()
		{
			// The snippet is plain text; each \n\n pair leaves a blank line between examples.
			return
			"<ToggleButton Content=\"Default\" /> \n\n" +
			"<ToggleButton Content=\"Red\" Background=\"Red\" IsThreeState=\"True\" /> \n\n" +
			"<ToggleButton Content=\"Disabled\" IsEnabled=\"False\" /> \n\n" +
			"<ToggleButton>\n" +
			"   <Image Source=\"Resources/mixlogo.jpg\" />\n" +
			"</ToggleButton>";
		}
	}
}
