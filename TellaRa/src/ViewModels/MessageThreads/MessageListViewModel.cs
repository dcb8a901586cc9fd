using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.Common;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.GetMessages;
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.MessageThreads
{
    /// <summary>
    /// The messages of one open thread, the message being edited in the reply field, and the
    /// choice of messages to export to a secure document.
    /// </summary>
    public class MessageListViewModel
    {
        private readonly MessageServiceManager _messageServiceManager;
        private int _page;

        public MessageListViewModel(ThreadSubscriptionInfoViewModel threadSubscriptionInfo) : this(threadSubscriptionInfo, new MessageServiceManager())
        {
        }

        public MessageListViewModel(ThreadSubscriptionInfoViewModel threadSubscriptionInfo, MessageServiceManager messageServiceManager)
        {
            ThreadSubscriptionInfo = threadSubscriptionInfo;
            _messageServiceManager = messageServiceManager;
        }

        public ThreadSubscriptionInfoViewModel ThreadSubscriptionInfo { get; }

        public List<MessageViewModel> Messages { get; } = new List<MessageViewModel>();

        public ExportMessageToDocumentViewModel ExportMessageToDocViewModel { get; } = new ExportMessageToDocumentViewModel();

        public bool MoreMessagesExist { get; private set; }

        public MessageViewModel EditingMessage { get; private set; }

        public bool IsEditingMessage => EditingMessage != null;

        /// <summary>
        /// Reads the next page of the thread's messages; the first page replaces the list. Gives
        /// false when the thread could not be read.
        /// </summary>
        public async Task<bool> LoadMessages(bool isLoadingMore = false)
        {
            _page = isLoadingMore ? _page + 1 : 0;
            var arguments = new GetMessagesForThreadArguments(ThreadSubscriptionInfo.ThreadId, _page)
            {
                CommonInboxId = ThreadSubscriptionInfo.CommonInboxId
            };
            var result = await _messageServiceManager.GetMessageList(arguments);
            var data = result?.MessagesInThread;
            if (data == null)
            {
                return false;
            }

            if (!isLoadingMore)
            {
                Messages.Clear();
                ThreadSubscriptionInfo.BindAdditionalInfo(data);
            }

            Messages.AddRange((data.Messages ?? new List<Models.Messages.MessageDto>())
                .Select(message => new MessageViewModel(message, data.ThreadCreator, ThreadSubscriptionInfo)));
            MoreMessagesExist = data.MoreMessagesExist;
            return true;
        }

        /// <summary>
        /// Sends a reply to the thread and adds the messages the server gives back to the list.
        /// </summary>
        public async Task<bool> SendReply(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            var replies = await _messageServiceManager.ReplyToThread(new ReplyMessageArgument(ThreadSubscriptionInfo.ThreadId,
                new MessageContentRequest(text), ThreadSubscriptionInfo.CommonInboxId, ThreadSubscriptionInfo.BundleId));
            if (replies == null)
            {
                return false;
            }

            replies.ForEach(reply => reply.CurrentThreadSubscription = ThreadSubscriptionInfo);
            Messages.AddRange(replies);
            return true;
        }

        public void StartEditingMessage(MessageViewModel message) => EditingMessage = message;

        public void EndEditingMessage() => EditingMessage = null;

        /// <summary>
        /// True when the reply field no longer holds the text of the message being edited, which it
        /// shows without the message's HTML.
        /// </summary>
        public bool HasMessageBeenEdited(string currentText) =>
            IsEditingMessage && (currentText ?? string.Empty) != HtmlUtils.StripHtml(EditingMessage.Text);

        /// <summary>
        /// Asks whether the changes to the message being edited may be dropped; true lets the user
        /// leave the edit.
        /// </summary>
        public Task<bool> ShowIfCancelEditingMessageWillNotBeSavedWarning()
        {
            return ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Title = ConfirmBoxTexts.GenericWarningTitle,
                Description = "MESSAGE_EDIT_CANCEL_WARNING".Translate(),
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericNoBtnTitle
            });
        }

        /// <summary>
        /// Sends the new text of the message being edited and puts the server's copy in its place;
        /// the edit ends when the server took it.
        /// </summary>
        public async Task<bool> SaveEditedMessage(string text)
        {
            if (!IsEditingMessage)
            {
                return false;
            }

            var request = new EditMessageRequest(EditingMessage.Id, ThreadSubscriptionInfo.ThreadId, new MessageContentRequest(text),
                ThreadSubscriptionInfo.CommonInboxId, ThreadSubscriptionInfo.BundleId);
            var edited = await _messageServiceManager.EditMessage(request);
            if (edited == null)
            {
                return false;
            }

            var index = Messages.IndexOf(EditingMessage);
            if (index >= 0)
            {
                Messages[index] = new MessageViewModel(edited, ThreadSubscriptionInfo.ThreadCreator, ThreadSubscriptionInfo);
            }

            EndEditingMessage();
            return true;
        }
    }
}
