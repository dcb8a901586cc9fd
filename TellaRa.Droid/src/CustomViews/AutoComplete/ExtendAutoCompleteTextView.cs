/*
 * AutoCompleteTextView whose decision to run filtering depends on MinimumLength typed characters
 * rather than on the built-in threshold. All constructors only forward to the base class.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AutoComplete
{
    public class ExtendAutoCompleteTextView : AutoCompleteTextView
    {
        /// <summary>
        /// The default of 1 means filtering starts at the first character; a value of 0 or less
        /// lets filtering run even on empty text.
        /// </summary>
        public int MinimumLength { get; set; } = 1;

        public ExtendAutoCompleteTextView(Context context) : base(context)
        {
        }

        public ExtendAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExtendAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ExtendAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public ExtendAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Android.Content.Res.Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, defStyleRes, popupTheme)
        {
        }

        /// <summary>
        /// Constructor used by the Xamarin.Android runtime when it wraps an existing Java instance.
        /// </summary>
        protected ExtendAutoCompleteTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Example: with MinimumLength 3, "ab" (length 2) returns false and no suggestions are
        /// filtered, while "abc" returns true.
        /// </summary>
        public override bool EnoughToFilter()
        {
            if (Text.Length < MinimumLength)
            {
                return false;
            }
            return true;
        }

    }
}
