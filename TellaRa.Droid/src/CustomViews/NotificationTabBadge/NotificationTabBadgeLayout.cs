/*
 * Lays out a tab title and a badge side by side, centred. SetBadge stores the count and gives the
 * badge its text.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.NotificationTabBadge
{
    /// <summary>
    /// A tab's title with its notification count beside it; the count is hidden at zero.
    /// </summary>
    public class NotificationTabBadgeLayout : LinearLayout
    {
        private readonly AulaBadge.AulaBadge _badge;

        public NotificationTabBadgeLayout(Context context) : this(context, null)
        {
        }

        public NotificationTabBadgeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.Center);
            TabTitleTextView = new TextView(context);
            // The badge starts hidden. SetBadge changes only its text, not this visibility.
            _badge = new AulaBadge.AulaBadge(context) { Visibility = ViewStates.Gone };
            AddView(TabTitleTextView);
            AddView(_badge);
        }

        public TextView TabTitleTextView { get; }

        public int BadgeCount { get; private set; }

        public void SetBadge(int count)
        {
            BadgeCount = count;
            // A count of zero or less gives the badge empty text, while BadgeCount keeps the
            // number passed.
            _badge.BadgeText = count > 0 ? count.ToString() : string.Empty;
        }
    }
}
