/*
 * Decides whether an institution profile belongs to the current user, and a null profile never
 * matches. While a delegate is active, the delegate's institution profile id is compared.
 * Otherwise the signed-in profile id is compared with the profile's ProfileId.
 */
using TellaRa.Interfaces.Profile;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;

namespace TellaRa.DomainService.SecureDocument
{
    public static class ProfileDomainService
    {
        public static bool IsSameInstitutionProfileWithCurrentUser(IInstitutionProfile institutionProfile)
        {
            if (institutionProfile == null)
            {
                return false;
            }

            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                return DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId ==
                       institutionProfile.InstitutionProfileId;
            }

            return ProfileManager.Instance.ProfileId == institutionProfile.ProfileId;
        }
    }
}
