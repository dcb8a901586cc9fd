/*
 * Draws a round yellow badge that holds a count. The whole layout stays hidden until SetBadgeValue
 * gets a count above zero. UpdateNotificationBadgeStyles rebuilds the background on each call:
 * while scan failures are flagged it adds a red outline and red text, and otherwise the text is
 * black.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// The notification count beside a screen's title: hidden at zero, and red-bordered while a
    /// file failed its scan.
    /// </summary>
    public class NotificationBadgeLayout : FrameLayout
    {
        private readonly TextView _badgeTextView;
        private bool _hasFileScanFailedNotifications;

        public NotificationBadgeLayout(Context context) : this(context, null)
        {
        }

        public NotificationBadgeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _badgeTextView = new TextView(context) { Gravity = GravityFlags.Center };
            AddView(_badgeTextView);
            // Starts hidden and in the plain style, so a badge that was never given a count does
            // not show.
            Visibility = ViewStates.Gone;
            UpdateNotificationBadgeStyles(false);
        }

        public int BadgeValue { get; private set; }

        public void SetBadgeValue(int count)
        {
            BadgeValue = count;
            _badgeTextView.Text = count > 0 ? count.ToString() : string.Empty;
            // Zero and negative counts both hide the badge and clear its text. BadgeValue still
            // keeps the value given.
            Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        public void UpdateNotificationBadgeStyles(bool hasFileScanFailedNotifications)
        {
            _hasFileScanFailedNotifications = hasFileScanFailedNotifications;
            var background = new GradientDrawable();
            background.SetShape(ShapeType.Oval);
            background.SetColor(ContextCompat.GetColor(Context, Resource.Color.yellow));
            if (_hasFileScanFailedNotifications)
            {
                // The outline is 2 pixels wide and is not scaled by screen density.
                background.SetStroke(2, ContextCompat.GetColor(Context, Resource.Color.red));
            }

            Background = background;
            _badgeTextView.SetTextColor(new Color(ContextCompat.GetColor(Context, _hasFileScanFailedNotifications ? Resource.Color.red : Resource.Color.black)));
        }
    }
}
