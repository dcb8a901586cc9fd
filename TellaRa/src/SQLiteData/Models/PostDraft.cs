/*
 * Post draft row with a string key and the post's JSON content, stored encrypted through the
 * Encrypt attribute.
 */
using TellaRa.SQLiteData.Encryption;

using SQLite;

namespace TellaRa.SQLiteData.Models
{
    public class PostDraft : IDbEntity<string>
    {
        [PrimaryKey]
        public string? ID { get; set; } = default!;

        /// <summary>
        /// decrypted locally, encrypted in db
        /// </summary>
        [Encrypt]
        public string? PostJsonContent { get; set; } = default!;
    }
}
