using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.Onboarding;
using TellaRa.Enums;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.ProfileModels.Contact;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// The backend's profile calls: the profiles a login has, the profile context the app works
    /// in, and the contact lists.
    /// </summary>
    public class ProfileService : SimpleService
    {
        /// <summary>
        /// Every profile (one per portal role) of the login, with its onboarding state.
        /// </summary>
        public Task<AulaServiceResponse<OnboardingResponseDto>> GetProfilesByLogin(LoginData account = null)
        {
            return Get<OnboardingResponseDto>(Urls.GET_PROFILE_BY_LOGIN, null, null, default, account);
        }

        /// <summary>
        /// The profile of the given portal role with its institutions, children, permissions and
        /// page configuration.
        /// </summary>
        public Task<AulaServiceResponse<Profile>> GetProfileContext(PortalRole portalRole, LoginData account = null)
        {
            return Get<Profile>(Urls.GET_PROFILE, new { portalrole = portalRole.ToString().ToLower() }, null, default, account);
        }

        public Task<AulaServiceResponse<List<ContactListInstitutionProfileResultModel>>> GetContactList(GetProfileContactListRequestModel request)
        {
            return Get<List<ContactListInstitutionProfileResultModel>>(Urls.GET_CONTACT_LIST, request.ToContactListApiObject());
        }

        public Task<AulaServiceResponse<List<ContactListInstitutionProfileResultModel>>> GetContactParents(GetProfileContactListForContactParentRequestModel request)
        {
            return Get<List<ContactListInstitutionProfileResultModel>>(Urls.GET_CONTACT_PARENTS, request.ToContactListApiObject());
        }
    }
}
