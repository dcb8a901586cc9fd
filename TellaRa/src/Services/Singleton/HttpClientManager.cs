using System;
using System.Linq;
using System.Net.Http;
using TellaRa.Configuration;
using TellaRa.OAuth;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Holds the one HttpClient (with its cookie jar) that every web service sends through, and the
    /// AuthenticationManager that gives the access token for it.
    /// </summary>
    public class HttpClientManager
    {
        /// <summary>
        /// Name of the cookie in which the backend hands out its CSRF token.
        /// </summary>
        public const string CsrfpCookieName = "Csrfp-Token";

        private static readonly Lazy<HttpClientManager> _instance = new Lazy<HttpClientManager>(() => new HttpClientManager());

        public static HttpClientManager Instance => _instance.Value;

        public IHttpClientAccessor HttpClientAccessor { get; }

        public AuthenticationManager AuthenticationManager { get; }

        /// <summary>
        /// A client that hands back redirects instead of following them, for calls that must see
        /// where the backend sends them (the alive check's maintenance page).
        /// </summary>
        public HttpClient NoRedirectHttpClient { get; } = new DefaultHttpClientAccessor(allowAutoRedirect: false).HttpClient;

        public HttpClientManager() : this(new DefaultHttpClientAccessor())
        {
        }

        public HttpClientManager(IHttpClientAccessor httpClientAccessor)
        {
            HttpClientAccessor = httpClientAccessor;
            AuthenticationManager = new AuthenticationManager(httpClientAccessor);
        }

        /// <summary>
        /// The CSRF token the backend last set as a cookie, or null before the first reply.
        /// </summary>
        public string CurrentCsrfpToken =>
            HttpClientAccessor.Cookies.GetCookies(new Uri(Conf.BackendUrl)).Cast<System.Net.Cookie>()
                .FirstOrDefault(c => c.Name == CsrfpCookieName)?.Value;
    }
}
