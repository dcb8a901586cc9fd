/*
 * Settings row with a string primary key and a content string stored encrypted. The two-argument
 * constructor fills both fields, and the parameterless one lets the SQLite library build rows when
 * reading.
 */
using TellaRa.SQLiteData.Encryption;

using SQLite;

namespace TellaRa.SQLiteData.Models
{
    public class AppSettingsModel : IDbEntity<string>
    {
        public AppSettingsModel() { }

        public AppSettingsModel(string id, string content)
        {
            ID = id;
            Content = content;
        }

        [PrimaryKey]
        public string ID { get; set; } = default!;

        /// <summary>
        /// decrypted locally, encrypted in db
        /// </summary>
        [Encrypt]
        public string Content { get; set; } = default!;
    }
}
