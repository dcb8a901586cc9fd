/*
 * Stores the current delegate's institution profile ID as JSON in a single row keyed
 * DELEGATE_CONTEXT_ID. Saving serializes the long and then inserts or updates that row. Reading
 * runs the row through EncrpytionHelpers.Decrypt and deserializes it with the same serializer
 * settings. It returns null when the row is missing or Decrypt reports false. Deleting removes the
 * row by its key.
 */
using Newtonsoft.Json;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using System.Linq;

namespace TellaRa.SQLiteData.Managers
{
    public class SQLiteDelegatedContextManager : SqliteManager<LocalDelegatedContextModel, string>, ISQLiteDelegateContextManager
    {
        public static readonly string DELEGATE_CONTEXT_ID = "DELEGATE_CONTEXT_ID";

        public long? GetInstitutionProfileIdOfCurrentDelegate()
        {
            var delegatedModel = GetTable().FirstOrDefault(model => model.ID == DELEGATE_CONTEXT_ID);
            if (delegatedModel == null || !EncrpytionHelpers.Decrypt(delegatedModel))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<long>(delegatedModel.Content, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
        }

        public void DeleteInstitutionProfileIdOfCurrentDelegate()
        {
            Delete(DELEGATE_CONTEXT_ID);
        }

        public void SaveInstitutionProfileIdOfCurrentDelegate(long currentDelegateInstitutionProfileId)
        {
            // Uses the same JsonSerializerSettings as the read in
            // GetInstitutionProfileIdOfCurrentDelegate, so the stored text deserializes back to
            // the same long.
            var model = JsonConvert.SerializeObject(currentDelegateInstitutionProfileId, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
            var localDelegateContextModel = new LocalDelegatedContextModel
            {
                ID = DELEGATE_CONTEXT_ID,
                Content = model
            };
            if (IsLocalDelegateContextAlreadyExist)
            {
                Update(localDelegateContextModel);
            }
            else
            {
                Insert(localDelegateContextModel);
            }
            
        }

        /// <summary>
        /// Queries the table on every access, so it reflects the table at the moment it is read.
        /// </summary>
        bool IsLocalDelegateContextAlreadyExist => GetTable().FirstOrDefault(model => model.ID == DELEGATE_CONTEXT_ID) is not null;
        
    }
}
