/*
 * Holds the read-receipt state of a message: the names of those who have seen it, plus three
 * counts set through SetSeenByNumbers. From these it builds the summary text, decides whether to
 * show the name list, and renders that list sorted with the YOU_TEXT entry first.
 */
using System;
using TellaRa.Utils;
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.DTOs
{
    public class MessageSeenBy
    {
        public string MessageId { get; set; }
        public List<string> LongString { get; set; }

        private int NumberOfRecipients { get; set; }
        private int NumberOfUsersAbleToSeeMessage { get; set; }
        private int NumberOfSeenUsers { get; set; }

        /// <summary>
        /// Translated once when the type is initialized, so later language changes do not update
        /// it.
        /// </summary>
        public static string YOU_TEXT = "YOU".Translate();

        public string FinalLongString
        {
            get
            {
                // Each read sorts LongString in place with the Danish comparer, then moves the
                // first YOU_TEXT entry to the front. For example, B, YOU_TEXT, A reads as
                // YOU_TEXT, A, B on separate lines.
                LongString.Sort(StringUtils.DanishStringComparer);
                if (LongString.Contains(YOU_TEXT))
                {
                    LongString.Remove(YOU_TEXT);
                    LongString.Insert(0, YOU_TEXT);
                }
                return string.Join("\n", LongString.ToArray());
            }
        }

        public bool ShowSeenBy { get; set; } = true;
        public bool IsHidden { get; set; } = true;

        public MessageSeenBy()
        {
            LongString = new List<string>();
        }

        public void SetSeenByNumbers(int numberOfSeenUsers, int numberOfUsersAbleToSeeMessage, int numberOfRecipients)
        {
            NumberOfSeenUsers = numberOfSeenUsers;
            NumberOfUsersAbleToSeeMessage = numberOfUsersAbleToSeeMessage;
            NumberOfRecipients = numberOfRecipients;
        }

        public string NumberOfUsersSeenOutOfTotalText
        {
            get
            {
                // The counts default to 0, so this is empty before SetSeenByNumbers is called. 1
                // seen of 2 recipients gives MESSAGE_SEEN, and 3 seen of 5 able to see gives
                // MESSAGE_SEEN_BY with 3 and 5. 5 of 5 gives MESSAGE_SEEN_BY_ALL.
                if (NumberOfSeenUsers == 0 || NumberOfRecipients == 1)
                    return string.Empty;

                if (NumberOfSeenUsers == 1 && NumberOfRecipients == 2)
                    return "MESSAGE_SEEN".Translate();
                else if (NumberOfSeenUsers != NumberOfUsersAbleToSeeMessage)
                    return string.Format("MESSAGE_SEEN_BY".Translate(), NumberOfSeenUsers, NumberOfUsersAbleToSeeMessage);
                else
                    return "MESSAGE_SEEN_BY_ALL".Translate();
            }
        }

        public bool ShouldShowSeenByUsers
        {
            get
            {
                // False in the 1-seen-of-2-recipients case, or when no names are listed.
                return !((NumberOfSeenUsers == 1 && NumberOfRecipients == 2) || !LongString.Any());
            }
        }
    }
}
