// Stand-in for Microsoft.Maui.ApplicationModel.Browser: the stand-in device has no browser to hand
// a page to, so it takes the address, checks that it is one, and keeps it as the page last opened.
namespace Microsoft.Maui.ApplicationModel
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        private static Uri _lastOpened;

        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred) =>
            OpenAsync(new Uri(uri), launchMode);

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            _lastOpened = uri ?? throw new ArgumentNullException(nameof(uri));
            return Task.FromResult(true);
        }
    }
}
