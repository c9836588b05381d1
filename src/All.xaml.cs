/*
 * Code-behind for a user control that only loads its XAML-declared content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;

namespace SilverlightControlDemoPage
{
    public partial class AllSample : UserControl
    {
        public AllSample()
        {
            InitializeComponent();
        }
    }
}
