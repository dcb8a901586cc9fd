/*
 * Declares the asynchronous message-thread operations of the web layer. They cover listing and
 * fetching threads and changing thread state: delete, leave, mute, sensitivity, marking and
 * subscription status. They also cover reading, sending, editing and deleting messages, auto-reply
 * settings, event reminders and a recipient check for blocked channels. Each call declared here
 * resolves to the service response wrapper, whose data is a flag, an id wrapper, a DTO or a list.
 * Only the two thread-list calls accept a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.BlockedCommunication;
using TellaRa.Models.Common;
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
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web.Interfaces
{
	/// <summary>
	/// Extends ISimpleService, so an implementation also exposes the generic Get, Post and
	/// SimplePost helpers and the error-handling members of that contract.
	/// </summary>
	public interface IMessageService : ISimpleService
	{
		Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadList(GetThreadListArguments arguments, CancellationToken ctoken);
		Task<AulaServiceResponse<MessageThreadSubscriptionList>> GetThreadsInBundleList(GetThreadsInBundleArguments arguments, CancellationToken ctoken);
		/// <summary>
		/// Looking up a single thread reuses the thread-list argument type instead of taking a bare
		/// id.
		/// </summary>
		Task<AulaServiceResponse<MessageThreadSubscription>> GetThreadById(GetThreadListArguments arguments);
		Task<AulaServiceResponse<bool>> DeleteThreads(DeleteThreadArguments arguments);
		Task<AulaServiceResponse<bool>> LeaveThread(LeaveThreadArguments arguments);
		Task<AulaServiceResponse<bool>> LeaveThreads(LeaveThreadsRequest request);
		Task<AulaServiceResponse<bool>> SetThreadMuted(MuteThreadRequestArguments arguments);
		Task<AulaServiceResponse<bool>> SetSensitiveLevel(SetSensitivityLevelRequest arguments);
		Task<AulaServiceResponse<bool>> SetThreadMarked(MarkThreadsRequest arguments);
		Task<AulaServiceResponse<MessagesInThreadDto>> GetMessageList(GetMessagesForThreadArguments arguments);
		Task<AulaServiceResponse<IdWrapperResultModel>> StartNewThread(StartNewThreadRequestArguments arguments);
		Task<AulaServiceResponse<IdWrapperResultModel>> ReplyInNewThread(ForwardThreadRequestArguments arguments);
		Task<AulaServiceResponse<IdWrapperResultModel>> ForwardThread(ForwardThreadRequestArguments arguments);
		Task<AulaServiceResponse<bool>> AddRecipientsToThread(AddRecipientArguments arguments);
		/// <summary>
		/// Replying yields a list of message DTOs, unlike the thread-creating calls above, which
		/// return an id wrapper.
		/// </summary>
		Task<AulaServiceResponse<List<MessageDto>>> ReplyToThread(ReplyMessageArgument argument);
		Task<AulaServiceResponse<bool>> SetLastReadMessage(SetLastMessageRequestArguments arguments);
		Task<AulaServiceResponse<bool>> SetAutoReply(SetAutoReplyArguments setAutoReplyArguments);
		Task<AulaServiceResponse<MessageAutoReplyResult>> GetAutoReply();
		Task<AulaServiceResponse<bool>> DeleteAutoReply(long autoReplyId);
		/// <summary>
		/// Takes the creator's institution profile id plus recipient profile ids, group sharings
		/// and inbox ids, and returns a list of BlockedUsersByChannelDTO entries.
		/// </summary>
		Task<AulaServiceResponse<List<BlockedUsersByChannelDTO>>> CheckRecipientsForBlockedChannels(
			long creatorInstitutionProfileId, IEnumerable<long> recipientInstitutionProfileIds, IEnumerable<SharedWithGroupRequest> groupSharings,
			IEnumerable<long> otpInboxIds);
		Task<AulaServiceResponse<bool>> AttachMessagesToSecureDocument(AttachMessagesToSecureDocumentRequest request);
		Task<AulaServiceResponse<bool>> SetMessageThreadsSubscriptionStatus(UpdateMessageThreadsSubscriptionStatusRequest request);
		Task<AulaServiceResponse<DeleteMessageDto>> DeleteMessage(DeleteMessageRequest request);
		Task<AulaServiceResponse<MessageDto>> EditMessage(EditMessageRequest request);
		Task<AulaServiceResponse<IdWrapperResultModel>> SendEventReminder(SendEventReminderRequest request);
		Task<AulaServiceResponse<GetMessageInfoLightDto>> GetMessageInfoLight(GetMessageInfoLightRequest request);
	}
}
