/*
 * Tells whether a front-page setting name points at a given module. It parses the name into
 * FrontPageSettingConfigurationEnum and maps that value to a ModuleType string.
 */
using System;
using TellaRa.Enums.App;
using TellaRa.Models.ProfileModels;

namespace TellaRa.ViewModels;

public partial class ViewModelUtils
{
    /// <summary>
    /// True when the module is the one the front page setting (a FrontPageSettingConfigurationEnum
    /// name) opens the app on.
    /// </summary>
    public static bool CompareModuleWithFrontpageSetting(string moduleType, string frontPageSetting)
    {
        // A null, unknown or differently cased name fails to parse and gives false. Enum.TryParse
        // also accepts a number string.
        if (!Enum.TryParse(frontPageSetting, out FrontPageSettingConfigurationEnum setting))
        {
            return false;
        }

        // Three calendar settings map to the one calendar module, so "ImportantDates", for
        // example, matches ModuleType.TYPE_CALENDAR. Settings without a case here map to null.
        string settingModule = setting switch
        {
            FrontPageSettingConfigurationEnum.CalendarOverview => ModuleType.TYPE_CALENDAR,
            FrontPageSettingConfigurationEnum.ImportantDates => ModuleType.TYPE_CALENDAR,
            FrontPageSettingConfigurationEnum.ImportantDatesAndArrangements => ModuleType.TYPE_CALENDAR,
            FrontPageSettingConfigurationEnum.Messages => ModuleType.TYPE_MESSAGE,
            FrontPageSettingConfigurationEnum.ComeGo => ModuleType.TYPE_COME_GO,
            FrontPageSettingConfigurationEnum.Document => ModuleType.TYPE_FILE_DOCUMENT,
            FrontPageSettingConfigurationEnum.Gallery => ModuleType.TYPE_GALLERY,
            FrontPageSettingConfigurationEnum.ContactList => ModuleType.TYPE_CONTACT_LIST,
            FrontPageSettingConfigurationEnum.PersonalReferenceData => ModuleType.TYPE_PERSONAL_REFERENCE_DATA,
            FrontPageSettingConfigurationEnum.ActivityFeed => ModuleType.TYPE_OVERVIEW,
            _ => null
        };

        // The null check stops a setting with no module from matching a null moduleType.
        return settingModule != null && settingModule == moduleType;
    }
}
