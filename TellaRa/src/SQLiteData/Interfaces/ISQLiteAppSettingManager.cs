/*
 * Extends the generic SQLite manager for app settings keyed by string. It adds calendar setting
 * writes, two view-other lookups, and a read and a write of the front-page configuration.
 */
using TellaRa.Enums.App;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;

namespace TellaRa.SQLiteData.Interfaces;

public interface ISQLiteAppSettingManager : ISqliteManager<AppSettingsModel, string>
{
    void InsertOrUpdateCalendarSetting(AppSettingsModel settings);
    AppSettingsModel GetViewOtherResource();
    AppSettingsModel GetViewOtherSchools();
    void UpdateFrontPageSetting(FrontPageSettingConfigurationEnum configuration);
    /// <summary>
    /// The result is nullable, so callers must handle an absent configuration.
    /// </summary>
    FrontPageSettingConfigurationEnum? GetAppFrontPageConfiguration();
}
