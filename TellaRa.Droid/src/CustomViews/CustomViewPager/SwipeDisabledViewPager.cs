/*
 * A ViewPager that blocks swiping while SwipeLocked is true, which is the default. The touch,
 * intercept and horizontal-scroll checks all return false before the base pager sees them. Setting
 * SwipeLocked to false restores normal paging.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace TellaRa.Droid.CustomViews.CustomViewPager
{
    public class SwipeDisabledViewPager : ViewPager
    {
        Context _mContext;
        public bool SwipeLocked { get; set; } = true;

        public SwipeDisabledViewPager(Context context) : base(context)
        {
            Init(context, null);
        }

        public SwipeDisabledViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public SwipeDisabledViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            // A runtime wrapper brings no context, so the current MAUI activity is stored instead.
            Init(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity, null);
        }

        void Init(Context ctx, IAttributeSet attrs)
        {
            _mContext = ctx;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            // Short-circuit evaluation means that while locked the base handler is never called,
            // so no drag starts.
            return !SwipeLocked && base.OnTouchEvent(ev);
        }

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            return !SwipeLocked && base.OnInterceptTouchEvent(e);
        }

        public override bool CanScrollHorizontally(int direction)
        {
            return !SwipeLocked && base.CanScrollHorizontally(direction);
        }
    }
}
