/*
 * Keeps a few app-wide settings as keyed rows in the AppSettingsModel table, with one row for each
 * ID constant below. Readers look the row up by ID, pass it to EncrpytionHelpers.Decrypt, and
 * return null when the row is absent or Decrypt reports false. The front-page choice is stored in
 * Content as the enum's integer value and parsed back when read.
 */
using TellaRa.Enums.App;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models;
using System.Linq;

namespace TellaRa.SQLiteData.Managers
{
    public class SQLiteAppSettingManager : SqliteManager<AppSettingsModel, string>, ISQLiteAppSettingManager
    {
        /// <summary>
        /// These constants are row IDs, and each one is the key of a single setting row.
        /// </summary>
        public static string VIEW_OTHER_RESOURCE_ID = "VIEW_OTHER_RESOURCE_ID";
        public static string VIEW_SCHOOL_ID = "VIEW_SCHOOL_ID";
        public static string FRONT_PAGE_ID = "FRONT_PAGE_ID";

        /// <summary>
        /// The existence check uses the ID on the passed model, whatever it is. A matching row is
        /// updated; otherwise a new row is inserted.
        /// </summary>
        public void InsertOrUpdateCalendarSetting(AppSettingsModel settings)
        {
            if (CheckIfViewOtherResourceRowExist(settings))
            {
                Update(settings);
            }
            else
            {
                Insert(settings);
            }
        }

        public AppSettingsModel GetViewOtherResource()
        {
            var viewOtherResource = GetTable().FirstOrDefault(setting => setting.ID == VIEW_OTHER_RESOURCE_ID);

            if (viewOtherResource == null || !EncrpytionHelpers.Decrypt(viewOtherResource))
            {
                return null;
            }

            return viewOtherResource;
        }

        public AppSettingsModel GetViewOtherSchools()
        {
            var viewOtherSchools = GetTable().FirstOrDefault(setting => setting.ID == VIEW_SCHOOL_ID);

            if (viewOtherSchools == null || !EncrpytionHelpers.Decrypt(viewOtherSchools))
            {
                return null;
            }

            return viewOtherSchools;
        }

        bool CheckIfViewOtherResourceRowExist(AppSettingsModel setting) => GetTable().FirstOrDefault(s => s.ID == setting.ID) is not null;

        public void UpdateFrontPageSetting(FrontPageSettingConfigurationEnum configuration)
        {
            var frontPage = GetTable().FirstOrDefault(setting => setting.ID == FRONT_PAGE_ID);
            // Stored as the integer value, so an enum member equal to 2 becomes the string "2".
            var configurationString = ((int)configuration).ToString();
            if (frontPage == null)
            {
                // First save: the row is created with the fixed FRONT_PAGE_ID. Later calls change
                // only Content.
                frontPage = new AppSettingsModel(FRONT_PAGE_ID, configurationString);
                Insert(frontPage);
                return;
            }

            frontPage.Content = configurationString;
            Update(frontPage);
        }

        public FrontPageSettingConfigurationEnum? GetAppFrontPageConfiguration()
        {
            var appFrontPageConfiguration = GetTable().FirstOrDefault(stt => stt.ID == FRONT_PAGE_ID);

            if (appFrontPageConfiguration == null || !EncrpytionHelpers.Decrypt(appFrontPageConfiguration))
            {
                return null;
            }

            // int.Parse throws when Content is not an integer string, so the row must hold text
            // written as in UpdateFrontPageSetting.
            return (FrontPageSettingConfigurationEnum)int.Parse(appFrontPageConfiguration.Content);
        }
    }
}
