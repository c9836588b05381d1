/*
 * Builds a tooltip sample page that gives customerTB a Customer as its data context, and returns,
 * as text, XAML that puts tooltips on six kinds of element. MyDataSource has three property
 * setters that throw on a rejected value. Each setter checks before it assigns, so a rejected
 * value leaves the stored value unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Media;
namespace SilverlightControlDemoPage
{
     public partial class ToolTipSample : UserControl, ISampleContent
     {
          public ToolTipSample()
          {
               InitializeComponent();
            // This runs after InitializeComponent, so customerTB already exists; the Customer is
            // built only from literal values.
            customerTB.DataContext = new Customer("John", "Doe", Colors.Blue, 10, new DateTime(100), "555 Five Street", 10.0M, false, true, 101, Status.Resolved, null);

          }

        public string GetXamlCode()
        {
            // The leading //Here line is part of the displayed text, not a C# comment; the TextBox
            // and CheckBox samples use property-element syntax to put an Image in the tooltip.
            return
                "//Here is the sample:\n" +
                "<TextBlock Text=\"TextBlock\"\n" +
                "   ToolTipService.ToolTip=\"ToolTip of TextBlock\"/>\n\n" +
                "<TextBox Text=\"TextBox\" >\n" + 
                "   <ToolTipService.ToolTip>\n" +
                "      <Image Source=\"Resources/mixlogo.jpg\" />\n" +
                "   </ToolTipService.ToolTip>\n" +
                "</TextBox>\n\n" +
                "<ContentControl Content=\"ContentControl\"\n" +
                "   ToolTipService.ToolTip=\"I'm ToolTip of ContentControl\"/>\n\n" +
                "<Button Content=\"Button\"\n" +
                "   ToolTipService.ToolTip=\"I'm ToolTip of Button\"/>\n\n" +
                "<RadioButton Content=\"RadioButton\"\n" +
                "   ToolTipService.ToolTip=\"I'm ToolTip of RadioButton\"/>\n\n" +
                "<CheckBox Content=\"CheckBox\">\n" + 
                "   <ToolTipService.ToolTip>\n" +
                "      <Image Source=\"Resources/mixlogo.jpg\" />\n" +
                "   </ToolTipService.ToolTip>\n" +
                "</CheckBox>";
        }
    }

    public class MyDataSource
    {
        private string _text;
        public string Text
        {
             get { return _text; }
            set
            {
                // String == is an ordinal, case-sensitive comparison, so only the exact text Bad
                // throws; bad, null and any other value are stored.
                if (value == "Bad")
                    throw new Exception("You have entered some data incorrectly, probably" +
                                       " due to simple ineptitude.");
                _text = value;
            }
        }

        /// <summary>
        /// The field starts true and the setter rejects false, so Agree can only ever hold true.
        /// </summary>
        private bool _agree = true;
        public bool Agree
        {
            get { return _agree; }
            set
            {
                if (!value)
                    throw new Exception("must be checked");
                _agree = value;
            }
        }
        /// <summary>
        /// This is the reverse of Agree: the field starts false and the setter throws on true, so
        /// Opt1 always stays false.
        /// </summary>
        private bool _opt1;
        public bool Opt1 
        {
            get { return _opt1; }
            set
            {
                if (value)
                    throw new Exception("You must select a valid option.");

                _opt1 = value;
            }
        }
    }

}
