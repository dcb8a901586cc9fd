/*
 * Exposes configuration lookups (privacy policy, app deprecation check and login notice text) over
 * an IConfigurationService, running each response through the inherited error handler and
 * returning its data.
 */
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Models.Configuration;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils.MessagingCenter;

namespace TellaRa.ServiceManagers;

public class ConfigurationServiceManager : GenericServiceManager<IConfigurationService>, IConfigurationServiceManager
{
    /// <summary>
    /// The parameterless constructor uses the shared ConfigurationService.Instance; the other lets
    /// a caller supply any IConfigurationService implementation.
    /// </summary>
    public ConfigurationServiceManager() : base(ConfigurationService.Instance) { }
    public ConfigurationServiceManager(IConfigurationService configurationService) : base(configurationService) { }

    public async Task<PrivacyPolicyResultModel> GetPrivacyPolicy()
    {
        var result = await Service.GetPrivacyPolicy();

        await HandleResponseShowError(result);

        return result?.Data ?? null;
    }

    public async Task<bool?> IsAppDeprecated(string version, Platform platform)
    {
        var response = await Service.IsAppDeprecated(version, platform);
        await HandleResponseShowError(response);

        // Null data counts as not deprecated for the force-update notification but is still
        // returned as null, so callers can tell an unknown answer from false.
        bool? isAppDeprecated = response?.Data;

        if (isAppDeprecated.GetValueOrDefault())
            LoginMessagingCenter.NotifyForceUpdate(this, true);

        return isAppDeprecated;
    }

    public async Task<string> GetLoginImportantInformation(LoginImportantInformationRequestModel requestModel)
    {
        var result = await Service.GetLoginImportantInformation(requestModel);

        await HandleResponseShowError(result);

        return result.Data ?? null;
    }
}
