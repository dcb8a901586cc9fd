using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.Models.Calendar;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Argument.GetMessages;
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.Models.Messages;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.ServiceManagers.Interfaces
{
    /// <summary>
    /// Calls for message threads: listing, replying, moving, leaving, auto replies and
    /// communication block checks.
    /// </summary>
    public interface IMessageServiceManager
    {
        /// <summary>
        /// Add a recipients to an existing thread
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        Task<bool> AddRecipientsToThread(AddRecipientArguments arguments);

        /// <summary>
        /// Turn notifications on or off for a message thread
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        Task<bool> SetThreadMuted(MuteThreadRequestArguments arguments);

        /// <summary>
        /// Deletes the auto reply. showToast controls whether the user sees a confirmation.
        /// </summary>
        Task<bool> DeleteAutoReply(long autoReplyId, bool showToast = true);

        /// <summary>
        /// Marks several threads inactive for the user and moving them from inbox to a folder if necessary
        /// </summary>
        /// <param name="leaveThreadsRequest"></param>
        /// <param name="moveThreadsToFolderRequest"></param>
        /// <returns><b>True</b> if the desired output state was achieved</returns>
        Task<bool> SoftDeleteThreads(LeaveThreadsRequest leaveThreadsRequest, MoveThreadsToFolderRequestArguments moveThreadsToFolderRequest);

        /// <summary>
        /// Only shared inbox. Deletes the thread for all in the shared inbox.
        /// </summary>
        Task<bool> DeleteThreads(DeleteThreadArguments arguments);

        /// <summary>
        /// Gets the autoreply object. Empty if none has been set.
        /// </summary>
        /// <returns>The autoreply from the service</returns>
        Task<AutoReplyEditViewModel> GetAutoReply();

        /// <summary>
        /// Retrieves a list of messages from a thread id from the backend
        /// </summary>
        /// <param name="arguments">Arguments for getting a list of messages for a thread</param>
        /// <returns>Returns loaded message list</returns>
        Task<MessagesInThreadWrapperDto> GetMessageList(GetMessagesForThreadArguments arguments);

        /// <summary>
        /// Gets a list of threads
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="ctoken"></param>
        /// <returns></returns>
        Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadList(GetThreadListArguments arguments, CancellationToken ctoken);
        /// <summary>
        /// Restive a single thread by id
        /// </summary>
        /// <param name="threadId">The id of the thread to retrieve</param>
        /// <param name="commonInboxId">Only used if the thread is in the shared inbox</param>
        /// <param name="folderId">If the thread is in a custom folder this has to be the id of the custom folder (optional)</param>
        Task<MessageThreadSubscription> GetThreadById(long threadId, long? commonInboxId = default, long? folderId = default);

        /// <summary>
        /// Leave the given thread
        /// </summary>
        Task<bool> LeaveThread(LeaveThreadArguments arguments);

        /// <summary>
        /// Marks several threads inactive for the specified users and searching by email
        /// </summary>
        /// <param name="request"></param>
        /// <returns><b>True</b> if the desired output state was achieved</returns>
        Task<bool> LeaveThreads(LeaveThreadsRequest request);

        /// <summary>
        /// Call the webservice to mark the given thread as read
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        Task<bool> SetThreadMarked(MarkThreadsRequest arguments);

        /// <summary>
        /// Adds a message to the thread with the given id
        /// </summary>
        /// <returns>A list of message object the user is able to view</returns>
        Task<List<MessageViewModel>> ReplyToThread(ReplyMessageArgument replyMessage);

        /// <summary>
        /// Sends the autoreply object.
        /// </summary>
        /// <param name="newAutoReply">The autoreply being sent to the service</param>
        /// <returns>If the autoreply was sent successfully or not</returns>
        Task<bool> SetAutoReply(AutoReplyEditViewModel newAutoReply);

        /// <summary>
        /// Update the last read message id for a user
        /// </summary>
        /// <param name="arguments"></param>
        Task<AulaServiceResponse<bool>> SetLastReadMessage(SetLastMessageRequestArguments arguments);

        /// <summary>
        /// Start a new thread and send the given message
        /// </summary>
        Task<CreateThreadServiceResult> StartNewThread(StartNewThreadRequestArguments arguments);

        /// <summary>
        /// Forward a thread to another recipient
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        Task<CreateThreadServiceResult> ReplyInNewThread(ForwardThreadRequestArguments arguments);

        /// <summary>
        /// Forward a thread to one recipient.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        Task<CreateThreadServiceResult> ForwardThreadSingle(ForwardThreadRequestArguments arguments);

        /// <summary>
        /// Sets a new sensitivity level on a thread
        /// </summary>
        Task<AulaServiceResponse<bool>> ChangeThreadSensitive(SetSensitivityLevelRequest request, bool showToast = true);

        /// <summary>
        /// Sends a request to the backend to check for communication block for any given recipient
        /// </summary>
        /// <param name="senderInstId"></param>
        /// <param name="recipientInstitutionProfileIds"></param>
        /// <param name="otpInboxIds"></param>
        /// <returns>
        /// Returns list of blocked recipients. 
        /// Each recipient is a class with a property to show how many block had
        /// </returns>
        Task<List<BlockedUsersByChannelDTO>> CheckRecipientsForBlockedChannels(
            long senderInstId,
            IEnumerable<long> recipientInstitutionProfileIds, IEnumerable<long> otpInboxIds);

        /// <summary>
        /// Sends a request to the backend to check for communication block for any given recipient
        /// </summary>
        /// <param name="senderInstId"></param>
        /// <param name="groupSharings"></param>
        /// <returns>
        /// Returns list of blocked recipients. 
        /// Each recipient is a class with a property to show how many block had
        /// </returns>
        Task<List<BlockedUsersByChannelDTO>> CheckGroupRecipientsForBlockedChannels(
            long senderInstId,
            IEnumerable<SharedWithGroupRequest> groupSharings);

        /// <summary>
        /// Sends a request to the backend to send an event's notification to different users
        /// </summary>
        /// <param name="request"></param>
        /// <returns>
        /// Returns MessageThreadId given by the backend. Zero is returned unsuccessful operations
        /// </returns>
        Task<long> SendEventReminder(SendEventReminderRequest request);

        ///<summary>
        /// Retrieves information about a specific thread message.
        /// Set the request.IncludeParticipants to true to fetch more about the users participating in the thread message.
        ///</summary>
        Task<(GetMessageInfoLightDto messageModel, bool success)> GetMessageInfoLight(GetMessageInfoLightRequest request);
    }
}
