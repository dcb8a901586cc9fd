using TellaRa.Models.Institutions;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Whether the user may delete the secure documents of an institution: it takes handling
    /// secure files there.
    /// </summary>
    public class DeleteSecureDocumentPermissionManager
    {
        private static DeleteSecureDocumentPermissionManager _instance;

        public static DeleteSecureDocumentPermissionManager Instance => _instance ??= new DeleteSecureDocumentPermissionManager();

        public bool CanDeleteSecureDocuments(string institutionCode) => PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_SECURE_FILES, institutionCode);
    }
}
