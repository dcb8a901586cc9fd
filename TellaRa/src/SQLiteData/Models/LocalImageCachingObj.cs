/*
 * Row that maps a string key to a local file path, with the time it was updated and the time it
 * expires.
 */
using SQLite;

using System;

namespace TellaRa.SQLiteData.Models;
#nullable enable
public class LocalImageCachingObj : IDbEntity<string>
{
    [PrimaryKey]
    public string ID { get; set; } = default!;

    public string LocalPath { get; set; } = default!;

    public DateTime UpdatedDate { get; set; } = default!;

    public DateTime ExpiryTime { get; set; } = default!;
}
