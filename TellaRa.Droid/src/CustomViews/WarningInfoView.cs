using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Text;

namespace TellaRa.Droid.CustomViews
{
    /// <summary>
    /// A notice with a warning icon before its text; hidden while it has no text.
    /// </summary>
    public class WarningInfoView : LinearLayout
    {
        private readonly TextView _textView;

        public WarningInfoView(Context context) : this(context, null)
        {
        }

        public WarningInfoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            var icon = new ImageView(context);
            icon.SetImageResource(Resource.Drawable.tabler_icon_info_circle);
            _textView = new TextView(context);
            AddView(icon);
            AddView(_textView);
        }

        public string Text => _textView.Text;

        public void SetWarningInfoText(string text)
        {
            _textView.Text = text;
            Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The text from HTML, at the given size in sp.
        /// </summary>
        public void SetHtmlText(string html, int textSize)
        {
            _textView.TextFormatted = HtmlCompat.FromHtml(html ?? string.Empty, HtmlCompat.FromHtmlModeLegacy);
            _textView.SetTextSize(ComplexUnitType.Sp, textSize);
            Visibility = string.IsNullOrEmpty(html) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
