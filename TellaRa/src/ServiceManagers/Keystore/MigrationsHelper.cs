/*
 * Runs numbered one-time upgrade steps, using a counter kept in secure storage so a step that has
 * completed is not run again on later calls. PerformMigrations reads the counter once and then
 * runs, in ascending order, each step whose number is higher than the counter. It writes the new
 * count after each step, so a failure part way through resumes at the failed step on the next
 * call. The steps move login settings from SQLite into secure storage, replay stored device logs
 * into the report log, rewrite message thread drafts, and re-save stored account entries as
 * LoginData. FindAccountsForService reads a JSON list of accounts from secure storage and returns
 * its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.OAuth;
using TellaRa.Plugins.Encryption;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using CommonServiceLocator;
using Newtonsoft.Json;

namespace TellaRa.ServiceManagers.Keystore
{
    public static class MigrationsHelper
    {
        /// <summary>
        /// Because the counter is read only once, a fresh state (count 0) falls through every block
        /// in order. With a stored count of 3, for example, only steps 4 and 5 run and the count
        /// ends at 5. Step 2 has no work and only advances the counter.
        /// </summary>
        public static async void PerformMigrations()
        {
            var migrationsCount = SecureStorageManager.GetMigrationsCount();

            if (migrationsCount < 1)
            {
                // Comes before the settings are read, so any SQLite reset happens before anything
                // is taken from SQLite.
                PrepareForMigrations();
                MigrateLoginSettingsToSecureStorage();

                // Written only after both calls return. If either call throws, the count stays
                // below 1 and migration 1 runs again on the next call.
                SecureStorageManager.SetMigrationCount(1);
            }

            if (migrationsCount < 2)
            {
                SecureStorageManager.SetMigrationCount(2);
            }

            if (migrationsCount < 3)
            {
                // Awaited so the logs are replayed and reset before the count moves to 3. Failures
                // inside its try are caught there, so the count still advances when the logs were
                // deleted instead of migrated.
                await MigrateLogsToApi7();

                SecureStorageManager.SetMigrationCount(3);
            }

            if (migrationsCount < 4)
            {
                MigrateMessageDraftsToApi7();

                SecureStorageManager.SetMigrationCount(4);
            }

            if (migrationsCount < 5)
            {
                MigrateAccountToLoginData();

                SecureStorageManager.SetMigrationCount(5);
            }
        }

        private static void PrepareForMigrations()
        {
            //if the encryption key is missing we must clear the previous SQLite database to avoid decryption errors on old logs. 
            //threads and device logs will be lost.
            if (!EncryptionManager.EncryptionKeyExists)
            {
                SqliteConnectionManager.Instance.ForceDeleteAllTablesDontPersist();
                LogUtils.LogMessageForReport("Preparing Migrations: Keystore was empty so SQLite was reset.", LogLevel.Info);
            }
        }

        /// <summary>
        /// For each of Info, Warning and Error, reads the stored log. Any non-empty log is written
        /// to the report log at the same level, with the old text as additional data, and then that
        /// level's stored log is reset. Null or empty logs are left untouched. If anything throws,
        /// all three levels are reset, so logs that were not yet replayed are discarded.
        /// </summary>
        public static async Task MigrateLogsToApi7()
        {
            LogUtils.LogMessageForReport("Migrating (3) Logs from API 6 to 7", LogLevel.Info);

            try
            {
                var migrationManager = ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>();
            
                var logLevels = new[] {LogLevel.Info, LogLevel.Warning, LogLevel.Error};

                foreach (var logLevel in logLevels)
                {
                    var log = migrationManager.GetDeviceLog(logLevel);

                    if (!string.IsNullOrEmpty(log))
                    {
                        LogUtils.LogMessageForReport($"Migrated {logLevel.ToString()} log from API 6. See log in the addtionalData field", logLevel, log);
                        await migrationManager.ResetDeviceLog(logLevel);
                    }
                }
            }
            catch
            {
                LogUtils.LogMessageForReport("Migrating (3) Failed to migrate. Deleting logs.", LogLevel.Info);

                await ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().ResetDeviceLog(LogLevel.Info);
                await ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().ResetDeviceLog(LogLevel.Warning);
                await ServiceLocator.Current.GetInstance<ISQliteDeviceSettingsManager>().ResetDeviceLog(LogLevel.Error);
            }
        }

        /// <summary>
        /// Copies three optional values from the SQLite login settings into secure storage: portal
        /// role, authentication type and biometrics flag. Each value is written only when it is
        /// present. A missing role or type is logged, and a missing biometrics flag is skipped
        /// silently. There is no exception handling here, so a failure propagates to
        /// PerformMigrations before the count is set.
        /// </summary>
        public static void MigrateLoginSettingsToSecureStorage()
        {
            LogUtils.LogMessageForReport("Migrating (1) Login settings", LogLevel.Info);
            var loginManager = ServiceLocator.Current.GetInstance<SQLiteLoginSettingManager>();

            var portalRole = loginManager.GetPortalRole();

            if (portalRole.HasValue)
            {
                SecureStorageManager.SetPortalRole(portalRole.Value);
            }
            else
            {
                LogUtils.LogMessageForReport("Migrating (1) Login settings: No portalrole found", LogLevel.Info);
            }

            var sensitivity = loginManager.GetSensitivityLevel();

            var validSensitivities = new List<int>()
                {2, 3, 9};

            // Only the stored values 2, 3 and 9 are cast to LoginAuthenticationMethod. Any other
            // number, such as 5, is treated like a missing value and only logged.
            if (sensitivity.HasValue && validSensitivities.Contains(sensitivity.Value))
            {
                SecureStorageManager.SetPersistenAuthType((LoginAuthenticationMethod) sensitivity.Value);
            }
            else
            {
                LogUtils.LogMessageForReport("Migrating (1) Login settings: No sensitivitylevel found", LogLevel.Info);
            }

            var fingerprintSet = loginManager.IsFingerprintSet();

            if (fingerprintSet.HasValue)
            {
                SecureStorageManager.SaveBiometricsIsSet(fingerprintSet.Value);
            }
        }

        /// <summary>
        /// Loads all old drafts, deletes every draft, then reinserts each draft that
        /// FromApi6To7Helper converts to a non-null result. Successes are counted for the log line,
        /// so 5 drafts with 2 that fail to convert log 3 out of 5. Because the delete comes before
        /// the reinsert, drafts that fail to convert are dropped. Any exception deletes all drafts
        /// again, so a partial reinsert is not kept.
        /// </summary>
        public static void MigrateMessageDraftsToApi7()
        {
            LogUtils.LogMessageForReport("Migrating (4) Message Thread Drafts", LogLevel.Info);
            
            try
            {
                var migrationManager = ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>();
                var oldDrafts = migrationManager.GetAllDraftsForMigration();

                migrationManager.DeleteAll();

                if (oldDrafts != null && oldDrafts.Any())
                {
                    var successFullyMigrated = 0;
                    foreach (var draft in oldDrafts)
                    {
                        var result = Migrations.FromApi6To7Helper.ParseMessageThreadDraftFromApi6to7(draft);
                        if (result != null)
                        {
                            migrationManager.InsertNewMessageDraft(result);
                            successFullyMigrated++;
                        }
                    }

                    LogUtils.LogMessageForReport($"Migrating (4) Successfully migrated {successFullyMigrated} out of {oldDrafts.Count} drafts", LogLevel.Info);
                }
                else
                {
                    LogUtils.LogMessageForReport("Migrating (4) There were no message thread drafts", LogLevel.Info);
                }
            }
            catch
            {
                LogUtils.LogMessageForReport("Migrating (4) Failed to migrate message threads. Deleting all drafts.", LogLevel.Info);

                ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>().DeleteAll();
            }
        }

        /// <summary>
        /// Re-saves two secure storage entries in new shapes. The first account under ServiceName
        /// becomes a LoginData saved under the same key. The first account under the pin code key
        /// becomes a one-entry dictionary from its Username to its pin code property, saved under
        /// that key. Each part is skipped when no account is found.
        /// </summary>
        public static void MigrateAccountToLoginData()
        {
            var account = FindAccountsForService(ServiceName);
            var pinAccount = FindAccountsForService("PRIVATE_KEYSTORE_PINCODE_KEY");

            if (account != null)
            {
                SecureStorageHelper.Save<LoginData>(new LoginData(account), ServiceName);
            }
            if (pinAccount != null)
            {
                SecureStorageHelper.Save<Dictionary<string, string>>(new Dictionary<string, string>(){{pinAccount.Username, pinAccount.Properties["PRIVATE_KEYSTORE_PINCODE_KEY"]}}, "PRIVATE_KEYSTORE_PINCODE_KEY");
            }
        }

        /// <summary>
        /// Returns the first account in the JSON list stored under serviceId. It returns null when
        /// nothing is stored, when the list is empty, or when reading or deserializing throws.
        /// Every exception is swallowed, so callers only ever see null.
        /// </summary>
        public static Account FindAccountsForService(string serviceId)
        {
            try
            {
                var accountString = SecureStorageManager.GetValue(serviceId);

                if (accountString != null)
                {
                    var accounts =
                        JsonConvert.DeserializeObject<List<Account>>(accountString);
                
                    if (accounts.Any())
                    {
                        return accounts.First();
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Key of the main account entry; MigrateAccountToLoginData reads from and writes back to
        /// this same key.
        /// </summary>
        public static string ServiceName = "TellaRaOAuthPrivate";
    }
}
