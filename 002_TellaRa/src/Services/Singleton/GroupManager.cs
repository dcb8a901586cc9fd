using System.Collections.Generic;
using TellaRa.Models.Groups;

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
        /// Forgets the groups and leaves any group dashboard, as on sign-out.
        /// </summary>
        public void Reset()
        {
            _instance = new GroupManager();
        }
    }
}
