/*
 * Shows two DatePicker controls that are kept in step: a date picked in either is copied to the
 * other and written into a text block. A checkbox blacks out past dates on both pickers or lifts
 * all blackouts. The constructor attaches the two selection handlers, which share the needToSetTB
 * flag so that a copied date does not bounce back and forth. GetXamlCode returns matching markup
 * as a fixed string.
 */
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Browser;

namespace SilverlightControlDemoPage
{
    public partial class DatePickerSample : UserControl, ISampleContent
    {
        public DatePickerSample()
        {
            // Required to initialize variables
            InitializeComponent();

            // Attached after InitializeComponent, because the named picker fields are only set by
            // it.
            datePicker.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(datePicker_DateSelected);
            datePickerLong.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(datePickerLong_DateSelected);           
        }

        /// <summary>
        /// The null check skips the work while either picker field is still unset.
        /// </summary>
        private void chbxPastDateSelection_Unchecked(object sender, RoutedEventArgs e)
        {
            // Dates in the past should be disabled 
            if (datePicker != null && datePickerLong != null)
            {
                // If adding the blackout fails, for example because a picker's selected date lies
                // in the past, the checkbox is re-checked. That raises the Checked handler, which
                // clears both collections, so pickers and checkbox agree again even if only the
                // first add succeeded.
                try
                {
                    datePicker.BlackoutDates.AddDatesInPast();
                    datePickerLong.BlackoutDates.AddDatesInPast();
                }
                catch
                {
                    chbxPastDateSelection.IsChecked = true;
                }
            }
        }

        private void chbxPastDateSelection_Checked(object sender, RoutedEventArgs e)
        {
            // Dates in the past should be enabled
            if (datePicker != null && datePickerLong != null)
            {
                // Clear removes every blackout range on the picker, not just the past-date one.
                datePicker.BlackoutDates.Clear();
                datePickerLong.BlackoutDates.Clear();
            }
        }

        // Flag used to ensure we don't have an infinite event handler loop
        bool needToSetTB = true;

        /// <summary>
        /// Trace: the user picks in datePickerLong and the flag is true, so it is set to false and
        /// the date is copied into datePicker. That raises datePicker_DateSelected, which sees
        /// false, only resets the flag to true and copies nothing back.
        /// </summary>
        private void datePickerLong_DateSelected(object sender, SelectionChangedEventArgs e)
        {
            if (needToSetTB == true)
            {
                // Block datePicker selection
                needToSetTB = false;

                datePicker.SelectedDate = datePickerLong.SelectedDate;
                // SelectedDate is a nullable DateTime, so clearing a picker empties the text
                // rather than showing a date.
                if (datePickerLong.SelectedDate != null)
                {
                    txtSelectedDate.Text = datePickerLong.SelectedDate.ToString();
                }
                else
                {
                    txtSelectedDate.Text = "";
                }
            }
            else
            {
                needToSetTB = true;
            }
        }

        /// <summary>
        /// Mirror of datePickerLong_DateSelected with the pickers swapped; both use the same flag,
        /// so the pair works whichever picker the user changes.
        /// </summary>
        private void datePicker_DateSelected(object sender, SelectionChangedEventArgs e)
        {
            if (needToSetTB == true)
            {
                // Block datePicker.SelectedDate from causing a loop
                needToSetTB = false;

                datePickerLong.SelectedDate = datePicker.SelectedDate;
                if (datePicker.SelectedDate != null)
                {
                    txtSelectedDate.Text = datePicker.SelectedDate.ToString();
                }
                else
                {
                    txtSelectedDate.Text = "";
                }
            }
            else
            {
                needToSetTB = true;
            }            
        }

        /// <summary>
        /// The markup is built as a fixed string, not read from the live controls; a blank line
        /// separates the two pickers.
        /// </summary>
        public string GetXamlCode()
        {
            string stringToConvert = "";
            stringToConvert += "<DatePicker />\n\n"; 
            stringToConvert += "<DatePicker SelectedDateFormat=\"Long\" />";

            return stringToConvert;
        }
    }
}
