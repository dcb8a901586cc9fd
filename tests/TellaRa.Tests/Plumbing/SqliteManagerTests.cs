/*
 * Runs the SQLite setting managers against a real database in a fresh temporary folder. Their
 * secure storage is an in-memory dictionary served through the common service locator. The static
 * constructor sets this up once, before any test builds a manager.
 */
using CommonServiceLocator;
using TellaRa.Interfaces;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using TellaRa.SQLiteData.Models.CachingSettingsModel;

namespace TellaRa.Tests.Plumbing;

public class SqliteManagerTests
{
    /// <summary>
    /// Keeps values in memory only, and returns default for a key never saved.
    /// </summary>
    class MemoryStorage : ISecureStorageHelper
    {
        readonly Dictionary<string, object> _values = new();
        public void Save<T>(T value, string key) => _values[key] = value;
        public T FindValueForKey<T>(string key) => _values.TryGetValue(key, out var v) ? (T)v : default;
        public void Delete(string key) => _values.Remove(key);
    }

    class Locator : ServiceLocatorImplBase
    {
        readonly MemoryStorage _storage = new();
        /// <summary>
        /// Only ISecureStorageHelper resolves. Any other service comes back null.
        /// </summary>
        protected override object DoGetInstance(Type serviceType, string key) => serviceType == typeof(ISecureStorageHelper) ? _storage : null;
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => Array.Empty<object>();
    }

    static SqliteManagerTests()
    {
        var locator = new Locator();
        ServiceLocator.SetLocatorProvider(() => locator);
        // A new unique folder per run, so no database file from an earlier run is reused.
        var dir = Path.Combine(Path.GetTempPath(), "tellara-sqlite-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The folder is passed with a trailing separator.
        SqliteConnectionManager.Initialize(dir + Path.DirectorySeparatorChar);
    }

    [Fact]
    public void EncryptedSettingIsStoredCipheredAndReadsBack()
    {
        var manager = new SQLiteAppSettingManager();
        manager.InsertOrUpdateCalendarSetting(new AppSettingsModel(SQLiteAppSettingManager.VIEW_OTHER_RESOURCE_ID, "resource 42"));

        // Reads the row straight from the table, bypassing the manager, to see the stored form.
        var raw = manager.Connection.Table<AppSettingsModel>().First(s => s.ID == SQLiteAppSettingManager.VIEW_OTHER_RESOURCE_ID);
        Assert.NotEqual("resource 42", raw.Content);
        Assert.Equal("resource 42", manager.GetViewOtherResource().Content);
    }

    [Fact]
    public async Task ComeGoFilteringIsUpsertedUnderOneRow()
    {
        var manager = new SQLiteCachingSettingsManager();
        await manager.InsertOrUpdateComeGoFiltering(new ComeGoFilteringModel { DepartmentId = 1 });
        // The second upsert also passes a null GroupIds.
        await manager.InsertOrUpdateComeGoFiltering(new ComeGoFilteringModel { DepartmentId = 2, GroupIds = null });

        // Both upserts land in one row.
        Assert.Equal(1, manager.GetTable().Count());
        var read = await manager.GetComeGoFiltering();
        Assert.Equal(2, read.DepartmentId);
        // The stored null is read back as an empty list.
        Assert.Empty(read.GroupIds);
    }
}
