/*
 * Maps cloud storage provider names to CloudStorageService and back, using an exact,
 * case-sensitive match against two display-style names.
 */
namespace TellaRa.Enums.CloudStorageIntegration;

public static class CloudStorageServiceEnumHelpers {
    private static readonly Dictionary<String, CloudStorageService> providerDictionary = new Dictionary<string, CloudStorageService>() {
        { "Google Drive", CloudStorageService.GoogleDrive},
        { "OneDrive", CloudStorageService.OneDrive}
    };

    /// <summary>
    /// Null or any other name, such as "Dropbox" or "onedrive", yields Unknown.
    /// </summary>
    public static CloudStorageService? ToCloudStorageServiceEnum(String service) {
        if (service == null) {
            return CloudStorageService.Unknown;
        }
            
        return !providerDictionary.ContainsKey(service) ? CloudStorageService.Unknown : providerDictionary[service];
    }
        
    public static String ToCloudStorageServiceString(this CloudStorageService service) {
        // Unknown and any other value without an entry give null.
        return !providerDictionary.ContainsValue(service) ? null : providerDictionary.FirstOrDefault(x => { return x.Value == service; } ).Key;
    }
}
