/*
 * Onboarding web calls: marking onboarding complete, whose response carries no data, and fetching
 * policy link view models for given institution codes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Services.Web.Interfaces
{
	public interface IOnboardingService : ISimpleService
	{
		Task<AulaServiceResponse<NullServiceObject>> MarkOnboardingComplete();
		Task<AulaServiceResponse<List<PolicyLinksViewModel>>> GetPolicyLinks(List<string> institutionCodes);
	}
}
