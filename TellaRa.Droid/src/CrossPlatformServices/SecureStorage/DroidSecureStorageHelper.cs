using Newtonsoft.Json;
using Plugin.SecureStorage;
using TellaRa.Interfaces;

namespace TellaRa.Droid.CrossPlatformServices.SecureStorage
{
    /// <summary>
    /// Keeps values in the device's secure storage, as JSON under their key.
    /// </summary>
    public class DroidSecureStorageHelper : ISecureStorageHelper
    {
        public void Save<T>(T value, string key)
        {
            // Every value is stored as JSON text; null is stored as "null".
            CrossSecureStorage.Current.SetValue(key, JsonConvert.SerializeObject(value));
        }

        public T FindValueForKey<T>(string key)
        {
            var json = CrossSecureStorage.Current.GetValue(key);
            // A missing or empty key gives default(T).
            return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json);
        }

        public void Delete(string key)
        {
            CrossSecureStorage.Current.DeleteKey(key);
        }
    }
}
