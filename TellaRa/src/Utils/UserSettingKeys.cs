/*
 * Names the setting keys for login security level, push-notification permission and the push
 * device token.
 */
namespace TellaRa.Utils
{
    public static class UserSettingKeys
    {
        public static string LOGGED_IN_SECURITY_LEVEL = "LOGGED_IN_SECURITY_LEVEL";
        public static string PUSH_NOTIFICATIONS_ALLOWED = "PushNotificationsAllowed";
        public static string CURRENT_PUSH_DEVICE_TOKEN = "PushDeviceToken";
        
    }
}
