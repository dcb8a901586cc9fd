/*
 * Database row for an unsent message draft, with an auto-incremented key, its thread id, optional
 * bundle and common-inbox ids, and encrypted message text.
 */
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;

using SQLite;

namespace TellaRa.SQLiteData
{
#nullable enable
    public class MessageDraft : IDbEntity<int>
    {
        [PrimaryKey]
        [AutoIncrement]
        public int ID { get; set; } = 0;

        public long ThreadId { get; set; } = 0;

        public long? BundleId { get; set; } = null;

        [Encrypt]
        public string Message { get; set; } = default!;

        public long? CommonInboxId { get; set; } = null;
    }
}
