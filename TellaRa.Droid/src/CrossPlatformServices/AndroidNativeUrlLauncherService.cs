/*
 * Opens a web address in a Custom Tab over the current activity. It does nothing when there is no
 * activity, when the URL fails the shared validity check, or when no installed app can view it.
 */
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using Android.Content.PM;
using AndroidX.Browser.CustomTabs;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.CrossPlatformServices
{
    public class AndroidNativeUrlLauncherService : ICrossPlatformNativeUrlLauncherService
    {
        public void LaunchUrlInNativeBrowser(string url)
        {
            var context = Platform.CurrentActivity;

            if (context == null || !UrlUtils.IsValidUrl(url))
                return;

            var uri = Android.Net.Uri.Parse(url);

            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            var packageManager = context.PackageManager;

            // MatchDefaultOnly counts only handlers that accept default-category intents, which
            // are the ones a plain view request reaches.
            if (packageManager.ResolveActivity(intent, PackageInfoFlags.MatchDefaultOnly) == null)
                return;

            var builder = new CustomTabsIntent.Builder();
            var customTabsIntent = builder.Build();
            customTabsIntent.LaunchUrl(context, uri);
        }
    }
}
