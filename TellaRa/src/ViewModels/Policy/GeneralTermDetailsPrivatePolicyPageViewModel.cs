/*
 * Fetches the privacy policy from the configuration service, then serves a translated title and
 * the policy's HTML content, so Load must complete first.
 */
using System.Threading.Tasks;
using TellaRa.Models.Configuration;
using TellaRa.ServiceManagers;
using I18NPortable;

namespace TellaRa.ViewModels.Policy;

public class GeneralTermDetailsPrivatePolicyPageViewModel : GeneralTermDetailsPageViewModel
{

    private PrivacyPolicyResultModel _privacyPolicy;
    
    public override async Task Load()
    {
        // Each call builds a new service manager and overwrites any policy loaded before.
        _privacyPolicy = await new ConfigurationServiceManager().GetPrivacyPolicy();
    }

    public override string GetPageTitle()
    {
        return "AULA_PRIVACY_POLICY_DETAILS_TITLE".Translate();
    }

    public override string GetContent()
    {
        // Returns an empty string until Load has set the policy. Content is not null-checked.
        return _privacyPolicy == null ? string.Empty : _privacyPolicy.Content.Html;
    }
}
