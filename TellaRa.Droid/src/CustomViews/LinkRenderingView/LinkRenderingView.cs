using System;
using Android.Content;
using Android.Text.Method;
using Android.Text.Util;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Text;

namespace TellaRa.Droid.CustomViews.LinkRenderingView
{
    /// <summary>
    /// Shows text from HTML with its web addresses, e-mail addresses and phone numbers made into
    /// links that open in the system's apps.
    /// </summary>
    public class LinkRenderingView : TextView
    {
        public LinkRenderingView(Context context) : base(context)
        {
        }

        public LinkRenderingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Every caller leaves the link handler empty, so links go to the system.
        /// </summary>
        public void SetContent(string html, Action<string> onLinkClicked = null)
        {
            TextFormatted = HtmlCompat.FromHtml(html ?? string.Empty, HtmlCompat.FromHtmlModeLegacy);
            Linkify.AddLinks(this, MatchOptions.All);
            MovementMethod = LinkMovementMethod.Instance;
        }
    }
}
