/*
 * Unencrypted settings row that pairs a string primary key with a data string.
 */
using SQLite;

namespace TellaRa.SQLiteData.Models
{
    public class CachingSetting : IDbEntity<string>
    {
        public CachingSetting()
        {
        }

        [PrimaryKey]
        public string ID { get; set; }

        public string Data { get; set; }
    }
}
