namespace SilverlightControlDemoPage
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    /// <summary>
    /// TextBox that rejects any text input containing a character that is not a digit.
    /// </summary>
    public class MyNumericTextBox: TextBox
    {
        public MyNumericTextBox() { }        
        
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Rejected input is marked handled so the base TextBox never inserts it. Only typed
            // input passes through here; paste is not filtered.
            if(IsNumeric(e.Text))
                base.OnTextInput(e);
            else
                e.Handled = true;

        }

        /// <summary>
        /// Tests if the received value is numeric
        /// </summary>
        /// <param name="str">String to test</param>
        /// <returns>true if the string is numeric; false if not</returns>
        private bool IsNumeric(string str)
        {
            // Char.IsDigit accepts Unicode decimal digits, not only 0-9; an empty string counts as
            // numeric.
            bool numeric = true;
  
            for(int i=0; i < str.Length; i++)
                if( !Char.IsDigit(str[i]) )
                {
                    numeric = false;
                    break;
                }

            return numeric;
        }           
    }
}
