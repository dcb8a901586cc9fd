/*
 * Inserts log entries, reads up to a maximum count of them and deletes them by id. It also exposes
 * an asynchronous lock with a synchronous release.
 */
using TellaRa.DTOs.Logging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TellaRa.SQLiteData.Managers;

public interface ISQLiteLoggingManager
{
    Task InsertNewLogItem(LogErrorAdditionalParameterDto dto, bool newLog = true);
    Task InsertNewLogItems(bool newLog, params LogErrorAdditionalParameterDto[] dto);
    Task<List<LogErrorAdditionalParameterDto>> GetAllLogItems(int maxAmount);
    Task DeleteLogs(List<int> itemsToDelete);
    void DeleteAll();
    /// <summary>
    /// TakeLock is awaited while ReleaseLock is synchronous.
    /// </summary>
    Task TakeLock();
    void ReleaseLock();
}
