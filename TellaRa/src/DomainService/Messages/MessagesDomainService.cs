/*
 * Builds the display texts for system messages about recipients being added to or removed from a
 * thread, plus small helpers for tablet refresh, bundle position, sender name and inbox ownership.
 * The plural text methods fall back to the singular ones when there are zero or one names;
 * otherwise they produce a short "first name plus count" summary. Each added or removed text ends
 * with the send date formatted by DateUtils.GetLongDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Models.Messages;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;
using I18NPortable;

namespace TellaRa.DomainService.Messages
{
    public class MessagesDomainService
    {
        public string GetDisplayAddedRecipientText(MessageViewModel mvm)
        {
            var usersAdded2AndMore = "";
            if (mvm.NewRecipients?.Any() == true)
            {
                // Joins every recipient except the last, each as name plus metadata in
                // parentheses, comma-separated only when there are three or more; A, B, C gives "A
                // (x), B (x)", while a single recipient keeps the whole list and gives "A (x)".
                usersAdded2AndMore += string.Join(mvm.NewRecipients.Count <= 2 ? "" : ", ",
                    mvm.NewRecipients.GetRange(0, mvm.NewRecipients.Count - (mvm.NewRecipients.Count > 1 ? 1 : 0))
                        .Select(recipient => recipient.FullName + " (" + recipient.Metadata + ")"));

                // With two or more recipients the last is appended after the translated "and", so
                // A, B, C ends as "A (x), B (x) and C (x)".
                usersAdded2AndMore += mvm.NewRecipients.Count > 1
                    ? $" {"MESSAGE_AND".Translate()} {mvm.NewRecipients.Last().FullName} ({mvm.NewRecipients.Last().Metadata})"
                    : "";
            }
            else
            {
                // Without a NewRecipients list the text names one recipient through
                // GetNewRecipientDisplayName.
                return $"{mvm.InviterName} {"MESSAGE_NEW_RECIPIENT_ADDED".Translate()} {mvm.GetNewRecipientDisplayName()} {DateUtils.GetLongDate(mvm.SendDateTime)}";
            }

            // A substring match against the current profile's full name, ignoring case, swaps the
            // inviter for the translated "you".
            var user = mvm.InviterName.Contains(ProfileManager.Instance.FullName, StringComparison.OrdinalIgnoreCase)
                ? "MESSAGE_YOU".Translate()
                : mvm.InviterName;
            return string.Format("MESSAGE_NEW_RECIPIENTS_ADDED".Translate(), user, usersAdded2AndMore) +
                   " " + DateUtils.GetLongDate(mvm.SendDateTime);
        }

        public string GetDisplayAddedRecipientsText(MessageViewModel mvm)
        {
            // Zero or one new recipient falls back to the detailed single-recipient text.
            if (mvm.NewRecipients?.Any() != true || mvm.NewRecipients?.Count == 1)
            {
                return GetDisplayAddedRecipientText(mvm);
            }

            // Sorting makes the alphabetically first name the one shown; the others are only
            // counted, so five recipients show one name and 4.
            var recipientNames = mvm.NewRecipients?.Select(recipient => $"{recipient?.FullName} ({recipient?.Metadata})")
                .OrderBy(recipientName => recipientName)
                .ToList();

            var user = mvm.InviterName.Contains(ProfileManager.Instance.FullName, StringComparison.OrdinalIgnoreCase)
                ? "YOU".Translate().ToLower()
                : mvm.InviterName;
            var firstRecipientName = recipientNames?.FirstOrDefault();

            var members = "MESSAGE_SYSTEM_MESSAGE_RECIPIENTS_ADDED".Translate();

            // The null-forgiving operator relies on the guard above, which already returned for a
            // null or empty list.
            return $"{string.Format(members, firstRecipientName, mvm.NewRecipients!.Count - 1, user)} {DateUtils.GetLongDate(mvm.SendDateTime)}";
        }

        public string GetDisplayRemovedRecipientText(MessageViewModel mvm)
        {
            var users = "";
            var name = "";
            switch (mvm.MessageType)
            {
                case MessageType.RecipientRemoved:
                    return mvm.LeaverName + " " + "MESSAGE_USER_LEFT_THE_CONVERSATION".Translate() + " " +
                           DateUtils.GetLongDate(mvm.SendDateTime);
                case MessageType.RecipientsRemoved:
                    // Copies the leaver names so that removing the current user leaves the view
                    // model's list untouched; a null list becomes empty.
                    var leaverNames = new List<string>(mvm.LeaverNames ?? new List<string>());
                    name = leaverNames?.FirstOrDefault(name =>
                        name.Contains(ProfileManager.Instance.FullName, StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(name))
                    {
                        leaverNames.Remove(name);
                    }

                    var delimiter = "";
                    // For leavers [Me, A, B], Me is removed, users becomes "A and B" and the
                    // delimiter ", ", giving "You, A and B"; [Me, A] gives "You and A"; [Me] alone
                    // gives just "You".
                    if (leaverNames.Count == 1)
                    {
                        users = leaverNames[0];
                        delimiter = $" {"MESSAGE_AND".Translate()} ";
                    }
                    else if (leaverNames.Count > 1)
                    {
                        var list = leaverNames.GetRange(0, leaverNames.Count - 1);
                        users = String.Join(", ", list);
                        users += $" {"MESSAGE_AND".Translate()} " + leaverNames[leaverNames.Count - 1];
                        delimiter = ", ";
                    }

                    users = string.IsNullOrEmpty(name) ? users : "MESSAGE_YOU".Translate() + delimiter + users;
                    return string.Format("MESSAGE_USERS_LEFT_THE_CONVERSATION".Translate(), users) + " " +
                           DateUtils.GetLongDate(mvm.SendDateTime);
            }

            // Any other message type yields an empty string.
            return "";
        }

        public string GetDisplayRemovedRecipientsText(MessageViewModel mvm)
        {
            // Zero or one leaver uses the detailed single-leaver text.
            if (mvm.LeaverNames?.Any() != true || mvm.LeaverNames?.Count == 1)
            {
                return GetDisplayRemovedRecipientText(mvm);
            }

            var leaverNames = mvm.LeaverNames?.OrderBy(leaverName => leaverName).ToList();

            var firstLeaverName = leaverNames?.FirstOrDefault();

            var members = "MESSAGE_SYSTEM_MESSAGE_RECIPIENTS_REMOVED".Translate();

            // The count argument excludes the named first leaver, so three leavers show one name
            // and 2.
            return $"{string.Format(members, firstLeaverName, mvm.LeaverNames!.Count - 1)} {DateUtils.GetLongDate(mvm.SendDateTime)}";
        }

        public bool ShouldUpdateMessageThread(bool isTablet, bool shouldRemoteRefresh,
            long threadId, IEnumerable<long>? threadIds = null)
        {
            // Refreshes only on a tablet, with remote refresh requested and the thread among the
            // given ids; null ids always give false.
            return isTablet && shouldRemoteRefresh &&
                   threadIds != null && threadIds.Contains(threadId);
        }

        public BundledMessageType GetBundleMessageType(List<Models.MessageThreads.MessageThreadSubscription> cellList,
            Models.MessageThreads.MessageThreadSubscription element, bool isBundledMessageOfReplyToCreator = true)
        {
            // An element missing from the list is logged and raised as an exception rather than
            // classified.
            if (!cellList.Contains(element))
            {
                LogUtils.LogMessageForReport("Cell list does not contain the element.", LogLevel.Error);
                throw new NullReferenceException("Cell list does not contain the element.");
            }

            // In a one-element list the element is both first and last, and the first-message
            // branch wins.
            var isFirstMessage = cellList.First() == element;
            var isLastMessage = cellList.Last() == element;
            if (isBundledMessageOfReplyToCreator)
            {
                return isFirstMessage ? BundledMessageType.PrimaryMessage :
                    !isLastMessage ? BundledMessageType.SecondaryMessage : BundledMessageType.LastOfSecondaryMessage;
            }

            return isFirstMessage ? BundledMessageType.FirstMessage :
                !isLastMessage ? BundledMessageType.MiddleMessage : BundledMessageType.LastMessage;
        }

        public string GetFirstName(MessageRecipient messageViewModel)
        {
            // Prefers AnswerDirectlyName and uses FullName only when it is null.
            return messageViewModel.AnswerDirectlyName ?? (messageViewModel.FullName);
        }

        public bool IsMessageFromCurrentInbox(MessageRecipient? sender, MessageFolderViewModel? messageFolderViewModel)
        {
            // A sender without a mailbox owner id, or no folder, never counts as the current
            // inbox.
            if (sender?.MailBoxOwner?.Id == null || messageFolderViewModel is null)
            {
                return false;
            }

            if (messageFolderViewModel.IsInCommonInBox)
            {
                return sender.MailBoxOwner.RecipientType == Models.MessageThreads.Argument.RecipientApiType.CommonInbox &&
                       sender.MailBoxOwner.Id == messageFolderViewModel.MailboxOwnerForInbox.Id;
            }
            
            // Outside a common inbox, a message counts as the current inbox's when its owner id
            // maps to one of the current user's profiles.
            return ProfileManager.Instance.GetProfileIdByInstProfileId(sender.MailBoxOwner.Id) != null;
        }
    }
}
