/*
 * A ViewPager that treats any exception thrown while deciding to intercept a touch as a decision
 * to intercept.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class GalleryViewPagerViewPager : ViewPager
    {
        public GalleryViewPagerViewPager(Context context) : base(context) { }
        public GalleryViewPagerViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try
            {
                return base.OnInterceptTouchEvent(ev);
            }
            catch
            {
                // Returning true makes the pager claim the gesture instead of letting the
                // exception propagate.
                return true;
            }
        }
    }
}
