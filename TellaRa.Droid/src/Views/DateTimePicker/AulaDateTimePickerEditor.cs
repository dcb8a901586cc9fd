using System;
using Android.Content;
using Android.Util;

namespace TellaRa.Droid.Views.DateTimePicker
{
    /// <summary>
    /// Date and time picker whose value may be emptied again: with AllowToSetEmpty, a long press
    /// on a field that holds a value clears it and raises OnClearDateTimeClicked.
    /// </summary>
    public class AulaDateTimePickerEditor : DateTimePickerEditor
    {
        public AulaDateTimePickerEditor(Context context) : base(context)
        {
            Init();
        }

        public AulaDateTimePickerEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public bool AllowToSetEmpty { get; set; }

        public event Action OnClearDateTimeClicked;

        private void Init()
        {
            LongClickable = true;
            LongClick += (_, _) => ClearDateTime();
        }

        /// <summary>
        /// Empties the value when emptying is allowed and there is one; returns whether it did.
        /// </summary>
        public bool ClearDateTime()
        {
            if (!AllowToSetEmpty || DateTime == null)
            {
                return false;
            }

            DateTime = null;
            OnClearDateTimeClicked?.Invoke();
            return true;
        }
    }
}
