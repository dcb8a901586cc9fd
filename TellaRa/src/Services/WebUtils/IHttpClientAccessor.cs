/*
 * Exposes an HttpClient, a CookieContainer and a SemaphoreSlim for the Csrfp HTTP header.
 */
using System.Net;
using System.Net.Http;
using System.Threading;

namespace TellaRa.Services.WebUtils;

public interface IHttpClientAccessor
{
    HttpClient HttpClient { get; }
    CookieContainer Cookies { get; }
    SemaphoreSlim CsrfpHttpHeaderSemaphore { get; }
}
