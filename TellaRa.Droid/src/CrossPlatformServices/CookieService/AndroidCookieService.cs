using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.Webkit;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.CrossPlatformServices.CookieService
{
    /// <summary>
    /// Hands the app's web cookies to the web views, so pages opened in them are signed in too.
    /// </summary>
    public class AndroidCookieService : ICookieCrossService
    {
        public Task SetWebViewCookies(IEnumerable<Cookie> cookies)
        {
            var cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            foreach (var cookie in cookies ?? new List<Cookie>())
            {
                var url = $"https://{cookie.Domain.TrimStart('.')}{cookie.Path}";
                cookieManager.SetCookie(url, $"{cookie.Name}={cookie.Value}; Domain={cookie.Domain}; Path={cookie.Path}");
            }
            cookieManager.Flush();
            return Task.CompletedTask;
        }
    }
}
