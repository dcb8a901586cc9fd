using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.Services.Web;
using TellaRa.ViewModels;

namespace TellaRa.Utils
{
    public static partial class TopBarUtils
    {
        private static bool _isInGroupContext =>
            GroupManager.Instance.ChoosingGroup != null;

        /// <summary>
        ///  Checks the selected institutions and if the active profile is in group context, tries to return an institution
        ///  that is available from the group dashboard. otherwise, it returns the first selected institution.
        /// </summary>
        /// <returns>InstitutionViewModel: The institution to be used inside the Community Hub</returns>
        public static InstitutionViewModel DefaultInstitutionBasedOnTopBar()
        {
            // Without loaded institutions an empty view model is returned instead of null, so
            // callers can read it without a null check.
            if (ProfileManager.Instance.Profile?.Institutions == null)
                return new InstitutionViewModel();

            if (_isInGroupContext)
                return GetDefaultInstitutionsForGroupDashboard();

            // Outside group context this can still be null when nothing is selected in the top
            // bar.
            return SelectedInstitutions().FirstOrDefault();
        }

        /// <summary>
        /// Prefers a top-bar selection that the group dashboard also offers, falls back to any
        /// dashboard institution, and uses only the top bar when the dashboard offers none.
        /// </summary>
        private static InstitutionViewModel GetDefaultInstitutionsForGroupDashboard()
        {
            var selectedTopBarInstitutions = SelectedInstitutions();
            var availableGroupDashboardInstitutions = GroupManager.Instance
                .GetLoggedInUsersAvailableInstitutionsFromGroupDashboard();

            if (availableGroupDashboardInstitutions == null || !availableGroupDashboardInstitutions.Any())
                return selectedTopBarInstitutions.FirstOrDefault();


            // Despite the name this is the intersection, matched on InstitutionCode, and it keeps
            // the top-bar order.
            var union = selectedTopBarInstitutions
                .Where(selectedInst =>
                    availableGroupDashboardInstitutions.Any(AvailableInst =>
                        AvailableInst.InstitutionCode == selectedInst.InstitutionCode))
                .ToList();

            if (union != null && union.Any())
                return union.FirstOrDefault();

            return availableGroupDashboardInstitutions.FirstOrDefault();
        }

        /// <summary>
        /// Guardians get the first commentable institution of a selected child; others get one
        /// matching a selected institution profile id.
        /// </summary>
        public static CommentableInstitutionProfile DefaultCommentableInstitutionBasedOnTopBar(
            List<CommentableInstitutionProfile> commentableInstitutionProfile)
        {
            if (ProfileManager.Instance.Profile?.Institutions == null)
                return new CommentableInstitutionProfile();

            if (ProfileManager.Instance.IsGuardian())
            {
                // First() throws when the list is empty, so callers must pass at least one entry.
                return commentableInstitutionProfile.FirstOrDefault(commentableInst =>
                           ProfileManager.Instance.SelectedChildren.Any(SelectedChild =>
                               SelectedChild.InstCode == commentableInst.InstitutionCode))
                       ?? commentableInstitutionProfile.First();
            }

            return
                commentableInstitutionProfile.FirstOrDefault(x =>
                    ProfileManager.Instance.SelectedInstitutionProfileIds.Contains(x.InstitutionProfileId))
                ?? commentableInstitutionProfile.First();
        }

        /// <summary> Used by the New message page. Since we should only send message on institutions
        /// where the logged in user has the right to send messages, we return the first
        /// selected institution with that right.
        /// </summary>
        public static InstitutionViewModel DefaultInstitutionBasedOnTopBarWithWritePermission()
        {
            foreach (var selectedInst in SelectedInstitutions())
            {
                if (PermissionUtils.HasRightOnInstitution(PermissionEnum.WRITE_MESSAGE,
                        selectedInst.InstitutionCode))
                    return selectedInst;
            }

            // Returns an empty view model when no selected institution grants WRITE_MESSAGE.
            return new InstitutionViewModel();
        }
    }
}
