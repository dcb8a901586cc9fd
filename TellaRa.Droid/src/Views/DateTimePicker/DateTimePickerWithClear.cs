using Android.Content;
using Android.Util;

namespace TellaRa.Droid.Views.DateTimePicker
{
    /// <summary>
    /// Date picker for an optional value: it may always be cleared (see AulaDateTimePickerEditor).
    /// </summary>
    public class DateTimePickerWithClear : AulaDateTimePickerEditor
    {
        public DateTimePickerWithClear(Context context) : base(context)
        {
            AllowToSetEmpty = true;
        }

        public DateTimePickerWithClear(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            AllowToSetEmpty = true;
        }
    }
}
