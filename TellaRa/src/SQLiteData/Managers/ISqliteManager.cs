using TellaRa.SQLiteData.Models;

namespace TellaRa.SQLiteData.Managers
{
    /// <summary>
    /// Contract for a SQLite-backed manager of one entity type. TModel needs a parameterless
    /// constructor so SQLite-net can build rows, and its ID is the primary key.
    /// </summary>
    public interface ISqliteManager<TModel, TKey> where TModel : IDbEntity<TKey>, new()
    {
        /// <summary>
        /// The database this manager is interacting with
        /// </summary>
        SQLite.SQLiteConnection Connection { get; }

        /// <summary>
        /// Insert the model.  If a record with the same primary key already exists, it will be updated instead.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>The number of rows changed</returns>
        int Insert(TModel model);

        /// <summary>
        /// Delete the model
        /// </summary>
        /// <param name="model"></param>
        void Delete(TModel model);

        /// <summary>
        /// Delete a record by primaryKey
        /// </summary>
        /// <param name="primaryKey"></param>
        void Delete(TKey primaryKey);

        /// <summary>
        /// Will retrieve the table of records for this manager
        /// </summary>
        /// <returns>A table containing the managers contents</returns>
        SQLite.TableQuery<TModel> GetTable();

        /// <summary>
        /// Same table query as GetTable, but limited to at most maxEntries records.
        /// </summary>
        SQLite.TableQuery<TModel> GetTableWithMaxEntries(int maxEntries);

        /// <summary>
        /// Update the given model
        /// </summary>
        /// <param name="model"></param>
        void Update(TModel model);

        /// <summary>
        /// Delete all records
        /// </summary>
        void DeleteAll();
    }
}
