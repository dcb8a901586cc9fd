
namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Whether the user may create secure documents (with full or limited handling of secure files).
    /// </summary>
    public class SecureDocumentPermissionManager
    {
        private static SecureDocumentPermissionManager _instance;

        public static SecureDocumentPermissionManager Instance => _instance ??= new SecureDocumentPermissionManager();

        public bool CanCreateFiles() => PermissionManager.Instance.CanCreateFiles();
    }
}
