/*
 * A ScrollView whose scrolling can be switched off at runtime and which ignores key presses. When
 * scrolling is disabled, it does not intercept touches, so child views still receive them. It also
 * declines the first down event of a gesture. Both key handlers return false, so keys never scroll
 * it.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Views.CalendarMonthView;

public class CustomScrollCalendar : ScrollView
{
    /// <summary>
    /// Starts true, so the view behaves like a plain ScrollView until SetScrollingEnabled(false) is
    /// called.
    /// </summary>
    private bool Scrollable = true;
    public CustomScrollCalendar(Context context) : base(context)
    {
    }

    public CustomScrollCalendar(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    public CustomScrollCalendar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
    }

    public bool IsScrollable()
    {
        return Scrollable;
    }

    public void SetScrollingEnabled(bool enabled)
    {
        Scrollable = enabled;
    }

    /// <summary>
    /// Base is not called, so the key is reported as unhandled and this view does not scroll.
    /// </summary>
    public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
    {
        return false;
    }

    public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
    {
        return false;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        if (e.Action == MotionEventActions.Down)
        {
            if (Scrollable)
            {
                return base.OnTouchEvent(e);
            }

            // Scrollable is false here, so the down event is declined and Android stops sending
            // this gesture to the view.
            return Scrollable;
        }

        return base.OnTouchEvent(e);
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
        // Not intercepting leaves the whole touch stream with the children, so no drag becomes a
        // scroll.
        if (!Scrollable)
        {
            return false;
        }

        return base.OnInterceptTouchEvent(ev);
    }
}
