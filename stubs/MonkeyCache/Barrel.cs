// Stand-in for MonkeyCache.SQLite's Barrel (not served here): a key-value cache kept in a SQLite
// file under the application's data folder, each entry stored as JSON with its expiry time.
using MonkeyCache;
using Newtonsoft.Json;
using SQLite;

namespace MonkeyCache.SQLite
{
    public class Barrel
    {
        private static readonly Lazy<Barrel> Instance = new Lazy<Barrel>(() => new Barrel());
        private readonly SQLiteConnection _db;
        private readonly object _lock = new object();

        /// <summary>Names the folder the cache file lives in; set it before <see cref="Current"/> is first used.</summary>
        public static string ApplicationId { get; set; }

        public static Barrel Current => Instance.Value;

        private Barrel()
        {
            // With no ApplicationId the folder falls back to MonkeyCache here, while MonkeyCache
            // itself throws when ApplicationId is not set.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationId ?? "MonkeyCache");
            Directory.CreateDirectory(folder);
            _db = new SQLiteConnection(Path.Combine(folder, "Barrel.sqlite"));
            _db.CreateTable<Entry>();
        }

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            // Key and data are not checked here, while MonkeyCache rejects an empty key and null
            // data and also keeps an ETag per entry.
            var entry = new Entry { Key = key, Contents = JsonConvert.SerializeObject(data), ExpiresUtc = DateTime.UtcNow.Add(expireIn) };
            lock (_lock)
                _db.InsertOrReplace(entry);
        }

        public T Get<T>(string key)
        {
            Entry entry;
            lock (_lock)
                entry = _db.Find<Entry>(key);
            return entry == null ? default : JsonConvert.DeserializeObject<T>(entry.Contents);
        }

        public bool Exists(string key)
        {
            lock (_lock)
                return _db.Find<Entry>(key) != null;
        }

        /// <summary>A key that is not stored counts as expired.</summary>
        public bool IsExpired(string key)
        {
            Entry entry;
            lock (_lock)
                entry = _db.Find<Entry>(key);
            return entry == null || entry.ExpiresUtc <= DateTime.UtcNow;
        }

        public IEnumerable<string> GetKeys(CacheState state = CacheState.Active)
        {
            var now = DateTime.UtcNow;
            List<Entry> entries;
            lock (_lock)
                entries = _db.Table<Entry>().ToList();
            return entries
                .Where(e => e.ExpiresUtc <= now ? state.HasFlag(CacheState.Expired) : state.HasFlag(CacheState.Active))
                .Select(e => e.Key)
                .ToList();
        }

        public void Empty(params string[] keys)
        {
            lock (_lock)
                foreach (var key in keys)
                    _db.Delete<Entry>(key);
        }

        public void EmptyExpired()
        {
            var now = DateTime.UtcNow;
            lock (_lock)
                _db.Execute("DELETE FROM Entry WHERE ExpiresUtc <= ?", now.Ticks);
        }

        public void EmptyAll()
        {
            lock (_lock)
                _db.DeleteAll<Entry>();
        }

        private class Entry
        {
            [PrimaryKey]
            public string Key { get; set; }
            public string Contents { get; set; }
            public DateTime ExpiresUtc { get; set; }
        }
    }
}
