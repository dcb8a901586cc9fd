using System.Security.Cryptography;

namespace TellaRa.Configuration
{
    /// <summary>
    /// Static sign-in settings for reading files from Google Drive and OneDrive. Every field is a
    /// mutable public static, so any code that assigns one changes it for the whole app. The
    /// setting TELLARA_CLOUD_HOST, when set (e.g. "127.0.0.1:8080"), replaces the host of every
    /// drive and drive sign-in address (here and the drives' in Urls), and their scheme with the
    /// app's (TELLARA_SCHEME), so that a stand-in on this machine answers for the drives.
    /// </summary>
    public class CloudConf
    {
        public const string HostSetting = "TELLARA_CLOUD_HOST";

        /// <summary>
        /// The address on the TELLARA_CLOUD_HOST host, with its path and query; unchanged where the
        /// setting is unset.
        /// </summary>
        public static string OnHost(string url)
        {
            var host = System.Environment.GetEnvironmentVariable(HostSetting);
            return string.IsNullOrWhiteSpace(host)
                ? url
                : $"{new System.Uri(Conf.BackendUrl).Scheme}://{host.Trim()}{new System.Uri(url).PathAndQuery}";
        }

        // Google
        public static string GoogleAccesssTokenUrl = OnHost("https://oauth2.googleapis.com/token");

        /// <summary>
        /// A read-only Drive scope; consent covers listing and downloading files but not changing
        /// them.
        /// </summary>
        public static string GoogleScope = "https://www.googleapis.com/auth/drive.readonly";

        public static string GoogleAuthUrl = OnHost("https://accounts.google.com/o/oauth2/auth");

        // Onedrive
        public static string OneDriveAccesssTokenUrl =
            OnHost("https://login.microsoftonline.com/common/oauth2/v2.0/token");

         /// <summary>
         /// Several scopes share one space-separated string, the form an OAuth scope parameter
         /// expects. Inserting another separator would send them as a single unknown scope.
         /// </summary>
         public static string OneDriveScope =
            "https://graph.microsoft.com/files.Read https://graph.microsoft.com/files.Read.all https://graph.microsoft.com/Sites.Read.all";

        public static string OneDriveAuthUrl =
            OnHost("https://login.microsoftonline.com/common/oauth2/v2.0/authorize");

        /// <summary>
        /// Google redirects use a single slash after the scheme, while the OneDrive ones below use
        /// two. Each value must match what is registered for its client id and app scheme character
        /// for character.
        /// </summary>
        public static string IOSStaffRedirectUrl =
            "com.calsavik.tellara-staff:/googleoauth2redirect";

        public static string AndroidStaffRedirectUrl =
            "com.calsavik.tellarastaff:/googleoauth2redirect";

        public static string IOSPrivateRedirectUrl =
            "com.calsavik.tellara:/googleoauth2redirect";

        public static string AndroidPrivateRedirectUrl =
            "com.calsavik.tellaraprivate:/googleoauth2redirect";

        /// <summary>
        /// The iOS schemes contain hyphens and the Android ones do not, so each platform needs its
        /// own entry.
        /// </summary>
        public static string OneDriveIOSStaffRedirectUrl =
            "com.calsavik.tellara-staff://onedrive2redirect";

        public static string OneDriveIOSPrivateRedirectUrl =
            "com.calsavik.tellara://onedrive2redirect";

        public static string OneDriveAndroidStaffRedirectUrl =
            "com.calsavik.tellarastaff://onedrive2redirect";

        public static string OneDriveAndroidPrivateRedirectUrl =
            "com.calsavik.tellaraprivate://onedrive2redirect";

        /// <summary>
        /// Google client ids are per platform and per app. Android additionally separates release
        /// ids from the others, so a build must pick the one matching its signing.
        /// </summary>
        public static string IOSPrivateClientId =
            "<ios-private-client-id>.apps.googleusercontent.com";

         public static string IOSStaffClientId =
            "<ios-staff-client-id>.apps.googleusercontent.com";

        public static string AndroidReleasePrivateClientId =
            "<android-release-private-client-id>.apps.googleusercontent.com";

        public static string AndroidReleaseStaffClientId =
            "<android-release-staff-client-id>.apps.googleusercontent.com";

        public static string AndroidPrivateClientId =
            "<android-private-client-id>.apps.googleusercontent.com";

        public static string AndroidStaffClientId =
            "<android-staff-client-id>.apps.googleusercontent.com";

        /// <summary>
        /// OneDrive uses one client id per app type and has no platform split; its redirect still
        /// varies by platform.
        /// </summary>
        public static string OneDrivePrivateClientId = "<onedrive-client-id>";
        public static string OneDriveStaffClientId = "<onedrive-client-id>";


        public static string secret = "";

    }
}
