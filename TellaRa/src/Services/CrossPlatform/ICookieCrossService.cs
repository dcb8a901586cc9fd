/*
 * Lets shared code push HTTP cookies into the platform's web view asynchronously.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TellaRa.Services.CrossPlatform
{
    public interface ICookieCrossService
    {
        Task SetWebViewCookies(IEnumerable<Cookie> cookies);
    }
}
