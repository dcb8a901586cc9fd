/*
 * Gives translated labels for document filters. The label strings are static fields translated
 * once, at type initialisation. A label-to-filter dictionary built from them serves the reverse
 * lookup.
 */
using I18NPortable;

namespace TellaRa.Enums.Document {
    public static class DocumentFilterEnumHelpers {
        /// <summary>
        /// These fields must stay above FriendlyFilterDictionary. Static initialisers run in
        /// textual order, and a null key would make the dictionary throw ArgumentNullException.
        /// </summary>
        public static String AllFilterString = "ALL".Translate();
        public static String UnreadFilterString = "UNREAD_PLURAL".Translate();
        public static String LockedFilterString = "LOCKED".Translate();
        public static String PublishedFilterString = "PUBLISHED".Translate();
        public static String PublishInProgressFilterString = "PUBLISH_IN_PROGRESS".Translate();
        public static String PublishFailedFilterString = "PUBLISH_FAILED".Translate();

        /// <summary>
        /// If two labels translated to the same text, Add in this initialiser would throw and the
        /// type would fail to initialise.
        /// </summary>
        private static Dictionary<String, DocumentFilterEnum> FriendlyFilterDictionary { get; } = new Dictionary<string, DocumentFilterEnum>() {
            { AllFilterString, DocumentFilterEnum.All},
            { UnreadFilterString, DocumentFilterEnum.Unread},
            { LockedFilterString, DocumentFilterEnum.Locked},
            { PublishedFilterString, DocumentFilterEnum.Published},
            { PublishInProgressFilterString, DocumentFilterEnum.PublishInProgress},
            { PublishFailedFilterString, DocumentFilterEnum.PublishFailed}
        };
        
        public static String ToFriendlyFilterString(this DocumentFilterEnum filter) {
            // Filters without an entry give an empty string rather than null.
            return !FriendlyFilterDictionary.ContainsValue(filter) ? String.Empty : FriendlyFilterDictionary.FirstOrDefault(x => x.Value == filter).Key;
        }
    }
}
