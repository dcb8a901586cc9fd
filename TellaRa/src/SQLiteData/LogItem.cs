/*
 * Database row for one log entry, with an auto-incremented key, a Model payload stored encrypted
 * through the Encrypt attribute, a level and a timestamp.
 */
using TellaRa.DTOs.Logging;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;

using SQLite;

using System;

namespace TellaRa.SQLiteData;

#nullable enable
public class LogItem : IDbEntity<int>
{
    [PrimaryKey]
    [AutoIncrement]
    public int ID { get; set; } = 0;

    #region LocalStorageItems
    [Encrypt]
    public string? Model { get; set; } = null!;
    public int LogLevel { get; set; }

    public DateTime TimeStamp { get; set; }
    #endregion

}
