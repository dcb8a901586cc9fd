using TellaRa.Enums;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Message;
using I18NPortable;

namespace TellaRa.DomainService.Messages;

public class MessageThreadDomainService
{
    /// <summary>
    /// Returns false when either input is null.
    /// </summary>
    public bool IsCurrentUserOrCommonInboxCreatorOfThread(
        MessageFolderViewModel? messageFolderViewModel, MessagesInThreadDto.RecipientDto? threadCreator)
    {
        if (messageFolderViewModel is null || threadCreator is null)
        {
            return false;
        }

        if (messageFolderViewModel.IsInCommonInBox)
        {
            // In a common inbox both the viewed inbox and the creator must be common inboxes with
            // the same id.
            return messageFolderViewModel.MailboxOwnerForInbox.RecipientType ==
                   Models.MessageThreads.Argument.RecipientApiType.CommonInbox &&
                   threadCreator.MailBoxOwner.RecipientType ==
                   Models.MessageThreads.Argument.RecipientApiType.CommonInbox &&
                   threadCreator.MailBoxOwner.Id == messageFolderViewModel.MailboxOwnerForInbox.Id;
        }
            
        // Outside a common inbox the creator counts when its owner id maps to one of the user's
        // profiles.
        return ProfileManager.Instance.GetProfileIdByInstProfileId(threadCreator.MailBoxOwner.Id) != null;
    }

    /// <summary>
    /// This method return text for dialog to warn user when they delete multiple thread.
    /// </summary>
    /// <param name="isCommonInbox">true if user are on Shared Mailbox else false</param>
    /// <param name="isMultipleThreads">true if user delete multiple threads else false</param>
    /// <returns>Text for hard delete dialog</returns>
    public string GetHardDeleteThreadsWarningText(bool isCommonInbox, bool isMultipleThreads)
    {
        if (!isCommonInbox)
        {
            return isMultipleThreads
                ? "HARD_DELETE_MULTIPLE_THREADS_WARNING".Translate()
                : "HARD_DELETE_SINGLE_THREAD_WARNING".Translate();
        }

        return isMultipleThreads
            ? "HARD_DELETE_MULTIPLE_THREADS_IN_COMMON_INBOX_WARNING".Translate()
            : "HARD_DELETE_SINGLE_THREAD_IN_COMMON_INBOX_WARNING".Translate();
    }

    /// <summary>
    /// This method return text for dialog to warn user when they delete multiple thread.
    /// </summary>
    /// <param name="isCommonInbox">true if user are on Shared Mailbox else false</param>
    /// <param name="isMultipleThreads">true if user delete multiple threads else false</param>
    /// <param name="isPrimaryThread">true if user delete a primary thread</param>
    /// <returns>Text for soft delete dialog</returns>
    public string GetSoftDeleteThreadsWarningText(bool isCommonInbox, bool isMultipleThreads,
        bool isPrimaryThread = false)
    {
        // The primary-thread text is used only for a single thread outside a common inbox; with
        // several threads or in a common inbox the flag is ignored.
        if (!isCommonInbox)
        {
            return isMultipleThreads
                ? "SOFT_DELETE_MULTIPLE_THREADS_WARNING".Translate()
                : !isPrimaryThread
                    ? "SOFT_DELETE_SINGLE_THREAD_WARNING".Translate()
                    : "SOFT_DELETE_PRIMARY_THREAD_WARNING".Translate();
        }

        return isMultipleThreads
            ? "SOFT_DELETE_MULTIPLE_THREADS_IN_COMMON_INBOX_WARNING".Translate()
            : "SOFT_DELETE_SINGLE_THREAD_IN_COMMON_INBOX_WARNING".Translate();
    }
    
    /// <summary>
    /// Common inboxes count as inactive when deleted, profiles and OTP inboxes when deactivated;
    /// null or any other type counts as inactive.
    /// </summary>
    public static bool IsInactiveRecipient(RecipientApiModel? recipient)
    {
        return recipient?.RecipientType switch
        {
            RecipientApiType.CommonInbox => recipient.IsDeleted,
            RecipientApiType.InstitutionProfile or RecipientApiType.OtpInbox => recipient.IsDeactivated,
            _ => true
        };
    }
}
