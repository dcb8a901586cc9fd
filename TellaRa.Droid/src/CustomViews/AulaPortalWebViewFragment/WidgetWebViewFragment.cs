using Android.OS;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;
using TellaRa.Models.ProfileModels;

namespace TellaRa.Droid.CustomViews.AulaPortalWebViewFragment
{
    /// <summary>
    /// A widget's mobile page in a tab of the main page.
    /// </summary>
    public class WidgetWebViewFragment : Fragment
    {
        private WidgetDto _widget;

        public WidgetWebViewFragment()
        {
        }

        public WidgetWebViewFragment(string fragmentId)
        {
            FragmentId = fragmentId;
        }

        /// <summary>The bottom bar id of the tab that holds this widget.</summary>
        public string FragmentId { get; }

        public void SetWidget(WidgetDto widget)
        {
            _widget = widget;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var webView = new WebView(Context);
            webView.Settings.JavaScriptEnabled = true;
            if (_widget != null)
                webView.LoadUrl(_widget.WidgetMobileUrl);
            return webView;
        }
    }
}
