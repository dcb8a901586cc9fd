// Stand-in for the Android platform: the date and time pickers (android.widget.DatePicker and
// TimePicker) and their dialogs (android.app.DatePickerDialog and TimePickerDialog). A picker keeps
// the date or time that its wheels show, within its limits; the dialog shows the picker, and its OK
// button hands the picker's value to the listener as on a device. As in a picker's keyboard mode, a
// field shows the value ("yyyy-MM-dd", "HH:mm") and typing a value into it turns the wheels.
// PerformDateSet and PerformTimeSet are the user turning the wheels and tapping OK.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Widget
{
    public class DatePicker : FrameLayout
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private EditText _input;

        public DatePicker(Context context) : base(context) => Init();
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) => Init();

        private void Init()
        {
            _input = new EditText(Context);
            AddView(_input);
            SetDate(DateTime.Today);
            _input.TextChanged += (s, e) =>
            {
                if (DateTime.TryParseExact(_input.Text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var typed)) SetDate(typed);
            };
        }

        public int Year { get; private set; }
        /// <summary>The month as Android counts it, 0 for January.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        /// <summary>The earliest and latest date, in milliseconds since 1970 (UTC), as on Android.</summary>
        public long MinDate { get; set; } = ToMillis(new DateTime(1900, 1, 1));
        public long MaxDate { get; set; } = ToMillis(new DateTime(2100, 12, 31));
        public DateTime Date => new DateTime(Year, Month + 1, DayOfMonth);

        /// <summary>The wheels turn to the date; one outside the limits stops at the nearest limit.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth) =>
            SetDate(new DateTime(year, 1, 1).AddMonths(month).AddDays(dayOfMonth - 1));

        private void SetDate(DateTime date)
        {
            var min = FromMillis(MinDate);
            var max = FromMillis(MaxDate);
            date = date.Date < min ? min : date.Date > max ? max : date.Date;
            Year = date.Year;
            Month = date.Month - 1;
            DayOfMonth = date.Day;
            if (_input.Text != date.ToString("yyyy-MM-dd")) _input.Text = date.ToString("yyyy-MM-dd");
        }

        private static long ToMillis(DateTime date) => (long)(date.ToUniversalTime() - Epoch).TotalMilliseconds;
        private static DateTime FromMillis(long millis) => Epoch.AddMilliseconds(millis).ToLocalTime().Date;
    }

    public class TimePicker : FrameLayout
    {
        private EditText _input;
        private int _hour, _minute;

        public TimePicker(Context context) : base(context) => Init();
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) => Init();

        private void Init()
        {
            _input = new EditText(Context);
            AddView(_input);
            Show();
            _input.TextChanged += (s, e) =>
            {
                if (TimeSpan.TryParseExact(_input.Text, "hh\\:mm", null, out var typed)) { _hour = typed.Hours; _minute = typed.Minutes; }
            };
        }

        public int Hour { get => _hour; set { _hour = value; Show(); } }
        public int Minute { get => _minute; set { _minute = value; Show(); } }
        /// <summary>
        /// This flag is only stored. The field always shows the time as 24-hour "HH:mm", while
        /// Android shows a 12-hour clock with AM/PM when the flag is false.
        /// </summary>
        public bool Is24HourView { get; set; }

        private void Show()
        {
            var text = $"{_hour:00}:{_minute:00}";
            if (_input.Text != text) _input.Text = text;
        }
    }
}

namespace Android.App
{
    public class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener _listener;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int month, int dayOfMonth)
            : this(context, (IOnDateSetListener)null, year, month, dayOfMonth) { DateSet += callBack; }
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            _listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            SetContentView(DatePicker);
            Buttons[DialogButtonType.Positive] = ("OK", (s, e) => OnDateSet());
            Buttons[DialogButtonType.Negative] = ("Cancel", (s, e) => Cancel());
        }
        /// <summary>
        /// The theme id is ignored in this stub, while Android styles the dialog with the given
        /// theme.
        /// </summary>
        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int month, int dayOfMonth)
            : this(context, listener, year, month, dayOfMonth) { }

        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        /// <summary>The user turns the wheels to the date and taps OK.</summary>
        public void PerformDateSet(DateTime date)
        {
            DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
            PerformButtonClick(DialogButtonType.Positive);
        }

        private void OnDateSet()
        {
            _listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
            DateSet?.Invoke(this, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
        }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            /// <summary>0 for January, as on Android.</summary>
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        private readonly IOnTimeSetListener _listener;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
            : this(context, (IOnTimeSetListener)null, hourOfDay, minute, is24HourView) { TimeSet += callBack; }
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _listener = listener;
            TimePicker = new TimePicker(context) { Hour = hourOfDay, Minute = minute, Is24HourView = is24HourView };
            SetContentView(TimePicker);
            Buttons[DialogButtonType.Positive] = ("OK", (s, e) => OnTimeSet());
            Buttons[DialogButtonType.Negative] = ("Cancel", (s, e) => Cancel());
        }
        /// <summary>
        /// The theme id is ignored in this stub, while Android styles the dialog with the given
        /// theme.
        /// </summary>
        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : this(context, listener, hourOfDay, minute, is24HourView) { }

        public TimePicker TimePicker { get; }
        public event EventHandler<TimeSetEventArgs> TimeSet;

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            TimePicker.Hour = hourOfDay;
            TimePicker.Minute = minuteOfHour;
        }

        /// <summary>The user turns the wheels to the time and taps OK.</summary>
        public void PerformTimeSet(int hourOfDay, int minute)
        {
            UpdateTime(hourOfDay, minute);
            PerformButtonClick(DialogButtonType.Positive);
        }

        private void OnTimeSet()
        {
            _listener?.OnTimeSet(TimePicker, TimePicker.Hour, TimePicker.Minute);
            TimeSet?.Invoke(this, new TimeSetEventArgs(TimePicker.Hour, TimePicker.Minute));
        }

        public interface IOnTimeSetListener : IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
