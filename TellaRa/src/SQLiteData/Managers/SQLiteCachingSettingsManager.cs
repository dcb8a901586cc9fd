/*
 * Caches the ComeGo activity-list filter as JSON in one CachingSetting row whose ID is
 * ComeGoFilteringModel.Key. Both reading and writing that row go through InteractWithData, which
 * holds a one-slot semaphore, so this manager runs only one table access at a time.
 * Deserialization happens after the lock has been released.
 */
using Newtonsoft.Json;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using TellaRa.SQLiteData.Models.CachingSettingsModel;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.SQLiteData.Managers
{
    public class SQLiteCachingSettingsManager : SqliteManager<CachingSetting, string>, ISQLiteCachingSettingsManager
    {
        /// <summary>
        /// This lock belongs to the instance and has one slot, so other instances of this manager
        /// do not share it.
        /// </summary>
        readonly SemaphoreSlim _semaphore = new(1);
        /// <summary>
        /// Runs the action synchronously while holding the lock. The finally block releases the
        /// lock even if the action throws, so later callers are not left waiting.
        /// </summary>
        private async Task InteractWithData(Action action)
        {
            await _semaphore.WaitAsync();
            try
            {
                action.Invoke();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task InsertOrUpdateComeGoFiltering(ComeGoFilteringModel filteringModel)
        {
            await InteractWithData(() =>
            {
                // The whole stored JSON is replaced on each save; earlier values are not merged
                // in.
                var setting = GetTable().FirstOrDefault(x => x.ID == ComeGoFilteringModel.Key);
                if (setting is null)
                {
                    setting = new CachingSetting
                    {
                        ID = ComeGoFilteringModel.Key,
                    };

                    setting.Data = JsonConvert.SerializeObject(filteringModel);

                    Insert(setting);
                }
                else
                {
                    setting.Data = JsonConvert.SerializeObject(filteringModel);
                    Update(setting);
                }
            });
        }

        public async Task<ComeGoFilteringModel> GetComeGoFiltering()
        {
            CachingSetting cacheSetting = null;
            await InteractWithData(() =>
            {
                cacheSetting = GetTable().FirstOrDefault(x => x.ID == ComeGoFilteringModel.Key);
            });

            // When no filter has been stored yet, the caller gets null rather than a default
            // model.
            if (cacheSetting == null)
            {
                return null;
            }

            var filteringModel = JsonConvert.DeserializeObject<ComeGoFilteringModel>(cacheSetting.Data);
            // If the stored JSON has GroupIds as null, it becomes an empty array so callers can
            // enumerate it.
            filteringModel.GroupIds = filteringModel.GroupIds ?? Array.Empty<long>();
            return filteringModel;
        }
    }
}
