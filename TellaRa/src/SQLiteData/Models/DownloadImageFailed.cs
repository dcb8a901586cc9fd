/*
 * Table row with a string primary key and a single updated-date timestamp.
 */
using System;

using SQLite;

namespace TellaRa.SQLiteData.Models;

#nullable enable
public class DownloadImageFailed : IDbEntity<string>
{
    [PrimaryKey]
    public string ID { get; set; } = default!;

    public DateTime UpdatedDate { get; set; } = default!;
}
