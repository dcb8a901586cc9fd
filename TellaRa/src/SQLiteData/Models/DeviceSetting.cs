/*
 * Device settings row keyed by a string id, with its content column stored encrypted through the
 * Encrypt attribute.
 */
using TellaRa.SQLiteData.Encryption;

using SQLite;

namespace TellaRa.SQLiteData.Models
{
    public class DeviceSetting : IDbEntity<string>
    {
        [PrimaryKey]
        public string ID { get; set; } = default!;

        /// <summary>
        /// decrypted locally, encrypted in db
        /// </summary>
        [Encrypt]
        public string Content { get; set; } = default!;
    }
}
