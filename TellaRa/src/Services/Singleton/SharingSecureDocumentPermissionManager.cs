using TellaRa.Models.Institutions;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Whether the user may share secure documents with others.
    /// </summary>
    public class SharingSecureDocumentPermissionManager
    {
        private static SharingSecureDocumentPermissionManager _instance;

        public static SharingSecureDocumentPermissionManager Instance => _instance ??= new SharingSecureDocumentPermissionManager();

        public bool CanShareSecureDocuments() => PermissionUtils.HasRightsOn(PermissionEnum.SHARE_SECURE_FILES);
    }
}
