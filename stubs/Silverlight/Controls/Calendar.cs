// Stand-in for Silverlight's Calendar, DatePicker, CalendarBlackoutDatesCollection, CalendarDateRange, CalendarDateChangedEventArgs and their enums: dates, ranges, blackout checks and change events; no month view or drop-down is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace System.Windows.Controls
{
    public enum CalendarSelectionMode
    {
        SingleDate,
        SingleRange,
        MultipleRange,
        None
    }

    public enum DatePickerFormat
    {
        Long,
        Short
    }

    public sealed class CalendarDateRange
    {
        public CalendarDateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }

        internal bool Contains(DateTime date)
        {
            return date.Date >= Start.Date && date.Date <= End.Date;
        }
    }

    /// <summary>
    /// Carries nothing of its own in this stub, unlike Silverlight's CalendarDateChangedEventArgs,
    /// which has AddedDate and RemovedDate. So DisplayDateChanged handlers here cannot read the old
    /// or new display date from the arguments.
    /// </summary>
    public class CalendarDateChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// Adding a range that covers a selected date throws ArgumentOutOfRangeException, as in Silverlight.
    /// </summary>
    public sealed class CalendarBlackoutDatesCollection : ObservableCollection<CalendarDateRange>
    {
        readonly Func<DateTime?> selectedDate;

        internal CalendarBlackoutDatesCollection(Func<DateTime?> selectedDate)
        {
            this.selectedDate = selectedDate;
        }

        /// <summary>
        /// Blacks out every day before today.
        /// </summary>
        public void AddDatesInPast()
        {
            Add(new CalendarDateRange(DateTime.MinValue, DateTime.Today.AddDays(-1)));
        }

        /// <summary>
        /// Only the single-date check is present here. Silverlight's
        /// CalendarBlackoutDatesCollection also has Contains(start, end) and ContainsAny(range).
        /// </summary>
        public bool Contains(DateTime date)
        {
            foreach (CalendarDateRange range in this)
            {
                if (range.Contains(date))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void InsertItem(int index, CalendarDateRange item)
        {
            Check(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, CalendarDateRange item)
        {
            Check(item);
            base.SetItem(index, item);
        }

        void Check(CalendarDateRange item)
        {
            DateTime? date = selectedDate();
            if (date.HasValue && item.Contains(date.Value))
            {
                throw new ArgumentOutOfRangeException("item", "The blackout range contains a selected date.");
            }
        }
    }

    /// <summary>
    /// DisplayDate starts at today and stays within DisplayDateStart/End; SelectedDate selects one date and raises
    /// SelectedDatesChanged once per change.
    /// </summary>
    public class Calendar : Control
    {
        public static readonly DependencyProperty DisplayDateProperty = DependencyProperty.Register("DisplayDate", typeof(DateTime), typeof(Calendar),
            new PropertyMetadata(DateTime.MinValue, OnDisplayDateChanged));
        public static readonly DependencyProperty DisplayDateStartProperty = DependencyProperty.Register("DisplayDateStart", typeof(DateTime?), typeof(Calendar),
            new PropertyMetadata(null, OnDisplayDateRangeChanged));
        public static readonly DependencyProperty DisplayDateEndProperty = DependencyProperty.Register("DisplayDateEnd", typeof(DateTime?), typeof(Calendar),
            new PropertyMetadata(null, OnDisplayDateRangeChanged));
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(Calendar),
            new PropertyMetadata(null, OnSelectedDateChanged));
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(CalendarSelectionMode), typeof(Calendar),
            new PropertyMetadata(CalendarSelectionMode.SingleDate, OnSelectionModeChanged));

        readonly CalendarBlackoutDatesCollection blackoutDates;
        bool reverting;

        public Calendar()
        {
            blackoutDates = new CalendarBlackoutDatesCollection(() => SelectedDate);
        }

        public event EventHandler<SelectionChangedEventArgs> SelectedDatesChanged;
        public event EventHandler<CalendarDateChangedEventArgs> DisplayDateChanged;

        public DateTime DisplayDate { get { return (DateTime)GetValue(DisplayDateProperty); } set { SetValue(DisplayDateProperty, value); } }
        public DateTime? DisplayDateStart { get { return (DateTime?)GetValue(DisplayDateStartProperty); } set { SetValue(DisplayDateStartProperty, value); } }
        public DateTime? DisplayDateEnd { get { return (DateTime?)GetValue(DisplayDateEndProperty); } set { SetValue(DisplayDateEndProperty, value); } }
        public DateTime? SelectedDate { get { return (DateTime?)GetValue(SelectedDateProperty); } set { SetValue(SelectedDateProperty, value); } }
        /// <summary>
        /// Selection is held in SelectedDate only. Silverlight's Calendar also keeps a
        /// SelectedDates collection, which SingleRange and MultipleRange fill. Here those modes
        /// still allow just one date.
        /// </summary>
        public CalendarSelectionMode SelectionMode { get { return (CalendarSelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        public CalendarBlackoutDatesCollection BlackoutDates
        {
            get { return blackoutDates; }
        }

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            return dp == DisplayDateProperty ? DateTime.Today : base.GetDefaultValue(dp);
        }

        /// <summary>
        /// Puts the old value back and throws (Silverlight refuses invalid dates).
        /// </summary>
        void Revert(DependencyProperty dp, object oldValue, Exception error)
        {
            reverting = true;
            try
            {
                SetValueInternal(dp, oldValue);
            }
            finally
            {
                reverting = false;
            }
            throw error;
        }

        static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Calendar calendar = (Calendar)d;
            if (calendar.reverting)
            {
                return;
            }
            DateTime? date = (DateTime?)e.NewValue;
            if (date.HasValue)
            {
                if (calendar.SelectionMode == CalendarSelectionMode.None)
                {
                    calendar.Revert(SelectedDateProperty, e.OldValue, new InvalidOperationException("The SelectedDate property cannot be set when the selection mode is None."));
                }
                if (!IsInRange(date.Value, calendar.DisplayDateStart, calendar.DisplayDateEnd) || calendar.BlackoutDates.Contains(date.Value))
                {
                    calendar.Revert(SelectedDateProperty, e.OldValue, new ArgumentOutOfRangeException("d", "SelectedDate value is not valid."));
                }
            }
            RaiseDateChanged(calendar.SelectedDatesChanged, calendar, e);
            DateTime shown = calendar.DisplayDate;
            if (date.HasValue && (shown.Year != date.Value.Year || shown.Month != date.Value.Month))
            {
                calendar.DisplayDate = date.Value;
            }
        }

        static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Calendar calendar = (Calendar)d;
            if (calendar.SelectedDate != null)
            {
                calendar.SelectedDate = null;
            }
        }

        static void OnDisplayDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Calendar calendar = (Calendar)d;
            if (calendar.reverting)
            {
                return;
            }
            DateTime old = (DateTime)e.OldValue;
            DateTime wanted = (DateTime)e.NewValue;
            DateTime coerced = Coerce(wanted, calendar.DisplayDateStart, calendar.DisplayDateEnd);
            if (coerced != wanted)
            {
                calendar.reverting = true;
                try
                {
                    calendar.SetValueInternal(DisplayDateProperty, coerced);
                }
                finally
                {
                    calendar.reverting = false;
                }
            }
            if (coerced != old)
            {
                EventHandler<CalendarDateChangedEventArgs> handler = calendar.DisplayDateChanged;
                if (handler != null)
                {
                    handler(calendar, new CalendarDateChangedEventArgs { OriginalSource = calendar });
                }
            }
        }

        /// <summary>
        /// A start after the end (or an end before the start) throws ArgumentOutOfRangeException; DisplayDate is
        /// moved into the new range.
        /// </summary>
        static void OnDisplayDateRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Calendar calendar = (Calendar)d;
            if (calendar.reverting)
            {
                return;
            }
            DateTime? start = calendar.DisplayDateStart;
            DateTime? end = calendar.DisplayDateEnd;
            if (start.HasValue && end.HasValue && start.Value.Date > end.Value.Date)
            {
                calendar.Revert(e.Property, e.OldValue, new ArgumentOutOfRangeException("d", "DisplayDateStart must not be later than DisplayDateEnd."));
            }
            DateTime shown = calendar.DisplayDate;
            DateTime coerced = Coerce(shown, start, end);
            if (coerced != shown)
            {
                calendar.DisplayDate = coerced;
            }
        }

        /// <summary>
        /// Raises a date selection change: the new date added.
        /// </summary>
        internal static void RaiseDateChanged(EventHandler<SelectionChangedEventArgs> handler, Control source, DependencyPropertyChangedEventArgs e)
        {
            if (handler != null)
            {
                List<object> added = new List<object>();
                if (e.NewValue != null)
                {
                    added.Add(e.NewValue);
                }
                // RemovedItems is always an empty list here, even when a new date replaces an old
                // one or the date is cleared. In Silverlight the dropped date appears in
                // RemovedItems.
                handler(source, new SelectionChangedEventArgs(new List<object>(), added) { OriginalSource = source });
            }
        }

        static bool IsInRange(DateTime date, DateTime? start, DateTime? end)
        {
            return (!start.HasValue || date.Date >= start.Value.Date) && (!end.HasValue || date.Date <= end.Value.Date);
        }

        static DateTime Coerce(DateTime date, DateTime? start, DateTime? end)
        {
            if (start.HasValue && date < start.Value)
            {
                return start.Value;
            }
            if (end.HasValue && date > end.Value)
            {
                return end.Value;
            }
            return date;
        }
    }

    /// <summary>
    /// SelectedDate and Text follow each other (Text shows the date in the short or long pattern of the current
    /// culture); SelectedDateChanged is raised once per change, synchronously.
    /// </summary>
    public class DatePicker : Control
    {
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DatePicker),
            new PropertyMetadata(null, OnSelectedDateChanged));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DatePicker),
            new PropertyMetadata("", OnTextChanged));
        public static readonly DependencyProperty SelectedDateFormatProperty = DependencyProperty.Register("SelectedDateFormat", typeof(DatePickerFormat), typeof(DatePicker),
            new PropertyMetadata(DatePickerFormat.Short, OnSelectedDateFormatChanged));

        readonly CalendarBlackoutDatesCollection blackoutDates;
        bool syncing;

        public DatePicker()
        {
            blackoutDates = new CalendarBlackoutDatesCollection(() => SelectedDate);
        }

        public event EventHandler<SelectionChangedEventArgs> SelectedDateChanged;

        public DateTime? SelectedDate { get { return (DateTime?)GetValue(SelectedDateProperty); } set { SetValue(SelectedDateProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public DatePickerFormat SelectedDateFormat { get { return (DatePickerFormat)GetValue(SelectedDateFormatProperty); } set { SetValue(SelectedDateFormatProperty, value); } }

        public CalendarBlackoutDatesCollection BlackoutDates
        {
            get { return blackoutDates; }
        }

        string Format(DateTime? date)
        {
            if (!date.HasValue)
            {
                return "";
            }
            return date.Value.ToString(SelectedDateFormat == DatePickerFormat.Long ? "D" : "d", CultureInfo.CurrentCulture);
        }

        void SetText(string text)
        {
            syncing = true;
            try
            {
                ControlSupport.SetCurrentValue(this, TextProperty, text);
            }
            finally
            {
                syncing = false;
            }
        }

        static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)d;
            if (picker.syncing)
            {
                return;
            }
            DateTime? date = (DateTime?)e.NewValue;
            if (date.HasValue && picker.BlackoutDates.Contains(date.Value))
            {
                picker.syncing = true;
                try
                {
                    picker.SetValueInternal(SelectedDateProperty, e.OldValue);
                }
                finally
                {
                    picker.syncing = false;
                }
                throw new ArgumentOutOfRangeException("d", "SelectedDate value is not valid.");
            }
            picker.SetText(picker.Format(date));
            Calendar.RaiseDateChanged(picker.SelectedDateChanged, picker, e);
        }

        /// <summary>
        /// Text that is empty clears the date; a date text selects it; other text is put back to the shown date.
        /// </summary>
        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)d;
            if (picker.syncing)
            {
                return;
            }
            string text = (string)e.NewValue;
            DateTime parsed;
            if (string.IsNullOrWhiteSpace(text))
            {
                picker.SelectedDate = null;
                picker.SetText("");
            }
            else if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed) && !picker.BlackoutDates.Contains(parsed))
            {
                picker.SelectedDate = parsed;
                picker.SetText(picker.Format(parsed));
            }
            else
            {
                // Unparsable text is only put back here. Silverlight's DatePicker also raises its
                // DateValidationError event for it.
                picker.SetText(picker.Format(picker.SelectedDate));
            }
        }

        static void OnSelectedDateFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)d;
            picker.SetText(picker.Format(picker.SelectedDate));
        }
    }
}
