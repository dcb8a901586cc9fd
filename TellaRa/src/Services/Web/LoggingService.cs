using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs;
using TellaRa.OAuth;
using TellaRa.Services.WebUtils;
using Newtonsoft.Json;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// Sends the app's stored log entries to the backend's log in one call.
    /// </summary>
    public class LoggingService : SimpleService
    {
        /// <summary>
        /// True when the backend took the entries.
        /// </summary>
        public async Task<bool> LogToBackend(List<LogErrorParameterDto> logItems, LoginData account = null)
        {
            var body = JsonConvert.SerializeObject(new { Logs = logItems }, RequestSerializerSettings);
            var response = await SimplePost(Urls.LOG_IN_BULK, body, default, account);
            return response.Data;
        }
    }
}
