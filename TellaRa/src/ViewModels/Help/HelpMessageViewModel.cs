/*
 * Builds the message help guide as four translated title and text pairs covering turning off
 * notifications, leaving a conversation, marking as sensitive and the combined search filter. Some
 * titles are read from message dropdown keys rather than from help guide keys. The constructor
 * fills HelpMessages through SetTexts.
 */
using I18NPortable;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Help
{
    public class HelpMessageViewModel
    {
        public HelpMessageViewModel() {
            SetTexts();
        }
        public static string TextTitleTurnOffNotifications => "MESSAGE_DROPDOWN_MUTE".Translate();
        public static string TextHelpTurnOffNotifications => "HELP_GUIDE_TEXT_TURN_OFF_NOTIFICATIONS".Translate();
        public static string TextTitleLeaveConversation => "HELP_GUIDE_TITLE_LEAVE_CONVERSATION".Translate();
        public static string TextHelpLeaveConversation => "HELP_GUIDE_TEXT_LEAVE_CONVERSATION".Translate();
        public static string TextTitleMarkAsSensitive => "MESSAGE_DROPDOWN_SENSITIVE".Translate();
        public static string TextHelpMarkAsSensitive => "HELP_GUIDE_TEXT_MARK_AS_SENSITIVE".Translate();
        public static string TextTitleAddMessageToSecureFile => "MESSAGE_DROPDOWN_CONNECT".Translate();
        public static string TextHelpAddMessageToSecureFile => "HELP_GUIDE_TEXT_ADD_MESSAGE_TO_SECUREFILE".Translate();

        public static string TextTitleAddMessageCombineSearchFilter => "HELP_GUIDE_TEXT_ADD_TITLE_TO_COMBINE_SEARCH_FILTER".Translate();
        public static string TextHelpAddMessageCombineSearchFilter => "HELP_GUIDE_TEXT_ADD_MESSAGE_TO_COMBINE_SEARCH_FILTER".Translate();

        public List<HelpViewModel> HelpMessages;
        
        /// <summary>
        /// Assigns a new list on each call, so calling it again re-translates the texts instead of
        /// adding duplicates. The initialiser order is the list order.
        /// </summary>
        public void SetTexts()
        {
            HelpMessages = new List<HelpViewModel>
            {
                new HelpViewModel(TextTitleTurnOffNotifications, TextHelpTurnOffNotifications),
                new HelpViewModel(TextTitleLeaveConversation, TextHelpLeaveConversation),
                new HelpViewModel(TextTitleMarkAsSensitive, TextHelpMarkAsSensitive),
                new HelpViewModel(TextTitleAddMessageCombineSearchFilter, TextHelpAddMessageCombineSearchFilter),
            };
        }
    }
}
