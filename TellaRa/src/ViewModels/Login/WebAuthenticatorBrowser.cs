/*
 * Adapts the platform WebAuthenticator to the OIDC client's IBrowser. It opens the start URL in an
 * ephemeral browser session, so no cookies are shared with other sessions. It then rebuilds the
 * callback URL with the returned properties as a fragment for the client to parse.
 */
using IdentityModel.OidcClient.Browser;
using Microsoft.Maui.Authentication;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Login {

    public class WebAuthenticatorBrowser : IBrowser {
        /// <summary>
        /// Any exception becomes an UnknownError result carrying the exception text instead of
        /// being thrown.
        /// </summary>
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default) {
            try {
                var authResult = await WebAuthenticator.AuthenticateAsync(
                    new WebAuthenticatorOptions {
                        Url = new Uri(options.StartUrl),
                        CallbackUrl = new Uri(options.EndUrl),
                        PrefersEphemeralWebBrowserSession = true,
                    });

                var sessionCookieUrl = ToRawIdentityUrl(options.EndUrl, authResult);
                return new BrowserResult { Response = sessionCookieUrl };
            }
            catch (Exception ex) {
                return new BrowserResult {
                    ResultType = BrowserResultType.UnknownError,
                    Error = ex.ToString()
                };
            }
        }

        public string ToRawIdentityUrl(string redirectUrl, WebAuthenticatorResult result) {
            var values = result.Properties.Select(pair => pair.Key + "=" + pair.Value);
            var parameters = string.Join("&", values);
            return redirectUrl + "#" + parameters;
        }
    }
}
