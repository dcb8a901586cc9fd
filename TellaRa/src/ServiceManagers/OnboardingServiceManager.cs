/*
 * Wraps the onboarding web service. The service can be injected or built by default. A failure to
 * mark onboarding complete goes to the show-error handler. Failed policy-link lookups go to the
 * ignore-error handler and return an empty list.
 */
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ViewModels.Onboarding;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TellaRa.ServiceManagers;

public class OnboardingServiceManager : GenericServiceManager<IOnboardingService>, IOnboardingServiceManager
{
    public OnboardingServiceManager(IOnboardingService onboardingService) : base(onboardingService)
    {
    }

    public OnboardingServiceManager() : base(new OnboardingService())
    {
    }

    public async Task<bool> MarkOnboardingComplete()
    {
        var webApiResponse = await this.Service.MarkOnboardingComplete();
        await HandleResponseShowError(webApiResponse);
        return webApiResponse.Success;
    }

    public async Task<List<PolicyLinksViewModel>> GetPolicyLinks(List<string> institutionCodes)
    {
        var webApiResponse = await this.Service.GetPolicyLinks(institutionCodes);
        await HandleResponseIgnoreError(webApiResponse);
        // Returns an empty list rather than null when no links come back, so callers can iterate
        // the result directly.
        return webApiResponse.Data ?? new List<PolicyLinksViewModel>();
    }
}
