using System.Collections.Generic;

namespace TellaRa.Models.ProfileModels
{
    /// <summary>
    /// Type strings that module entries are matched against, and the lists that decide which
    /// modules the app uses. AllModules and ModulesAllowedToDeleteNotifications hold the same six
    /// types. SupportedModules adds personal reference data and contact list, and PageConfiguration
    /// keeps only modules whose type appears there.
    /// </summary>
    public static class ModuleType
    {
        public const string TYPE_OVERVIEW = "overview";
        public const string TYPE_CALENDAR = "calendar";
        public const string TYPE_MESSAGE = "messages";
        public const string TYPE_FILE_DOCUMENT = "documents";
        public const string TYPE_COME_GO = "presence";
        public const string TYPE_GALLERY = "gallery";
        /// <summary>
        /// The more-item, activity list and groups types appear in none of the lists below.
        /// </summary>
        public const string TYPE_MORE = "more-item";
        public const string TYPE_PERSONAL_REFERENCE_DATA = "personal_reference_data";
        public const string TYPE_CONTACT_LIST = "contacts";
        public const string TYPE_ACTIVITY_LIST = "activity_list";
        public const string TYPE_GROUPS = "groups";

        /// <summary>
        /// These lists are public static mutable fields, so a change made through one reference is
        /// seen by every reader.
        /// </summary>
        public static List<string> AllModules = new List<string>
        {
            TYPE_OVERVIEW,
            TYPE_CALENDAR,
            TYPE_MESSAGE,
            TYPE_FILE_DOCUMENT,
            TYPE_GALLERY,
            TYPE_COME_GO
        };

        public static List<string> ModulesAllowedToDeleteNotifications = new List<string>
        {
            TYPE_OVERVIEW,
            TYPE_CALENDAR,
            TYPE_MESSAGE,
            TYPE_FILE_DOCUMENT,
            TYPE_GALLERY,
            TYPE_COME_GO
        };

        public static List<string> SupportedModules = new List<string>
        {
            TYPE_OVERVIEW,
            TYPE_CALENDAR,
            TYPE_MESSAGE,
            TYPE_GALLERY,
            TYPE_FILE_DOCUMENT,
            TYPE_COME_GO,
            TYPE_PERSONAL_REFERENCE_DATA,
            TYPE_CONTACT_LIST
        };
        
        public static List<string> SupportedModulesIngroup = new List<string>
        {
            TYPE_OVERVIEW,
            TYPE_CALENDAR,
            TYPE_GALLERY
        };
    }
}
