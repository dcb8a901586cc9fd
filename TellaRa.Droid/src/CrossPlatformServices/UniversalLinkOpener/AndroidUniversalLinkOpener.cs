/*
 * Hands a link to whichever installed app handles it, starting that app from the application
 * context. The returned task is already complete because all the work runs synchronously.
 */
using Android.Content;
using Android.Net;
using AndroidX.Browser.CustomTabs;
using Microsoft.Maui.ApplicationModel;
using TellaRa.Services.CrossPlatform;
using System.Threading.Tasks;

namespace TellaRa.Droid.CrossPlatformServices.UniversalLinkOpener
{
    public class AndroidUniversalLinkOpener : IUniversalLinkOpener
    {
        public Task OpenUniversalLink(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);
            // NewTask is needed to start an activity from a non-activity context such as the
            // application context.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            if (intent.ResolveActivity(Platform.AppContext.PackageManager) != null)
            {
                Platform.AppContext.StartActivity(intent);
            }
            return Task.CompletedTask;
        }
    }
}
