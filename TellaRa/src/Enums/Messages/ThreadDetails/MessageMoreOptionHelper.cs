/*
 * Gives the translated menu label for the Edit, Delete and Forward message options, and an empty
 * string for any other option.
 */
using I18NPortable;

namespace TellaRa.Enums.Messages.ThreadDetails
{
    public static class MessageMoreOptionHelper
    {
        /// <summary>
        /// These labels are translated once, when the class is first used, and the same strings are
        /// returned afterwards; the other helpers here translate on every call.
        /// </summary>
        private static readonly string EDIT_OPTION_TEXT = "BUTTON_EDIT_SMALL".Translate();
        private static readonly string DELETE_OPTION_TEXT = "DELETE".Translate();
        private static readonly string FORWARD_SINGLE_OPTION_TEXT =
            "MESSAGE_NEW_TITLE_FORWARD_MESSAGE".Translate();
        
        public static string ToFriendlyString(this MessageMoreOption option)
        {
            switch (option)
            {
                case MessageMoreOption.Edit:
                    return EDIT_OPTION_TEXT;
                case MessageMoreOption.Delete:
                    return DELETE_OPTION_TEXT;
                case MessageMoreOption.Forward:
                    return FORWARD_SINGLE_OPTION_TEXT;
                default:
                    return string.Empty;
            }
        }
    }
}
