using Android.Content;
using Android.Util;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AulaTextView
{
    /// <summary>
    /// The app's plain button; the screens set its text, colours and background.
    /// </summary>
    public class AulaButton : Button
    {
        public AulaButton(Context context) : this(context, null)
        {
        }

        public AulaButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
