/*
 * Shows a Calendar's display date and selected date in two text boxes, formatted with a Gregorian
 * DateTimeFormatInfo from GetCurrentDateFormat. Two date pickers set the calendar's display range,
 * a check box adds or clears past-date blackouts, and radio buttons choose the selection mode. The
 * constructor writes the first texts, then subscribes the calendar and picker handlers that keep
 * them current. Rejected range or blackout changes are caught and reverted in the UI.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace SilverlightControlDemoPage
{
    public partial class CalendarSample : UserControl, ISampleContent
    {
        public CalendarSample()
        {
            InitializeComponent();

            // These texts are written once here because the change handlers are attached only
            // afterwards.
            txtDisplayDate.Text = cal.DisplayDate.Date.ToString(GetCurrentDateFormat());
            txtSelectedDate.Text = (!cal.SelectedDate.HasValue ? string.Empty : cal.SelectedDate.Value.ToString(GetCurrentDateFormat()));

            cal.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(cal_SelectedDatesChanged);
            cal.DisplayDateChanged += new EventHandler<CalendarDateChangedEventArgs>(cal_DisplayDateChanged);
            dpDisplayDateEnd.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dpDisplayDateEnd_DateSelected);
            dpDisplayDateStart.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dpDisplayDateStart_DateSelected);
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<Calendar /> \n\n";
            xamlCode += "<Calendar DisplayMode=\"Year\" />";

            return xamlCode;
        }

        private void chbxPastDateSelection_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.cal!=null)
            {
                try
                {
                    // If the calendar rejects the past-date blackout, the box is checked again;
                    // that fires the Checked handler, which clears the blackouts, so the box and
                    // the calendar agree.
                    this.cal.BlackoutDates.AddDatesInPast();
                }
                catch
                {
                    this.chbxPastDateSelection.IsChecked = true;
                }
            }
        }

        private void chbxPastDateSelection_Checked(object sender, RoutedEventArgs e)
        {
            if (this.cal != null)
            {
                // Clear removes every blackout range, not only the past dates added by the
                // Unchecked handler.
                this.cal.BlackoutDates.Clear();
            }
        }

        private void dpDisplayDateStart_DateSelected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any exception in assigning the bound, including a missing first item, goes to
                // the catch.
                cal.DisplayDateStart = e.AddedItems[0] as DateTime?;
            }
            catch
            {
                dpDisplayDateStart = null;
                // The calendar's start bound goes back to null and the picker's text is emptied.
                cal.DisplayDateStart = null;
                (sender as DatePicker).Text = "";
            }
        }

        private void dpDisplayDateEnd_DateSelected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                cal.DisplayDateEnd = e.AddedItems[0] as DateTime?;
            }
            catch
            {
                dpDisplayDateEnd = null;
                // The calendar's end bound goes back to null and the picker's text is emptied.
                cal.DisplayDateEnd = null;
                (sender as DatePicker).Text = "";
            }
        }

        private void cal_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            txtDisplayDate.Text = cal.DisplayDate.Date.ToString(GetCurrentDateFormat());
        }

        private void cal_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that has become empty shows as empty text instead of a stale date.
            if (cal.SelectedDate != null)
            {
                txtSelectedDate.Text = cal.SelectedDate.Value.ToString(GetCurrentDateFormat());
            }
            else
            {
                txtSelectedDate.Text = string.Empty;
            }
        }

        private void selectionMode_Changed(object sender, RoutedEventArgs e)
        {
            if (cal == null)
            {
                return;
            }

            // The choice is made from the radio button's Name, so renaming a button in the markup
            // changes its result; unmatched names give SingleDate.
            switch (((RadioButton)sender).Name)
            {
                case "rbNone":
                    cal.SelectionMode = CalendarSelectionMode.None;
                    break;
                case "rbSingleRange":
                    cal.SelectionMode = CalendarSelectionMode.SingleRange;
                    break;
                case "rbMultiRange":
                    cal.SelectionMode = CalendarSelectionMode.MultipleRange;
                    break;
                default:
                    cal.SelectionMode = CalendarSelectionMode.SingleDate;
                    break;
            }
        }

        /// <summary>
        /// Returns the current culture's format when its calendar is Gregorian. Otherwise it
        /// returns a copy of that format switched to the first Gregorian calendar among its
        /// optional ones. If there is none, it returns an invariant format with a new
        /// GregorianCalendar.
        /// </summary>
        public static DateTimeFormatInfo GetCurrentDateFormat()
        {
            if (CultureInfo.CurrentCulture.Calendar is GregorianCalendar)
            {
                return CultureInfo.CurrentCulture.DateTimeFormat;
            }

            foreach (var c in CultureInfo.CurrentCulture.OptionalCalendars)
            {
                if (c is GregorianCalendar)
                {
                    // A new CultureInfo gives a writable DateTimeFormat;
                    // CultureInfo.CurrentCulture's format is read-only, so setting Calendar on it
                    // would throw.
                    var current = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
                    current.Calendar = c;
                    return current;
                }
            }

            // The invariant culture is rebuilt for the same reason, so its format can take a new
            // calendar.
            var invariant = new CultureInfo(CultureInfo.InvariantCulture.Name).DateTimeFormat;
            invariant.Calendar = new GregorianCalendar();
            return invariant;
        }
    }
}
