using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.DTOs.Onboarding;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.ServiceManagers.Interfaces
{
    /// <summary>
    /// Calls about onboarding and the policy links shown during it.
    /// </summary>
    public interface IOnboardingServiceManager
    {
        /// <summary>
        /// Tells the backend that the user has finished onboarding, so it is not shown again.
        /// </summary>
        Task<bool> MarkOnboardingComplete();

        /// <summary>
        /// Gets a list of links to onboarding policies for some municipalities that are subscribed
        /// to a certain page in the Aula profile.
        /// </summary>
        /// <param name="institutionCodes"></param>
        /// <returns></returns>
        Task<List<PolicyLinksViewModel>> GetPolicyLinks(List<string> institutionCodes);
    }
}
