// Stand-in for Microsoft.Maui.Authentication.WebAuthenticator: where the device would open a
// browser on the sign-in page, the stand-in requests the page and follows its redirects until one
// reaches the callback address, then hands back the values of that address's query and fragment.
using System.Net;

namespace Microsoft.Maui.Authentication
{
    public class WebAuthenticatorOptions
    {
        public Uri Url { get; set; }
        public Uri CallbackUrl { get; set; }
        public bool PrefersEphemeralWebBrowserSession { get; set; }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Uri callback)
        {
            foreach (var part in new[] { callback.Query, callback.Fragment })
                foreach (var pair in part.TrimStart('?', '#').Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    Properties[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
                }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public static class WebAuthenticator
    {
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true });
            var next = options.Url;
            for (var hops = 0; hops < 20; hops++)
            {
                if (next.ToString().StartsWith(options.CallbackUrl.ToString(), StringComparison.OrdinalIgnoreCase))
                    return new WebAuthenticatorResult(next);
                using var response = await client.GetAsync(next);
                if (response.Headers.Location == null)
                    throw new TaskCanceledException("The sign-in page did not lead back to " + options.CallbackUrl);
                next = new Uri(next, response.Headers.Location);
            }
            throw new TaskCanceledException("Too many redirects on the way to " + options.CallbackUrl);
        }
    }
}
