using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers.CustomExceptions;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// Asks the backend's alive check, without sign-in. A success status means up; a redirect
    /// means a maintenance page (AulaMaintenanceException with its address); any other status
    /// means down (AulaIsDownException); no answer at all is the HttpRequestException itself.
    /// </summary>
    public class IsAliveService : SimpleService
    {
        public async Task<AulaServiceResponse<bool>> AulaIsAlive()
        {
            var url = Urls.IS_ALIVE;
            var result = new AulaServiceResponse<bool> { Url = url, HttpMethod = "GET" };
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url.Url);
                using var response = await _httpClientManager.NoRedirectHttpClient.SendAsync(request);
                result.Status.HttpCode = (int) response.StatusCode;
                var code = (int) response.StatusCode;
                if (code >= 300 && code < 400)
                {
                    var location = response.Headers.Location;
                    throw new AulaMaintenanceException { RedirectUrl = location == null ? null : new Uri(new Uri(url.Url), location) };
                }

                if (!response.IsSuccessStatusCode)
                {
                    throw new AulaIsDownException();
                }

                result.Data = true;
            }
            catch (Exception e)
            {
                HandleException(result, e, null);
            }

            return result;
        }
    }
}
