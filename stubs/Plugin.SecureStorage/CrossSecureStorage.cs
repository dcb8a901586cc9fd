// Stand-in for the Plugin.SecureStorage package: the device keystore can't be had here, so the
// values are kept in a file of the user's own application-data folder, one store per process user.
using System.Text.Json;

namespace Plugin.SecureStorage.Abstractions
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);
        bool SetValue(string key, string value);
        bool DeleteKey(string key);
        bool HasKey(string key);
    }
}

namespace Plugin.SecureStorage
{
    using Plugin.SecureStorage.Abstractions;

    public static class CrossSecureStorage
    {
        private static readonly Lazy<ISecureStorage> Instance = new Lazy<ISecureStorage>(() => new FileSecureStorage());

        public static ISecureStorage Current => Instance.Value;
    }

    internal class FileSecureStorage : ISecureStorage
    {
        private readonly object _lock = new object();
        private readonly string _path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "TellaRa", "securestorage.json");

        private Dictionary<string, string> Load() =>
            File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

        private void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            // Values are written as unencrypted JSON text, whereas the package keeps them
            // encrypted through the platform's keychain or keystore.
            File.WriteAllText(_path, JsonSerializer.Serialize(values));
        }

        public string GetValue(string key, string defaultValue = null)
        {
            lock (_lock)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool SetValue(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                Save(values);
                return true;
            }
        }

        public bool DeleteKey(string key)
        {
            lock (_lock)
            {
                var values = Load();
                var removed = values.Remove(key);
                if (removed)
                    Save(values);
                return removed;
            }
        }

        public bool HasKey(string key)
        {
            lock (_lock)
                return Load().ContainsKey(key);
        }
    }
}
