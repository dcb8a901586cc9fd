/*
 * Maps messaging actions onto backend endpoints: thread lists, single messages, thread settings,
 * auto reply and checks on blocked channels. Arguments are sent either as they are or after
 * ToApiRequestDto or ToApiObject turns them into the request shape. Reads use Get, writes that
 * only report success use SimplePost, and writes that return data such as ids or messages use
 * Post. Only the two thread list methods take a CancellationToken.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.Models.Calendar;
using TellaRa.Models.Messages;
using TellaRa.Models.Messages.AttachMessagesToSecureDocument;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.GetMessages;
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Models.MessageThreads.AutoReply.Argument;
using TellaRa.Models.MessageThreads.AutoReply.Result;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// Messaging calls. Each method passes the server response through; errors are carried in the
    /// AulaServiceResponse and are not thrown.
    /// </summary>
    public class MessageService : SimpleService, IMessageService
    {
        /// <summary>
        /// The token goes to Get, so the caller can cancel a list load that is still running.
        /// </summary>
        public async Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadList(GetThreadListArguments arguments, CancellationToken ctoken)
        {
            return await Get<MessageThreadSubscriptionList>(Urls.GET_THREADS, arguments.ToApiRequestDto(), ctoken: ctoken);
        }

        /// <summary>
        /// Returns the same list type as GetThreadList, only from the bundle endpoint.
        /// </summary>
        public async Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadsInBundleList(GetThreadsInBundleArguments arguments, CancellationToken ctoken)
        {
            return await Get<MessageThreadSubscriptionList>(Urls.GET_THREADS_IN_BUNDLE, arguments.ToApiRequestDto(), ctoken: ctoken);
        }

        /// <summary>
        /// The thread list call limited to the one thread id; the response carries that thread, or
        /// null when the list came back empty.
        /// </summary>
        public async Task<AulaServiceResponse<MessageThreadSubscription>> GetThreadById(GetThreadListArguments arguments)
        {
            // Uses the list endpoint rather than a by-id one, and passes no cancellation token.
            var response = await Get<MessageThreadSubscriptionList>(Urls.GET_THREADS, arguments.ToApiRequestDto());
            // A null response, null Data or null Threads also yield null data; for threads [A, B]
            // the data is A.
            return CloneResponseWithData(response, response?.Data?.Threads?.FirstOrDefault());
        }

        public async Task<AulaServiceResponse<bool>> DeleteThreads(DeleteThreadArguments arguments)
        {
            return await SimplePost(Urls.DELETE_THREAD, arguments);
        }

        public async Task<AulaServiceResponse<bool>> LeaveThread(LeaveThreadArguments arguments)
        {
            return await SimplePost(Urls.LEAVE_THREAD, arguments);
        }

        public async Task<AulaServiceResponse<bool>> LeaveThreads(LeaveThreadsRequest request)
        {
            // Takes one request for several threads, unlike LeaveThread above, and uses its own
            // endpoint.
            return await SimplePost(Urls.LEAVE_THREADS, request);
        }

        public async Task<AulaServiceResponse<bool>> SetThreadMuted(MuteThreadRequestArguments arguments)
        {
            return await SimplePost(Urls.SET_THREAD_MUTED, arguments);
        }

        public async Task<AulaServiceResponse<bool>> SetSensitiveLevel(SetSensitivityLevelRequest arguments)
        {
            return await SimplePost(Urls.SET_SENSITIVITY_LEVEL, arguments);
        }

        public async Task<AulaServiceResponse<bool>> SetThreadMarked(MarkThreadsRequest arguments)
        {
            return await SimplePost(Urls.SET_THREAD_MARKED, arguments);
        }

        public async Task<AulaServiceResponse<MessagesInThreadDto>> GetMessageList(GetMessagesForThreadArguments arguments)
        {
            // Goes to the messages resource with the arguments as they are, with no
            // ToApiRequestDto step.
            return await Get<MessagesInThreadDto>(Urls.MESSAGES_RESOURCE, arguments);
        }

        public async Task<AulaServiceResponse<IdWrapperResultModel>> StartNewThread(StartNewThreadRequestArguments arguments)
        {
            // The answer is read as an IdWrapperResultModel; the reply-in-new-thread and forward
            // calls below post to this same endpoint.
            return await Post<IdWrapperResultModel>(Urls.START_NEW_THREAD, arguments);
        }

        /// <summary>
        /// A reply in a new thread is a new thread that carries the forward info of the message
        /// it answers.
        /// </summary>
        public async Task<AulaServiceResponse<IdWrapperResultModel>> ReplyInNewThread(ForwardThreadRequestArguments arguments)
        {
            return await Post<IdWrapperResultModel>(Urls.START_NEW_THREAD, arguments);
        }

        public async Task<AulaServiceResponse<IdWrapperResultModel>> ForwardThread(ForwardThreadRequestArguments arguments)
        {
            // Identical to ReplyInNewThread: same argument type, endpoint and result type.
            return await Post<IdWrapperResultModel>(Urls.START_NEW_THREAD, arguments);
        }

        public async Task<AulaServiceResponse<bool>> AddRecipientsToThread(AddRecipientArguments arguments)
        {
            // Adds to an existing thread; only success comes back.
            return await SimplePost(Urls.ADD_RECIPIENTS_TO_THREAD, arguments);
        }

        public async Task<AulaServiceResponse<List<MessageDto>>> ReplyToThread(ReplyMessageArgument argument)
        {
            // Unlike the other writes, the answer is a list of MessageDto.
            return await Post<List<MessageDto>>(Urls.REPLY_TO_THREAD, argument);
        }

        public async Task<AulaServiceResponse<bool>> SetLastReadMessage(SetLastMessageRequestArguments arguments)
        {
            return await SimplePost(Urls.SET_LAST_READ_MESSAGE, arguments);
        }

        public async Task<AulaServiceResponse<bool>> SetAutoReply(SetAutoReplyArguments setAutoReplyArguments)
        {
            return await SimplePost(Urls.SET_AUTOREPLY, setAutoReplyArguments);
        }

        public async Task<AulaServiceResponse<MessageAutoReplyResult>> GetAutoReply()
        {
            // Sent without a query object, unlike the other reads here.
            return await Get<MessageAutoReplyResult>(Urls.GET_AUTOREPLY);
        }

        public async Task<AulaServiceResponse<bool>> DeleteAutoReply(long autoReplyId)
        {
            // The id goes in the body under autoReplyId.
            return await SimplePost(Urls.DELETE_AUTOREPLY, new { autoReplyId });
        }

        public async Task<AulaServiceResponse<List<BlockedUsersByChannelDTO>>> CheckRecipientsForBlockedChannels(
            long creatorInstitutionProfileId, IEnumerable<long> recipientInstitutionProfileIds, IEnumerable<SharedWithGroupRequest> groupSharings,
            IEnumerable<long> otpInboxIds)
        {
            // Each null collection becomes an empty list, so every key is present in the body; for
            // example, recipients [1, 2] with null groups and inboxes send institutionProfileIds
            // [1, 2], groupSharings [] and otpInboxIds [].
            var request = new
            {
                creatorInstitutionProfileId,
                institutionProfileIds = recipientInstitutionProfileIds?.ToList() ?? new List<long>(),
                groupSharings = groupSharings?.ToList() ?? new List<SharedWithGroupRequest>(),
                otpInboxIds = otpInboxIds?.ToList() ?? new List<long>()
            };
            // A lookup sent as a Post, with the lists in the body.
            return await Post<List<BlockedUsersByChannelDTO>>(Urls.GET_BLOCKED_COMMUNICATION_INSTITUTION_PROFILES_AND_GROUPS, request);
        }

        public async Task<AulaServiceResponse<bool>> AttachMessagesToSecureDocument(AttachMessagesToSecureDocumentRequest request)
        {
            return await SimplePost(Urls.ATTACH_MESSAGES_TO_SECURE_DOCUMENT, request);
        }

        public async Task<AulaServiceResponse<bool>> SetMessageThreadsSubscriptionStatus(UpdateMessageThreadsSubscriptionStatusRequest request)
        {
            // The request is reshaped by ToApiObject before posting, unlike the other SimplePost
            // calls.
            return await SimplePost(Urls.UPDATE_SUBSCRIPTION_STATUS, request.ToApiObject());
        }

        public async Task<AulaServiceResponse<DeleteMessageDto>> DeleteMessage(DeleteMessageRequest request)
        {
            // Returns a DeleteMessageDto rather than a bool.
            return await Post<DeleteMessageDto>(Urls.DELETE_MESSAGE, request);
        }

        public async Task<AulaServiceResponse<MessageDto>> EditMessage(EditMessageRequest request)
        {
            // The answer is read as a MessageDto.
            return await Post<MessageDto>(Urls.EDIT_MESSAGE, request);
        }

        public async Task<AulaServiceResponse<IdWrapperResultModel>> SendEventReminder(SendEventReminderRequest request)
        {
            return await Post<IdWrapperResultModel>(Urls.SEND_EVENT_REMINDER, request);
        }

        public async Task<AulaServiceResponse<GetMessageInfoLightDto>> GetMessageInfoLight(GetMessageInfoLightRequest request)
        {
            // A read sent as a Get, with the request as its query object.
            return await Get<GetMessageInfoLightDto>(Urls.GET_MESSAGE_INFO_LIGHT, request);
        }
    }
}
