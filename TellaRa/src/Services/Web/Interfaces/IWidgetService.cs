/*
 * Fetches a token string for a given widget id, wrapped in the service response.
 */
using System.Threading.Tasks;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web.Interfaces
{
    public interface IWidgetService : ISimpleService
    {
        Task<AulaServiceResponse<string>> GetAulaToken(string widgetId);
    }
}
