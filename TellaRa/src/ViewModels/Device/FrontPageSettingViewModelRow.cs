/*
 * Builds the rows of a front-page settings list: a row either stands for one front-page module,
 * labelled by a translated key chosen for that module, or is a plain text row that carries no
 * module value.
 */
using TellaRa.Enums.App;
using I18NPortable;

namespace TellaRa.ViewModels.Device
{
    public class FrontPageSettingViewModelRow: SelectionControl
    {
        /// <summary>
        /// Module rows are selectable and keep the given nesting level, which defaults to 0.
        /// </summary>
        public FrontPageSettingViewModelRow(FrontPageSettingConfigurationEnum value, int level = 0)
        {
            Value = value;
            Selectable = true;
            Text = GenerateStringByConfigurationEnum(value);
            Level = level;
        }

        /// <summary>
        /// Text-only rows leave Selectable false, Value null and Level 0, so a null Value tells
        /// them apart from module rows.
        /// </summary>
        public FrontPageSettingViewModelRow(string text)
        {
            Text = text;
        }

        private string GenerateStringByConfigurationEnum(FrontPageSettingConfigurationEnum value)
        {
            switch (value)
            {
                case FrontPageSettingConfigurationEnum.ActivityFeed:
                    return "POSTS_PAGETITLE".Translate();
                case FrontPageSettingConfigurationEnum.CalendarOverview:
                    return "CALENDAR_FEED_MODULE_TITLE".Translate();
                case FrontPageSettingConfigurationEnum.ImportantDates:
                    return "CALENDAR_IMPORTANT_DATE".Translate();
                case FrontPageSettingConfigurationEnum.Messages:
                    return "MOBILE_NOTIFICATION_SETTINGS_CONTENT_MESSAGES".Translate();
                case FrontPageSettingConfigurationEnum.ComeGo:
                    return "PRESENCE_PAGETITLE".Translate();
                case FrontPageSettingConfigurationEnum.Gallery:
                    return "GALLERY_TITLE".Translate();
                case FrontPageSettingConfigurationEnum.Document:
                    return "DOCUMENTS_MODULE_TITLE".Translate();
                case FrontPageSettingConfigurationEnum.PersonalReferenceData:
                    return "STAMKORT_TITLE".Translate();
                case FrontPageSettingConfigurationEnum.ContactList:
                    return "PROFILE_MENU_CONTACTS".Translate();
                // A module with no case here gets an empty label rather than an error.
                default:
                    return string.Empty;
            }
        }

        public bool Selectable { get; }
        /// <summary>
        /// Nullable because the text-only constructor never sets it; unlike Selectable and Level it
        /// can also be changed after construction.
        /// </summary>
        public FrontPageSettingConfigurationEnum? Value { get; set; }
        public int Level { get; }
    }
}
