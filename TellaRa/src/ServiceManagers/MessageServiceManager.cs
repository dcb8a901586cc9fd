/*
 * Wraps a message service for message threads: nearly every public method calls one service
 * operation, passes the response to HandleResponseShowError or HandleResponseIgnoreError (often
 * with a success-toast handler), then returns the response data with a fallback such as false,
 * null or -1. Before that handling, private helpers can replace the response's error text for
 * particular status, sub-code or backend codes. After some operations (deletions, replies,
 * sensitivity changes, edits), the class broadcasts through SubscriptionMessagingCenter so other
 * listeners can refresh their threads. A 403 with sub-code 8 is handled silently and opens a
 * step-up dialog instead of showing an error.
 */
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Argument.GetMessages;
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Models.Calendar;
using TellaRa.Models.MessageThreads.AutoReply.Result;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.Models.Messages;
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.Models.Messages.AttachMessagesToSecureDocument;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Each method talks to the backend through the inherited Service. Folder moves go through a single
/// static FolderService that all instances share.
/// </summary>
public class MessageServiceManager : GenericServiceManager<IMessageService>, Interfaces.IMessageServiceManager
{

    /// <summary>
    /// The base class receives a fresh MessageService, which becomes the Service used by every
    /// method here.
    /// </summary>
    public MessageServiceManager() : base(new MessageService())
    {
    }

    public async Task<bool> AddRecipientsToThread(AddRecipientArguments arguments)
    {
        var response = await Service.AddRecipientsToThread(arguments);
        // This runs before the handling call so that a blocked-channel message replaces the
        // default error text when the response is shown.
        SetMessageIfBlockedChannels(response);

        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_ADDED_RECIPIENTS")));

        // A null response gives false; otherwise the backend's boolean is returned as is.
        return response?.Data ?? false;
    }

    public async Task<bool> SetThreadMuted(MuteThreadRequestArguments arguments)
    {
        var response = await Service.SetThreadMuted(arguments);
        // The toast text follows the state that was requested, not anything read from the
        // response.
        var message = arguments.Muted
            ? I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_MUTED")
            : I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_UNMUTED");

        await HandleResponseShowError(response, new SuccessToastServiceHandler(message));

        return response?.Data ?? false;
    }

    public async Task<bool> DeleteAutoReply(long autoReplyId, bool showToast = true)
    {
        var response = await Service.DeleteAutoReply(autoReplyId);

        if (showToast)
        {
            await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_AUTOREPLY_DELETED")));
        }
        else
        {
            // An empty handler array means errors are still shown but no success toast appears, so
            // a caller can delete quietly.
            await HandleResponseShowError(response, Array.Empty<IServiceHandler>());
        }

        return response?.Data ?? false;
    }

    public async Task<bool> SoftDeleteThreads(LeaveThreadsRequest leaveThreadsRequest, MoveThreadsToFolderRequestArguments moveThreadsToFolderRequest)
    {
        // Soft deletion has two steps: leave the threads, then move them to a folder. The move is
        // only attempted when leaving succeeded.
        var leaveThreadsResponse = await Service.LeaveThreads(leaveThreadsRequest);
        AulaServiceResponse<bool> moveThreadsToFolderResponse;
        if (leaveThreadsResponse.Success)
        {
            moveThreadsToFolderResponse = await _folderService.MoveThreadsToFolder(moveThreadsToFolderRequest);
        }
        else
        {
            // If leaving fails, its error is shown and the method stops before any folder move, so
            // no deletion broadcast is sent.
            await HandleResponseShowError(leaveThreadsResponse);
            return false;
        }

        // Both steps must report true. For example, leave true and move false gives false, and no
        // deletion is broadcast.
        var result = (leaveThreadsResponse?.Data ?? false) && (moveThreadsToFolderResponse?.Data ?? false);

        // The plural toast depends on the subscription count: two ids pick the MULTI key and one
        // id picks the single key.
        var message = leaveThreadsRequest.SubscriptionIds.Length > 1 ? "SUCCESS_TOAST_CONVERSATIONS_DELETE_MULTI" : "SUCCESS_TOAST_CONVERSATIONS_DELETE";

        // The success toast and any error come from the move response, because leaving is already
        // known to have succeeded here.
        await HandleResponseShowError(moveThreadsToFolderResponse, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate(message)));

        if (result)
        {
            // Listeners receive the thread and subscription ids from the move request, not from
            // the leave request.
            OnDeleteThreadsSuccessfully(moveThreadsToFolderRequest.ThreadIds, moveThreadsToFolderRequest.SubscriptionIds);
        }

        return result;
    }

    public async Task<bool> DeleteThreads(DeleteThreadArguments arguments)
    {
        var response = await Service.DeleteThreads(arguments);

        // The plural choice here counts thread ids rather than subscription ids.
        var message = arguments.ThreadIds.Length > 1 ? "SUCCESS_TOAST_CONVERSATIONS_DELETE_MULTI" : "SUCCESS_TOAST_CONVERSATIONS_DELETE";

        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate(message)));

        if (response.Data)
        {
            // Listeners are told which threads went away only when the backend reports true.
            OnDeleteThreadsSuccessfully(arguments?.ThreadIds, arguments?.SubscriptionIds);
        }

        
        return response?.Data ?? false;
    }

    /// <summary>
    /// A single instance is shared across all MessageServiceManager objects and is used only by
    /// SoftDeleteThreads.
    /// </summary>
    private static FolderService _folderService = new FolderService();


    /// <summary>
    /// Null id arrays become empty arrays, so subscribers to the deletion message never receive
    /// null arrays.
    /// </summary>
    private void OnDeleteThreadsSuccessfully(long[] threadIds, long[] subscriptionIds)
    => SubscriptionMessagingCenter.SendDeletion(this, new DeleteThreadArguments(threadIds ?? Array.Empty<long>())
    {
        SubscriptionIds = subscriptionIds ?? Array.Empty<long>()
    });

    public async Task<AutoReplyEditViewModel> GetAutoReply()
    {
        var response = await Service.GetAutoReply();
        await HandleResponseShowError(response);

        // With no auto-reply in the response, callers get null instead of an empty view model.
        if (response.Data == null)
        {
            return null;
        }

        return new AutoReplyEditViewModel(response.Data);
    }


    public async Task<MessagesInThreadWrapperDto> GetMessageList(GetMessagesForThreadArguments arguments)
    {
        var response = await Service.GetMessageList(arguments);

        // HTTP 403 with sub-code 8 means step-up is required: the error is swallowed, the step-up
        // dialog is shown, and a Forbidden wrapper with no messages is returned so callers can
        // tell it apart from an empty thread.
        if (response.Status?.HttpCode == 403 && response.Status?.SubCode == 8)
        {
            await HandleResponseIgnoreError(response);
            await ThreadSubscriptionInfoViewModel.ShowStepUpDialog();

            return new MessagesInThreadWrapperDto()
            {
                Forbidden = true
            };
        }

        // For any other outcome, errors are shown, and the heavy-loading handler carries a
        // buffer-exceeded text for that case.
        await HandleResponseShowError(response, new HeavyLoadingErrorHandler(I18NPortable.Extensions.Translate("MESSAGE_THREAD_BUFFER_EXCEED_ERROR")));
        return new MessagesInThreadWrapperDto()
        {
            MessagesInThread = response?.Data
        };
        
    }

    /// <summary>
    /// The raw response is returned, so callers can check Success and paging data themselves.
    /// </summary>
    public async Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadList(GetThreadListArguments arguments, CancellationToken ctoken)
    {
        var response = await Service.GetThreadList(arguments, ctoken);
        await HandleResponseShowError(response);

        // Only a successful load of the first page bumps the stored counter, so loading pages 1, 2
        // and so on does not count again.
        if (arguments.Page == 0 && response.Success)
        {
            SecureStorageManager.IncrementCountMessageModule();
        }

        return response;
    }

    public async Task<MessageThreadSubscription> GetThreadById(long threadId, long? commonInboxId = null, long? folderId = null)
    {
        // The single-thread lookup reuses the thread-list argument type, built from the thread id
        // plus the optional inbox and folder.
        var arguments = new GetThreadListArguments(threadId, commonInboxId, folderId);
        var response = await Service.GetThreadById(arguments);

        // This must happen before handling so the shown error reads as "thread not found" instead
        // of the backend text.
        SetThreadNotAvailableErrorMessage(response);

        await HandleResponseShowError(response);
        return response?.Data;
    }

    private void SetThreadNotAvailableErrorMessage(AulaServiceResponse response)
    {
        // Both 404 and 403 are mapped to the same not-found message.
        if (new List<int>() { 404, 403 }.Contains(response.Status.HttpCode))
        {
            response.SetManualErrorMessage(I18NPortable.Extensions.Translate("THREAD_NOT_FOUND_ERROR_MESSAGE"));
        }
    }

    /// <summary>
    /// LeaveThreads is the replacement; both show the same success toast.
    /// </summary>
    [Obsolete("use LeaveThreads")]
    public async Task<bool> LeaveThread(LeaveThreadArguments arguments)
    {
        var response = await Service.LeaveThread(arguments);
        
        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_LEAVE_THREAD")));

        return response?.Data ?? false;
    }

    public async Task<bool> LeaveThreads(LeaveThreadsRequest request)
    {
        var response = await Service.LeaveThreads(request);

        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_LEAVE_THREAD")));

        return response?.Data ?? false;
    }

    public async Task<bool> SetThreadMarked(MarkThreadsRequest arguments)
    {
        var response = await Service.SetThreadMarked(arguments);
        await HandleResponseShowError(response);

        return response?.Data ?? false;
    }

    public async Task<List<MessageViewModel>> ReplyToThread(ReplyMessageArgument replyMessage)
    {
        var response = await Service.ReplyToThread(replyMessage);

        // Two rewrites run in turn, one for blocked channels and one for blocked communication, so
        // either case gets its own message before handling.
        SetMessageIfBlockedChannels(response);
        SetMessageIfBlockCommunication(response);

        await HandleResponseShowError(response);
        
        // Null is returned both for a failed call and for an empty message list, and in either
        // case no change is broadcast.
        if (response?.Data == null || !response.Data.Any())
        {
            return null;
        }

        // Other views are told the thread changed, identified by its thread id and bundle id.
        SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(replyMessage.ThreadId, replyMessage.BundleId));

        return response.Data.Select(m => new MessageViewModel(m)).ToList();
    }

    public async Task<bool> SetAutoReply(AutoReplyEditViewModel newAutoReply)
    {
        var response = await Service.SetAutoReply(newAutoReply.ToSetAutoReplyArguments());
        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_AUTOREPLY_CREATED")));

        return response?.Data ?? false;
    }

    /// <summary>
    /// Errors are ignored here, so marking a message as read never shows an error, and callers get
    /// the raw response.
    /// </summary>
    public async Task<AulaServiceResponse<bool>> SetLastReadMessage(SetLastMessageRequestArguments arguments)
    {
        var response = await Service.SetLastReadMessage(arguments);

        await HandleResponseIgnoreError(response);
        return response;
    }

    /// <summary>
    /// Starts a new message-thread with the given recipients. The thread can
    /// be resumed by sending more messages to the returned thread id.
    /// </summary>
    /// <param name="arguments">Arguments.</param>
    /// <returns>The new thread.</returns>
    public async Task<CreateThreadServiceResult> StartNewThread(StartNewThreadRequestArguments arguments)
    {
        // ThreadId comes from the nested Data.Data and stays null when the response carries no id,
        // while Success mirrors the response flag.
        var result = new CreateThreadServiceResult();
        var idWrapper = await Service.StartNewThread(arguments);

        result.ThreadId = idWrapper?.Data?.Data;
        result.Success = idWrapper.Success;

        SetMessageIfBlockedChannels(idWrapper);
        SetMessageIfBlockCommunication(idWrapper);

        // The plural toast is used when there are more than one BCC recipient, or at least one BCC
        // plus any normal recipient. For example, 1 BCC and 0 recipients gives the single text, 1
        // BCC and 2 recipients gives MULTI, and 0 BCC and 5 recipients gives the single text.
        var message = arguments.BccRecipients.Count() > 1 || (arguments.BccRecipients.Any() && arguments.Recipients.Any())
                    ? I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_CREATE_MULTI")
                    : I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_CREATE");

        await HandleResponseShowError(idWrapper, new SuccessToastServiceHandler(message));


        // Assumes new thread was created, if this point has been reached.
        // If an error occurred the thread will be null, otherwise not.
        return result;
    }

    /// <summary>
    /// Same pattern as StartNewThread: an id-carrying result, then the two error rewrites, then a
    /// toast.
    /// </summary>
    public async Task<CreateThreadServiceResult> ReplyInNewThread(ForwardThreadRequestArguments arguments)
    {
        var result = new CreateThreadServiceResult();
        var idWrapper = await Service.ReplyInNewThread(arguments);

        result.ThreadId = idWrapper?.Data?.Data;
        result.Success = idWrapper.Success;

        SetMessageIfBlockedChannels(idWrapper);
        SetMessageIfBlockCommunication(idWrapper);

        await HandleResponseShowError(idWrapper, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_RESPOND_SINGLE_MESSAGE")));

        // Assumes new thread was created, if this point has been reached.
        // If an error occurred the thread will be null, otherwise not.
        return result;
    }

    /// <summary>
    /// Same pattern again, with the forward success toast.
    /// </summary>
    public async Task<CreateThreadServiceResult> ForwardThreadSingle(ForwardThreadRequestArguments arguments)
    {
        var result = new CreateThreadServiceResult();
        var idWrapper = await Service.ForwardThread(arguments);

        result.ThreadId = idWrapper?.Data?.Data;
        result.Success = idWrapper.Success;

        SetMessageIfBlockedChannels(idWrapper);
        SetMessageIfBlockCommunication(idWrapper);

        await HandleResponseShowError(idWrapper, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_FORWARD")));

        // Assumes new thread was created, if this point has been reached.
        // If an error occurred the thread will be null, otherwise not.
        return result;
    }

    /// <summary>
    /// Backend error codes 10 and 30 both map to the same block-communication message. Other codes
    /// leave the response untouched.
    /// </summary>
    private void SetMessageIfBlockCommunication(AulaServiceResponse response)
    {
        if (response.Status.BackendErrorCode == 10)
        {
            response.SetManualErrorMessage(I18NPortable.Extensions.Translate("MESSAGE_BLOCK_COMMUNICATION"));
        }

        if (response.Status.BackendErrorCode == 30)
        {
            response.SetManualErrorMessage(I18NPortable.Extensions.Translate("MESSAGE_BLOCK_COMMUNICATION"));
        }
    }
    public async Task<AulaServiceResponse<bool>> ChangeThreadSensitive(Models.MessageThreads.Argument.SetSensitivityLevelRequest request, bool showToast = true)
    {
        var response = await Service.SetSensitiveLevel(request);
        // Only level 3 counts as sensitive; any other level picks the unmark text.
        var isSensitive = request.SensitivityLevel == 3;

        // The list stays empty when showToast is false, so errors are still shown without a
        // success toast.
        List<IServiceHandler> handlers = new List<IServiceHandler>();
        if (showToast)
        {
            var message = isSensitive
                ? "SUCCESS_TOAST_MESSAGES_MARK_AS_SENSITIVE"
                : "SUCCESS_TOAST_MESSAGES_UNMARK_AS_SENSITIVE";

            handlers.Add(new SuccessToastServiceHandler(I18NPortable.Extensions.Translate(message)));
        }

        await HandleResponseShowError(response, handlers.ToArray());
        // The change is broadcast only when the backend returns true.
        if (response?.Data ?? false)
        {
            SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(request.ThreadId, request.BundleId));
        }

        return response;
    }

    /// <summary>
    /// Use it to set the message if there are blocked channels on the response
    /// </summary>
    /// <param name="response">The response to analyze</param>
    private void SetMessageIfBlockedChannels(AulaServiceResponse response)
    {
        // The text is replaced only for a failed response with HTTP 401 or 403 and sub-code 5.
        if (!response.Success)
        {
            if (response.Status.HttpCode == 401 || response.Status.HttpCode == 403)
            {
                if (response.Status?.SubCode == 5)
                {
                    response.SetManualErrorMessage(I18NPortable.Extensions.Translate("WARNING_THE_COMMUNICATION_CHANNEL_IS_BLOCKED"));
                }
            }
        }
    }
    public async Task<List<BlockedUsersByChannelDTO>> CheckRecipientsForBlockedChannels(long senderInstId, IEnumerable<long> recipientInstitutionProfileIds, IEnumerable<long> otpInboxIds)
    {
        // Both blocked-channel checks share one service call. This one sends an empty group list.
        var response = await Service.CheckRecipientsForBlockedChannels(senderInstId, recipientInstitutionProfileIds, new List<SharedWithGroupRequest>(), otpInboxIds);
        await HandleResponseShowError(response);
        return response?.Data;
    }

    public async Task<List<BlockedUsersByChannelDTO>> CheckGroupRecipientsForBlockedChannels(long senderInstId, IEnumerable<SharedWithGroupRequest> groupSharings)
    {
        // The group variant sends empty profile and inbox id lists, so only the group sharings are
        // checked.
        var response = await Service.CheckRecipientsForBlockedChannels(senderInstId, new List<long>(), groupSharings, new List<long>());
        await HandleResponseShowError(response);
        return response?.Data;
    }

    public async Task<bool> AttachMessagesToSecureDocument(AttachMessagesToSecureDocumentRequest request)
    {
        var response = await Service.AttachMessagesToSecureDocument(request);

        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("SUCCESS_TOAST_MESSAGES_ATTACH_TO_SECURE_FILE")));

        return response?.Data ?? false;
    }

    public async Task<bool> SetMessageThreadsSubscriptionStatus(Models.MessageThreads.Argument.UpdateMessageThreadsSubscriptionStatusRequest request)
    {
        var response = await Service.SetMessageThreadsSubscriptionStatus(request);
        await HandleResponseShowError(response);
        return response?.Data ?? false;
    }

    /// <summary>
    /// Like GetThreadList, this returns the raw response after errors are shown, but it updates no
    /// counter.
    /// </summary>
    public async Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadsInBundleList(GetThreadsInBundleArguments arguments, CancellationToken ctoken)
    {
        var response = await Service.GetThreadsInBundleList(arguments, ctoken);
        await HandleResponseShowError(response);

        return response;
    }

    public async Task<DeleteMessageDto> DeleteMessage(DeleteMessageRequest request)
    {
        var response = await Service.DeleteMessage(request);
        await HandleResponseShowError(response);

        return response?.Data;
    }

    public async Task<Models.Messages.MessageDto> EditMessage(EditMessageRequest request)
    {
        var response = await Service.EditMessage(request);
        await HandleResponseShowError(response);

        // The thread-change broadcast comes after the handling call and does not depend on
        // response.Data.
        SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(request.ThreadId, request.BundleId));

        return response?.Data;
    }
        public async Task<long> SendEventReminder(SendEventReminderRequest request)
    {
        var response = await Service.SendEventReminder(request);

        SetMessageIfBlockedChannels(response);

        await HandleResponseShowError(response, new SuccessToastServiceHandler(I18NPortable.Extensions.Translate("CALENDAR_SEND_REMINDER_SUCCESS_TOAST")));

        // -1 marks a response without an id.
        return response?.Data?.Data ?? -1;
    }


    public async Task<(GetMessageInfoLightDto messageModel, bool success)> GetMessageInfoLight(GetMessageInfoLightRequest request)
    {
        var response = await Service.GetMessageInfoLight(request);
        // This uses the same step-up rule as GetMessageList, returning (null, false) in that case.
        if (response.Status?.HttpCode == 403 && response.Status?.SubCode == 8)
        {
            await HandleResponseIgnoreError(response);
            await ThreadSubscriptionInfoViewModel.ShowStepUpDialog();

            return (null, false);
        }

        await HandleResponseShowError(response);

        // The flag is true on every other path, even after an error has been shown, so it only
        // tells whether step-up was required.
        return (response?.Data, true);
    }
}

/// <summary>
/// Holds the result of GetMessageList. On the step-up path, Forbidden is true and MessagesInThread
/// is left null.
/// </summary>
public class MessagesInThreadWrapperDto
{
    public MessagesInThreadDto MessagesInThread { get; set; }

    public bool Forbidden { get; set; } = false;
}
