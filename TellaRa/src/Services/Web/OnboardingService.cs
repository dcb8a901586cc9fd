/*
 * Calls the onboarding endpoints through SimpleService: one marks onboarding as done and one
 * fetches policy links for a set of institutions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.Onboarding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TellaRa.Services.Web
{
    public class OnboardingService : SimpleService, IOnboardingService 
    {
        public async Task<AulaServiceResponse<NullServiceObject>> MarkOnboardingComplete()
        {
            return await Get<NullServiceObject>(Urls.SET_ONBOARDING_COMPLETED, new { x= true });
        }
        public async Task<AulaServiceResponse<List<PolicyLinksViewModel>>> GetPolicyLinks(List<string> institutionCodes)
        {
            // The codes are passed inside an anonymous object with a single institutionCodes
            // member.
            var response = await Get<List<PolicyLinksViewModel>>(Urls.GET_POLICY_LINKS, new { institutionCodes});
            return response;
        }
    }
}
