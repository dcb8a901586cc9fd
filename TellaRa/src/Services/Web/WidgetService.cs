/*
 * Asks the server for a token for one widget. The widget id is built into the URL by
 * Urls.GET_AULA_TOKEN, and no query parameters are passed.
 */
using TellaRa.Configuration;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.Onboarding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace TellaRa.Services.Web;

public class WidgetService : SimpleService, IWidgetService
{
    public async Task<AulaServiceResponse<string>> GetAulaToken(string widgetId)
    {
        var response = await Get<string>(Urls.GET_AULA_TOKEN(widgetId), null);
        return response;
    }
}
