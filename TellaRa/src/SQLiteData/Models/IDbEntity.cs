using SQLite;

namespace TellaRa.SQLiteData.Models
{
    // Specification for a database entity with a primary key
    public interface IDbEntity<TPrimaryKey>
    {
        /// <summary>
        /// Primary key of the entity. Its type matches TKey of the manager that stores it.
        /// </summary>
        TPrimaryKey ID { get; set; }
    }
}
