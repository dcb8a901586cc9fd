/*
 * Answers the app's permission questions for the signed-in profile. Checks that need no place call
 * PermissionUtils.HasRightsOn with one permission. Checks that take an institution code, and
 * optionally a group id, go through HasRight, which reads each institution's permission list from
 * ProfileManager. Composite checks join these with OR. For example, booking an event takes the
 * normal-event right or any of three meeting rights.
 */
using System.Linq;
using TellaRa.Models.Institutions;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// What the signed-in user may do, read from the permissions the backend gives each of the
    /// profile's institutions. A communication block denies everything.
    /// </summary>
    public partial class PermissionManager
    {
        private static PermissionManager _instance;

        /// <summary>
        /// Created on first access.
        /// </summary>
        public static PermissionManager Instance => _instance ??= new PermissionManager();

        /// <summary>
        /// The permission at the institution; inside a group it may also come from a scope on that
        /// group.
        /// </summary>
        private static bool HasRight(PermissionEnum permission, long? groupId, string institutionCode)
        {
            var profile = ProfileManager.Instance.Profile;
            // No profile or institution profile yet means no right, and so does a communication
            // block on the institution profile.
            if (profile?.InstitutionProfile == null || profile.InstitutionProfile.CommunicationBlock)
            {
                return false;
            }

            // A permission counts only at the institution with this code. Suppose the permission
            // has InstitutionScope false and GroupScopes [12]. Then groupId 12 gives true, groupId
            // 7 gives false, and groupId null gives true, because with no group any matching
            // permission counts. Null Permissions or GroupScopes count as no match, and the group
            // id is compared as an int.
            return ProfileManager.Instance.GetInstitutions().Any(institution =>
                institution.InstitutionCode == institutionCode &&
                (institution.Permissions?.Any(p => p.PermissionId == permission &&
                                                   (groupId == null || p.InstitutionScope ||
                                                    (p.GroupScopes?.Contains((int)groupId.Value) ?? false))) ?? false));
        }

        /// <summary>
        /// These single-permission checks take no institution or group and are answered by
        /// PermissionUtils.HasRightsOn.
        /// </summary>
        public bool CanWriteMessage() => PermissionUtils.HasRightsOn(PermissionEnum.WRITE_MESSAGE);

        public bool CanWritePost() => PermissionUtils.HasRightsOn(PermissionEnum.WRITE_POST);

        public bool CanShareMedia() => PermissionUtils.HasRightsOn(PermissionEnum.SHARE_MEDIA);

        /// <summary>
        /// Handling media in a place uses the SHARE_MEDIA permission, scoped to that institution
        /// and group.
        /// </summary>
        public bool CanHandleMedia(long? groupId, string institutionCode) =>
            HasRight(PermissionEnum.SHARE_MEDIA, groupId, institutionCode);

        public bool CanBookNormalEvent(long? groupId, string institutionCode) =>
            HasRight(PermissionEnum.HANDLE_EVENTS, groupId, institutionCode);

        /// <summary>
        /// Any one of the school, daycare or performance meeting permissions is enough.
        /// </summary>
        public bool CanBookConversationMeeting(long? groupId, string institutionCode) =>
            HasRight(PermissionEnum.HANDLE_PARENTAL_MEETING_SCHOOL, groupId, institutionCode) ||
            HasRight(PermissionEnum.HANDLE_PARENTAL_MEETING_DAYCARE, groupId, institutionCode) ||
            HasRight(PermissionEnum.HANDLE_PERFORMANCE_MEETING, groupId, institutionCode);

        /// <summary>
        /// At any of the profile's institutions, outside a group.
        /// </summary>
        public bool CanBookConversationMeeting() =>
            ProfileManager.Instance.GetInstitutions().Any(i => CanBookConversationMeeting(null, i.InstitutionCode));

        /// <summary>
        /// True if the user may book either kind of event in that place.
        /// </summary>
        public bool CanBookEvent(long? groupId, string institutionCode) =>
            CanBookNormalEvent(groupId, institutionCode) || CanBookConversationMeeting(groupId, institutionCode);

        /// <summary>
        /// Asked without a group, so the permission counts whatever its scope at that institution.
        /// </summary>
        public bool CanHandleOthersEvents(string institutionCode) =>
            HasRight(PermissionEnum.HANDLE_OTHERS_EVENTS, null, institutionCode);

        public bool CanAddCoCreator() => PermissionUtils.HasRightsOn(PermissionEnum.HANDLE_EVENT_CO_ORGANIZER);

        public bool CanAccessFolder() => PermissionUtils.HasRightsOn(PermissionEnum.INBOX_FOLDERS);

        /// <summary>
        /// Either the full or the limited secure-file handling permission allows creating files.
        /// </summary>
        public bool CanCreateFiles() =>
            PermissionUtils.HasRightsOn(PermissionEnum.HANDLE_SECURE_FILES) ||
            PermissionUtils.HasRightsOn(PermissionEnum.HANDLE_SECURE_FILES_LIMITED);

        /// <summary>
        /// Importing a document needs the same permission as secure file sharing.
        /// </summary>
        public bool CanImportDocument() => CanAccessSecureDocumentAndSharing();

        public bool CanAccessSecureDocumentAndSharing() => PermissionUtils.HasRightsOn(PermissionEnum.ACCESS_SECURE_FILESHARING);

        /// <summary>
        /// Reading secure files, or access to all secure documents, is enough.
        /// </summary>
        public bool CanAccessSecureDocuments() =>
            PermissionUtils.HasRightsOn(PermissionEnum.READ_SECURE_FILES) ||
            PermissionUtils.HasRightsOn(PermissionEnum.SECURE_DOCUMENTS_ACCESS_ALL);

        public bool CanViewCustody() => PermissionUtils.HasRightsOn(PermissionEnum.VIEW_CUSTODY);

        /// <summary>
        /// A property rather than a method, so it is evaluated again on each read.
        /// </summary>
        public bool CanViewPersonalReferenceDataForAllChildrenAndGuardian =>
            PermissionUtils.HasRightsOn(PermissionEnum.VIEW_PERSONAL_REFERENCE_DATA_FOR_ALL_CHILDREN_AND_GUARDIAN);
    }
}
