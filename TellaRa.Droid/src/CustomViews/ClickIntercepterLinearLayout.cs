using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// A linear layout that keeps touches from its children while AllowClicks is false, e.g. while
    /// the screen saves.
    /// </summary>
    public class ClickIntercepterLinearLayout : LinearLayout
    {
        public ClickIntercepterLinearLayout(Context context) : this(context, null)
        {
        }

        public ClickIntercepterLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        public bool AllowClicks { get; set; } = true;

        public override bool OnInterceptTouchEvent(MotionEvent ev) => !AllowClicks || base.OnInterceptTouchEvent(ev);

        public override bool OnTouchEvent(MotionEvent e) => !AllowClicks || base.OnTouchEvent(e);
    }
}
