/*
 * Holds the app's single SQLite connection and the routines that empty its tables. Initialize must
 * run first, because it creates the shared instance and the semaphore that DeleteAllDatabases
 * waits on. Before that call, Instance is null and the wait fails on a null semaphore. The
 * connection opens lazily at Path plus DbName and is created if missing. DeleteAllDatabases clears
 * user data under the lock but carries the device id and the read log items across the wipe.
 * ForceDeleteAllTablesDontPersist takes no lock and also clears caching settings, device settings
 * and logging.
 */
using TellaRa.Enums;
using TellaRa.Services;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;

using CommonServiceLocator;

using SQLite;

using System;

using TellaRa.Configuration;
using TellaRa.SQLiteData.Encryption;

namespace TellaRa.SQLiteData;

public class SqliteConnectionManager : IDisposable
{
    /// <summary>
    /// Created in Initialize with a count of one, so only one DeleteAllDatabases call runs at a
    /// time.
    /// </summary>
    private static SemaphoreSlim? _semaphoreSlim;
    
    private static SqliteConnectionManager? _instance;
    public static SqliteConnectionManager Instance => _instance!;

    private SQLiteConnection? _connection;
    
    public static void Initialize(string path)
    {
        _instance = new SqliteConnectionManager(path);
        _semaphoreSlim = new SemaphoreSlim(1, 1);
    }
    
    public string Path { get; set; }

    public string DbName = Conf.DBName;
    
    public SqliteConnectionManager(string path)
    {
        Path = path;
    }

    public SQLiteConnection Connection
    {
        get
        {
            // Path and DbName are joined by plain concatenation, so Path must end in a separator:
            // "/data/" plus "app.db" opens "/data/app.db". FullMutex lets several threads share
            // this one connection object.
            _connection ??= new SQLiteConnection(Path + DbName, SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.ReadWrite);
            return _connection;
        }
    }

    /// <summary>
    /// logout user would not wipe off logging data and device id
    /// </summary>
    public async Task DeleteAllDatabases() 
    {
        await _semaphoreSlim!.WaitAsync();
        try
        {
            ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<ISQLiteMessageDraftManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<SQLitePostDraftManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<SQLiteImageCachingManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<ISQLiteDelegateContextManager>().DeleteAll();
            ServiceLocator.Current.GetInstance<SQLiteLoginSettingManager>().DeleteAll();

            try
            {
                // The device id and log items are read before their tables are emptied so that
                // they can be written back afterwards.
                var deviceId = ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().GetDeviceId();
                var logItems = await ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>().GetAllLogItems(2000);
                ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>().DeleteAll();
                ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().DeleteAll();
                // A null device id is not written back, which leaves the device settings table
                // empty.
                if (deviceId != null)
                {
                    ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().SetDeviceId(deviceId);
                }

                // Logs are reinserted only when the read returned a non-empty list.
                if (logItems != null && logItems.Any())
                {
                    await ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>().InsertNewLogItems(false, logItems.ToArray());
                }
            }
            catch (Exception)
            {
                // If any step of the preserve-and-restore fails, both tables are emptied, so
                // neither the device id nor the logs survive; the earlier deletions are not
                // undone.
                ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().DeleteAll();
                ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>().DeleteAll();
            }
        }
        finally
        {
            // Releasing in finally means a throw from the outer deletions cannot leave later
            // callers waiting forever.
            _semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Includes Logging
    /// </summary>
    public void ForceDeleteAllTablesDontPersist()
    {
        ServiceLocator.Current.GetInstance<ISQLiteAppSettingManager>().DeleteAll();

        ServiceLocator.Current.GetInstance<SQLiteCachingSettingsManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<ISQLiteMessageDraftManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<SQLitePostDraftManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<SQLiteImageCachingManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<ISQLiteDelegateContextManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<SQLiteLoginSettingManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().DeleteAll();
        ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>().DeleteAll();
    }

    public void Dispose()
    {
        // Only the connection is disposed; the static instance and the semaphore are left as they
        // are.
        _connection?.Dispose();
    }
}
