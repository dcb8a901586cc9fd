/*
 * Stores and reads the cached come-go filtering model asynchronously.
 */
using TellaRa.SQLiteData.Models;
using System.Threading.Tasks;

namespace TellaRa.SQLiteData.Interfaces;

public interface ISQLiteCachingSettingsManager
{
    Task InsertOrUpdateComeGoFiltering(Models.CachingSettingsModel.ComeGoFilteringModel filteringModel);
    
    Task<Models.CachingSettingsModel.ComeGoFilteringModel> GetComeGoFiltering();
}
