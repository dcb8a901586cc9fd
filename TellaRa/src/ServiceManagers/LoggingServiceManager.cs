/*
 * Sends locally stored crash and error logs to the backend. LogAllCrashReportsToBackend starts a
 * background task that holds the SQLite logging lock while it reads logs in batches of 100, posts
 * each batch and deletes the sent rows. It repeats until the store is empty, a send fails, or a
 * batch contains rows without a device id. LogServiceErrorToBackend posts one entry directly and
 * does not touch local storage.
 */
using CommonServiceLocator;

namespace TellaRa.ServiceManagers
{
    using System.Collections.Generic;
    using DTOs;
    using DTOs.Logging;
    using Enums;
    using OAuth;
    using Services.Web;
    using SQLiteData.Managers;
    using Utils;

    public class LoggingServiceManager : GenericServiceManager<LoggingService>
    {
        public LoggingServiceManager() : base(new LoggingService())
        {
        }

        /// <summary>
        /// Returns at once; the upload runs on a thread-pool task that is never awaited, so callers
        /// cannot observe when it finishes.
        /// </summary>
        public void LogAllCrashReportsToBackend(LoginData account = null)
        {
            Task.Run(async () =>
            {
                ISQLiteLoggingManager sqLiteManager = ServiceLocator.Current.GetInstance<ISQLiteLoggingManager>();
                // The lock is taken before the first read and released in finally, so one drain's
                // read-send-delete cycle is held under it even when a step throws.
                await sqLiteManager.TakeLock();
                try
                {
                    List<LogErrorAdditionalParameterDto> logItems = await sqLiteManager.GetAllLogItems(100);

                    while (logItems != null && logItems.Any())
                    {
                        // Each stored entry is converted to the parameter DTO that the service
                        // sends.
                        var cleanedLogItems = logItems.Select(item => new LogErrorParameterDto(item)).ToList();

                        var logItemSentToBackend = await Service.LogToBackend(cleanedLogItems, account);

                        if (logItemSentToBackend)
                        {
                            // Items without a device DB id are sent but never deleted, so they
                            // stay and would be read again by the next query; stop here instead.
                            var logItemIds = logItems.Where(item => item.DeviceDbID != null).Select(item => item.DeviceDbID.Value).ToList();
                            await sqLiteManager.DeleteLogs(logItemIds);
                            if (logItemIds.Count < logItems.Count)
                            {
                                break;
                            }
                        }
                        else
                        {
                            LogUtils.LogMessageForReport("LoggingService.LogAllCrashReportsToBackend: Logging to BE failed.", LogLevel.Warning);
                            break;
                        }

                        // Re-reads from the store rather than paging; progress depends on the
                        // deletions above removing the rows just sent.
                        logItems = await sqLiteManager.GetAllLogItems(100);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the drain and is logged as a warning; rows not yet
                    // deleted remain stored for a later call.
                    LogUtils.LogExceptionForReport(ex, "LoggingService.LogAllCrashReportsToBackend: Exception when trying to log to backend.", LogLevel.Warning);
                }
                finally
                {
                    sqLiteManager.ReleaseLock();
                }
            });
        }

        /// <summary>
        /// Logging an error to our back end
        /// </summary>
        /// <param name="logDto">The log entry to send</param>
        public async Task<bool> LogServiceErrorToBackend(LogErrorAdditionalParameterDto logDto)
        {
            var logItem = new LogErrorParameterDto(logDto);

            List<LogErrorParameterDto> logList = new() { logItem };

            // Sent without an account argument, unlike the batch upload; the service result is
            // returned as is.
            bool successResult = await Service.LogToBackend(logList);

            return successResult;
        }
    }
}
