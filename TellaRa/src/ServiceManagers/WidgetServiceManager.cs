using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Gets the single sign-on token a widget is opened with.
/// </summary>
public class WidgetServiceManager : GenericServiceManager<IWidgetService>
{
    private static WidgetServiceManager _instance;

    public static WidgetServiceManager Instance => _instance ??= new WidgetServiceManager();

    public WidgetServiceManager() : base(new WidgetService()) { }

    public WidgetServiceManager(IWidgetService widgetService) : base(widgetService) { }

    /// <summary>
    /// Null when no token could be had; the caller then opens no signed-in widget.
    /// </summary>
    public async Task<string> GetAulaToken(string widgetId)
    {
        var response = await Service.GetAulaToken(widgetId);
        await HandleResponseIgnoreError(response);
        return response?.Data;
    }
}
