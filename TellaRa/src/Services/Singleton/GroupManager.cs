using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Groups;
using TellaRa.ViewModels;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// The groups of the signed-in profile (GroupServiceManager.UpdateGroups fills them from the
    /// profile) and the group whose dashboard is open, if any.
    /// </summary>
    public class GroupManager
    {
        private static GroupManager _instance;

        public static GroupManager Instance => _instance ??= new GroupManager();

        public List<Group> Groups { get; set; } = new List<Group>();

        /// <summary>
        /// The group whose dashboard the user is in; null on the user's own pages.
        /// </summary>
        public Group ChoosingGroup { get; set; }

        public bool IsInGroupDashboard => ChoosingGroup != null;

        /// <summary>
        /// The user's institutions through which they are a member of the open group (by the
        /// group's memberships, or by its institution when those are not loaded); empty outside a
        /// group dashboard.
        /// </summary>
        public List<InstitutionViewModel> GetLoggedInUsersAvailableInstitutionsFromGroupDashboard()
        {
            if (ChoosingGroup == null)
            {
                return new List<InstitutionViewModel>();
            }

            var memberIds = ChoosingGroup.Memberships?
                .Select(m => m.InstitutionProfile?.InstitutionProfileId)
                .ToList();

            return ProfileManager.Instance.GetInstitutions()
                .Where(i => memberIds?.Any() == true
                    ? memberIds.Contains(i.InstitutionProfileId)
                    : i.InstitutionCode == ChoosingGroup.InstitutionCode)
                .Select(i => new InstitutionViewModel(i))
                .ToList();
        }

        /// <summary>
        /// Forgets the groups and leaves any group dashboard, as on sign-out.
        /// </summary>
        public void Reset()
        {
            _instance = new GroupManager();
        }
    }
}
