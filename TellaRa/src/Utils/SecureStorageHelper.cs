using TellaRa.Interfaces;
using CommonServiceLocator;

namespace TellaRa.Utils
{
    /// <summary>
    /// Static access to the platform's ISecureStorageHelper, registered at start-up.
    /// </summary>
    public static class SecureStorageHelper
    {
        /// <summary>
        /// Resolved from the service locator on every call, not cached, so the registration must
        /// exist before first use.
        /// </summary>
        private static ISecureStorageHelper Storage => ServiceLocator.Current.GetInstance<ISecureStorageHelper>();

        public static void Save<T>(T value, string key)
        {
            Storage.Save(value, key);
        }

        public static T FindValueForKey<T>(string key)
        {
            return Storage.FindValueForKey<T>(key);
        }

        public static void Delete(string key)
        {
            Storage.Delete(key);
        }
    }
}
