/*
 * Helpers for message-thread views. They shorten text with an ellipsis, and they decide from a
 * selection of overview cells which toggle applies (unmark, unmute or unread). They also build
 * mailbox labels, where GenerateNameAndRelation uses MailboxRelationIsTeacher to choose between
 * the short name and the display name.
 */
using System.Linq;
using System.Collections.Generic;
using TellaRa.Models.MessageThreads;
using TellaRa.ViewModels.MessageThreads;
using static TellaRa.ViewModels.MessageThreads.MessageOverviewCellData;

namespace TellaRa.Utils
{
    public static class MessageThreadUtils
    {
        /// <summary>
        /// A string longer than 75 characters keeps its first 75 and gains "...", so a
        /// 100-character input returns 78 characters; null or empty input gives an empty string.
        /// </summary>
        public static string Short75String(string original)
        {
            if (string.IsNullOrEmpty(original))
            {
                return string.Empty;
            }
            return original.Length > 75 ? $"{original.Substring(0, 75)}..." : original;
        }
        
        public static string Short35String(string original)
        {
            if (string.IsNullOrEmpty(original))
            {
                return string.Empty;
            }
            return original.Length > 35 ? $"{original.Substring(0, 35)}..." : original;
        }
        
        /// <summary>
        /// Drafts never count, so this is true only if at least one non-draft cell is marked; an
        /// empty list gives false.
        /// </summary>
        public static bool ThreadsActionIsUnmark(IList<MessageOverviewCellData> threads) =>
            threads.Any() && threads.Any(thread => thread.CellDataType != MessageCellDataType.FromDraft && thread.Marked);

        public static bool ThreadsActionIsUnmute(IList<MessageOverviewCellData> threads) => 
            threads.Any(thread => thread.IsMuted);

        /// <summary>
        /// The result is true as soon as one cell is read, so a mixed selection still offers the
        /// unread action.
        /// </summary>
        public static bool ThreadsActionIsUnread(IList<MessageOverviewCellData> threads) => 
            threads.Any(thread => thread.Read);
        
        public static List<string> GenerateNameAndRelationList(IList<MailBox> mailboxes)
        {
            return mailboxes.Select(GenerateNameAndRelation).ToList();
        }
        
        /// <summary>
        /// Teacher mailboxes show the short name and others the display name; a non-empty relation
        /// is appended in brackets, e.g. display name "Name" with relation "R" gives "Name (R)".
        /// </summary>
        public static string GenerateNameAndRelation(MailBox mailbox)
        {
            string nameString = "";
            nameString += MailboxRelationIsTeacher(mailbox) ? mailbox.ShortName : mailbox.DisplayName;
            nameString += !string.IsNullOrEmpty(mailbox.Relation) ? $" ({mailbox.Relation})" : string.Empty;
            return nameString;
        }

        /// <summary>
        /// A null relation is never a teacher, and the fixed relation word is matched ignoring
        /// case.
        /// </summary>
        public static bool MailboxRelationIsTeacher(MailBox mailBox) =>
            mailBox.Relation != null && mailBox.Relation.Equals("Lærer", System.StringComparison.OrdinalIgnoreCase);
        
        /// <summary>
        /// stringToCheck must not be null, because Equals runs on it before the whitespace check.
        /// </summary>
        public static bool StringIsNotEmptyAndNotPlaceHolder(string stringToCheck, string placeholder) =>
            !stringToCheck.Equals(placeholder) && !string.IsNullOrWhiteSpace(stringToCheck);

        /// <summary>
        /// Emails are compared after ToLower; both mailboxes and their Email values must be
        /// non-null.
        /// </summary>
        public static bool MailBoxAreTheSame(MailBox user1, MailBox user2) =>
            user1.Email.ToLower().Equals(user2.Email.ToLower());
    }
}
