/*
 * Answers permission questions about the current profile held by ProfileManager. Each check first
 * needs an institution profile and, unless HasRightsOn is told to skip it, no communication block;
 * it then searches the profile's institutions for a matching permission entry. Group rights need
 * the group id among a permission's group scopes, while institution rights need its
 * institution-scope flag. GetSelectedInstitutionScopes filters the selected institutions with the
 * institution check.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;

namespace TellaRa.Utils
{
    public static class PermissionUtils
    {
        /// <summary>
        /// This is true only when the named institution holds this permission with groupId among
        /// its GroupScopes; the InstitutionScope flag is not consulted here.
        /// </summary>
        public static bool HasRightsOnGroup(PermissionEnum permission, long groupId, string institutionCode)
        {
            return ProfileManager.Instance.Profile?.InstitutionProfile != null &&
                   !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock &&
                   ProfileManager.Instance.Profile.Institutions.Any(i => i.InstitutionCode == institutionCode &&
                                                                         i.Permissions.Any(p => p.PermissionId == permission &&
                                                                                                p.GroupScopes.Any(gs => gs == groupId)));
        }
        
        public static bool HasRightOnInstitution(PermissionEnum permission, string institutionCode)
        {
            return ProfileManager.Instance.Profile?.InstitutionProfile != null &&
                   !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock &&
                   ProfileManager.Instance.Profile.Institutions.Any(i => i.InstitutionCode == institutionCode &&
                                                                         i.Permissions.Any(p => p.PermissionId == permission &&
                                                                                                p.InstitutionScope));
        }

        /// <summary>
        /// The Where is deferred, so the profile checks run each time the result is enumerated, not
        /// when this method returns.
        /// </summary>
        public static IEnumerable<Institution> GetSelectedInstitutionScopes(PermissionEnum permissionEnum)
        {
            return ProfileManager.Instance.SelectedInstitutions.Where(institution =>
                HasRightOnInstitution(permissionEnum, institution.InstitutionCode)
                );
        }

        /// <summary>
        /// Institution code and scope are ignored: any institution carrying the permission id is
        /// enough. Passing false skips the communication-block gate.
        /// </summary>
        public static bool HasRightsOn(PermissionEnum permission, bool checkCommunicationBlock = true)
        {
            if (ProfileManager.Instance.Profile?.InstitutionProfile != null)
            {
                if (!checkCommunicationBlock || !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
                {
                    return ProfileManager.Instance.Profile.Institutions.Any(i =>
                        i.Permissions.Any(p => p.PermissionId == permission));
                }
            }

            return false;
        }
    }
}
