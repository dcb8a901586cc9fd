/*
 * Builds one HttpClient that stores cookies in a shared container and checks server certificates
 * through CertificatePinningUtils. It exposes the client and the container, plus a semaphore that
 * callers can use.
 */
using TellaRa.Configuration;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace TellaRa.Services.WebUtils;

public class DefaultHttpClientAccessor : IHttpClientAccessor
{
    public HttpClient HttpClient { get; }
    public CookieContainer Cookies { get; }
    /// <summary>
    /// Starts free with a maximum count of one, so only one caller holds it at a time.
    /// </summary>
    public SemaphoreSlim CsrfpHttpHeaderSemaphore { get; } = new SemaphoreSlim(1, 1);

    public DefaultHttpClientAccessor(
        bool allowAutoRedirect = true)
    {
        Cookies = new CookieContainer();
        var cookieJar = new HttpClientHandler
        {
            CookieContainer = Cookies,
            AllowAutoRedirect = allowAutoRedirect,
            ServerCertificateCustomValidationCallback = CertificatePinningUtils.ValidateServerCertificate
        };
        HttpClient = new HttpClient(cookieJar) {Timeout = Conf.DefaultTimeout};
    }
}
