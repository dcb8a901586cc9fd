/*
 * Saves, reads and deletes the current delegate's institution profile id in SQLite. The read
 * returns a nullable long, so callers must handle null.
 */
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;

namespace TellaRa.SQLiteData.Interfaces;

public interface ISQLiteDelegateContextManager : ISqliteManager<LocalDelegatedContextModel, string>
{
    long? GetInstitutionProfileIdOfCurrentDelegate();
    void DeleteInstitutionProfileIdOfCurrentDelegate();
    void SaveInstitutionProfileIdOfCurrentDelegate(long currentDelegateInstitutionProfileId);
}
