/*
 * Installs its own WebViewClient at construction so link navigation goes to the OnUrlClicked
 * event, while SetHtmlContent hands the HTML to the base view's SetContent.
 */
using Android.Content;
using Android.Util;
using Android.Webkit;
using TellaRa.Droid.CustomViews.AulaTextWebView;

namespace TellaRa.Droid.Views.DataPolicyWebView
{
    /// <summary>
    /// The data policy text as HTML; a tapped link is handed to OnUrlClicked instead of being
    /// opened in the view.
    /// </summary>
    public class DataPolicyWebView : AulaTextWebView
    {
        public DataPolicyWebView(Context context) : this(context, null)
        {
        }

        public DataPolicyWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Set in the constructor so the client is in place before any content loads.
            SetWebViewClient(new LinkClient(this));
        }

        public event Action<string> OnUrlClicked;

        public void SetHtmlContent(string html)
        {
            SetContent(html);
        }

        private class LinkClient : WebViewClient
        {
            private readonly DataPolicyWebView _owner;

            public LinkClient(DataPolicyWebView owner)
            {
                _owner = owner;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                _owner.OnUrlClicked?.Invoke(request.Url?.ToString());
                // Returning true cancels the WebView's own navigation even when no one listens, so
                // the view stays on the policy text; a request without a Url reaches listeners as
                // null.
                return true;
            }
        }
    }
}
