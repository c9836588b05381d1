/*
 * Home page control that only loads its XAML.
 */
using System.Windows.Controls;

namespace SilverlightControlDemoPage
{
    public partial class HomePage : UserControl
    {
        public HomePage()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }

}
