using Android.Content;
using Android.Util;

namespace TellaRa.Droid.Views.DateTimePicker
{
    /// <summary>
    /// The bordered form of the date and time picker: the same value, text and related-picker rules.
    /// </summary>
    public class DateTimePickerEditor : DateTimePickerLabelEditor
    {
        public DateTimePickerEditor(Context context) : base(context)
        {
        }

        public DateTimePickerEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
