using System.Net.Http;

namespace TellaRa.Services.WebUtils;

/// <summary>
/// The reply to a request sent with SimpleService.ExecuteAsyncWithToken.
/// </summary>
public class HttpRequestResult
{
    public HttpRequestResult(HttpResponseMessage responseMessage)
    {
        ResponseMessage = responseMessage;
    }

    public HttpResponseMessage ResponseMessage { get; }
}
