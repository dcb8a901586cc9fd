/*
 * Gathers string constants that serve as translation keys, one per member, listed in alphabetical
 * order by name.
 */
namespace TellaRa.Utils
{
    /// <summary>
    /// Translation keys, each the text of its own name: LocKeys.X.Translate() gives the text.
    /// </summary>
    public static class LocKeys
    {
        /// <summary>
        /// Since nameof yields the member's own identifier, renaming a constant also changes the
        /// key it looks up, so a new name has to match an entry in the translations too.
        /// </summary>
        public const string ADVANCED_SEARCH_SEARCH = nameof(ADVANCED_SEARCH_SEARCH);
        public const string BUTTON_ADD = nameof(BUTTON_ADD);
        public const string BUTTON_SAVE = nameof(BUTTON_SAVE);
        public const string COME_GO_ACTIVITY_PICK_UP = nameof(COME_GO_ACTIVITY_PICK_UP);
        public const string COME_GO_ADD_NEW_PICKUP_PERSON_TITLE = nameof(COME_GO_ADD_NEW_PICKUP_PERSON_TITLE);
        public const string COME_GO_COMMENT_MAX_CHARACTERS = nameof(COME_GO_COMMENT_MAX_CHARACTERS);
        public const string COME_GO_CREATE_PICK_UP_RESPONSIBLE_INPUT_NAME_TITLE = nameof(COME_GO_CREATE_PICK_UP_RESPONSIBLE_INPUT_NAME_TITLE);
        /// <summary>
        /// The digits in this name and the next one are part of the key itself, so the translation
        /// entry must carry them exactly as written.
        /// </summary>
        public const string COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100 = nameof(COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100);
        public const string COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2 = nameof(COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2);
        public const string COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_TITLE = nameof(COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_TITLE);
        public const string COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT = nameof(COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT);
        public const string COME_GO_GO_HOME_WITH_TIME_TITLE = nameof(COME_GO_GO_HOME_WITH_TIME_TITLE);
        public const string COME_GO_NOT_FILLED_OUT = nameof(COME_GO_NOT_FILLED_OUT);
        public const string COME_GO_PICK_UP_TIME_TITLE = nameof(COME_GO_PICK_UP_TIME_TITLE);
        public const string COME_GO_SEND_HOME_TIME_TITLE = nameof(COME_GO_SEND_HOME_TIME_TITLE);
        public const string COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS = nameof(COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS);
        /// <summary>
        /// A key without a screen prefix, such as DELETE, is looked up under that bare word just
        /// like the prefixed ones.
        /// </summary>
        public const string DELETE = nameof(DELETE);
        public const string DOCUMENTS_SHARE_FOLDER_MODAL_CAN_EDIT = nameof(DOCUMENTS_SHARE_FOLDER_MODAL_CAN_EDIT);
        public const string GO_HOME_WITH_IS_REQUIRED_WARNING_TEXT = nameof(GO_HOME_WITH_IS_REQUIRED_WARNING_TEXT);
        public const string MESSAGE_TYPING_PLACEHOLDER = nameof(MESSAGE_TYPING_PLACEHOLDER);
        public const string PICKUP_RESPONSIBLE_CONTACT_PERSON = nameof(PICKUP_RESPONSIBLE_CONTACT_PERSON);
        public const string PICKUP_RESPONSIBLE_IS_REQUIRED_WARNING_TEXT = nameof(PICKUP_RESPONSIBLE_IS_REQUIRED_WARNING_TEXT);
        public const string PRESENCE_COMMENT = nameof(PRESENCE_COMMENT);
        /// <summary>
        /// FROM and TO are two separate keys, each translated on its own.
        /// </summary>
        public const string PRESENCE_DEPARTURE_TIME_FROM = nameof(PRESENCE_DEPARTURE_TIME_FROM);
        public const string PRESENCE_DEPARTURE_TIME_TO = nameof(PRESENCE_DEPARTURE_TIME_TO);
        public const string PROFILE_NAME_ALIAS = nameof(PROFILE_NAME_ALIAS);
        /// <summary>
        /// A new key follows the same pattern, const string NAME = nameof(NAME), which keeps its
        /// value equal to its name.
        /// </summary>
        public const string SEARCH_FILTER_CHILDREN_LABEL = nameof(SEARCH_FILTER_CHILDREN_LABEL);
    }
}
