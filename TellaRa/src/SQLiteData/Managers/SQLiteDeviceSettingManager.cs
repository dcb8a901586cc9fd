/*
 * Stores device-level values, namely the device ID and three log texts, as DeviceSetting rows
 * keyed by string IDs. Writes and log resets take a static one-slot semaphore, which serializes
 * them across all instances of this manager. Reads go straight to the table and return Content
 * only when the row exists and EncrpytionHelpers.Decrypt reports true. Each log level maps to its
 * own row key, and any level not listed falls back to the info row.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Models;

namespace TellaRa.SQLiteData.Managers
{
    public class SQLiteDeviceSettingManager : SqliteManager<DeviceSetting, string>, ISQliteDeviceSettingsManager
    {
        /// <summary>
        /// Static, so every instance shares it; a count of 1 out of 1 lets only one caller hold it
        /// at a time.
        /// </summary>
        static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        private const string DeviceIDKey = "DeviceID";
        /// <summary>
        /// This is the key of the error-level log row.
        /// </summary>
        public static readonly string DeviceLogKey = "DeviceLog";
        public static readonly string DeviceInfoLogKey = "DeviceInfoLog";
        public static readonly string DeviceWarningLogKey = "DeviceWarningLog";

        public void SetDeviceId(string deviceId)
        {
            InsertOrUpdateLoginSetting(DeviceIDKey, deviceId);
        }

        public string GetDeviceId()
        {
            return GetLoginSettingsById(DeviceIDKey)?.Content;
        }

        /// <summary>
        /// Maps the level to a row: Info reads DeviceInfoLog, Warning reads DeviceWarningLog, and
        /// Error reads DeviceLog. Any other value reads DeviceInfoLog. The result is null when the
        /// row is missing or Decrypt fails.
        /// </summary>
        public string GetDeviceLog(Enums.LogLevel logLevel)
        {
            switch (logLevel)
            {
                case Enums.LogLevel.Info:
                    return GetLoginSettingsById(DeviceInfoLogKey)?.Content;
                case Enums.LogLevel.Warning:
                    return GetLoginSettingsById(DeviceWarningLogKey)?.Content;
                case Enums.LogLevel.Error:
                    return GetLoginSettingsById(DeviceLogKey)?.Content;                
            }

            return GetLoginSettingsById(DeviceInfoLogKey)?.Content;
        }        

        /// <summary>
        /// Resetting a log means deleting its row. Any unlisted level deletes the info row, which
        /// matches the read fallback in GetDeviceLog.
        /// </summary>
        public async Task ResetDeviceLog(Enums.LogLevel logLevel)
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                switch (logLevel)
                {
                    case Enums.LogLevel.Info:
                    default:
                        Delete(DeviceInfoLogKey);
                        break;
                    case Enums.LogLevel.Warning:
                        Delete(DeviceWarningLogKey);                        
                        break;
                    case Enums.LogLevel.Error:
                        Delete(DeviceLogKey);                        
                        break;
                }
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Upserts by ID while holding the lock. When no row exists, it creates one with the
        /// content; otherwise it replaces Content on the existing row.
        /// </summary>
        async Task InsertOrUpdateLoginSetting(string id, string content)
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                var settings = GetTable().FirstOrDefault(x => x.ID == id);
                if (settings == null)
                {
                    settings = new DeviceSetting
                    {
                        ID = id,
                        Content = content
                    };
                    Insert(settings);
                }
                else
                {
                    settings.Content = content;
                    Update(settings);
                }
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Returns null both for a missing row and for a row that Decrypt reports false for, so
        /// callers cannot tell those two cases apart.
        /// </summary>
        DeviceSetting GetLoginSettingsById(string id)
        {
            var loginSetting = GetTable().FirstOrDefault(x => x.ID == id);
            if (loginSetting == null || !EncrpytionHelpers.Decrypt(loginSetting))
            {
                return null;
            }

            return loginSetting;
        }

    }
}
