using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Droid.Activities.CreateMessage;
using TellaRa.Droid.Activities.Messages.MessageFolder;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Messages;
using TellaRa.Enums.Messages.ThreadDetails;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.Utils;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.Droid.Activities.Messages.MessageThread
{
    /// <summary>
    /// One open thread: its messages, a reply field that also edits a chosen message of the user,
    /// and the choice of messages to export to a secure document. Shown in MessageThreadActivity,
    /// or beside the thread list on tablets.
    /// </summary>
    public class MessageThreadFragment : AulaBaseFragment, ViewAttachmentControl.IViewAttachmentDelegate
    {
        private ThreadSubscriptionInfoViewModel _threadSubscriptionInfo;
        private MessageThreadAdapter _adapter;
        private TextView _subject;
        private EditText _replyEditor;
        private Button _sendButton;
        private ProgressBar _pbLoading;
        private ViewGroup _exportBar;
        private Button _exportButton;
        private ImageButton _moreButton;
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public MessageListViewModel MessageListViewModel { get; private set; }

        public RecyclerView ThreadRecycler { get; private set; }

        public bool IsPrimaryThread { get; set; }

        /// <summary>
        /// True until the first row of the list is bound.
        /// </summary>
        public bool FirstCellLoaded { get; set; } = true;

        /// <summary>
        /// The thread info and its message list view model are set only here, so the fragment has
        /// to be created through this method.
        /// </summary>
        public static MessageThreadFragment NewInstance(ThreadSubscriptionInfoViewModel threadSubscriptionInfo)
        {
            return new MessageThreadFragment
            {
                _threadSubscriptionInfo = threadSubscriptionInfo,
                MessageListViewModel = new MessageListViewModel(threadSubscriptionInfo)
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FragmentMessageThread, container, false);
            _subject = view.FindViewById<TextView>(Resource.Id.tvThreadSubject);
            ThreadRecycler = view.FindViewById<RecyclerView>(Resource.Id.rvThreadMessages);
            _replyEditor = view.FindViewById<EditText>(Resource.Id.etThreadReply);
            _sendButton = view.FindViewById<Button>(Resource.Id.btThreadSend);
            _pbLoading = view.FindViewById<ProgressBar>(Resource.Id.pbLoading);
            _exportBar = view.FindViewById<ViewGroup>(Resource.Id.llThreadExport);
            _exportButton = view.FindViewById<Button>(Resource.Id.btThreadExport);
            _moreButton = view.FindViewById<ImageButton>(Resource.Id.btThreadMore);
            _moreButton.ContentDescription = ThreadSubscriptionInfoViewModel.DROPDOWN_TXT;
            _moreButton.Click += (s, e) => _stressClickHelper.Run(ShowMoreMenu);

            // The subject shows at once from the thread info, and is set again once the messages
            // load.
            _subject.Text = _threadSubscriptionInfo?.Subject;
            _sendButton.Text = "BUTTON_SEND".Translate();
            _exportButton.Text = ExportMessageToDocumentViewModel.PROCEED_BTN_TEXT;

            _adapter = new MessageThreadAdapter(this, _threadSubscriptionInfo, false);
            ThreadRecycler.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            ThreadRecycler.SetAdapter(_adapter);
            _adapter.RegisterAdapterDataObserver(new MessageThreadDataAdapterObserver(ThreadRecycler));

            _sendButton.Click += (s, e) => _stressClickHelper.Run(async () => await SendOrSaveEdit());
            // The export bar takes the view model's export state before any message is loaded.
            SetVisibilityForExportDocument();
            LoadMessages();
            return view;
        }

        private async void LoadMessages()
        {
            var ok = await MessageListViewModel.LoadMessages();
            // If the load failed or the screen is gone, the list stays as it was.
            if (!ok || !this.CheckIfShouldContinue()) return;

            _subject.Text = _threadSubscriptionInfo.Subject;
            // Seen-by details are refreshed from the thread info after each load.
            _adapter.SetSeenByProperties(_threadSubscriptionInfo);
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The reply field sends a new reply, or, while a message is edited, saves the new text of
        /// that message.
        /// </summary>
        private async Task SendOrSaveEdit()
        {
            var text = _replyEditor.Text;
            var ok = MessageListViewModel.IsEditingMessage
                ? await MessageListViewModel.SaveEditedMessage(text)
                : await MessageListViewModel.SendReply(text);
            // On failure the typed text stays in the field, so it can be sent again.
            if (!ok || !this.CheckIfShouldContinue()) return;

            _replyEditor.Text = string.Empty;
            _adapter.NotifyDataSetChanged();
        }

        public void PopulateTextEditorForMessageEditing(MessageViewModel message)
        {
            MessageListViewModel.StartEditingMessage(message);
            // The field takes the message text with its HTML removed.
            _replyEditor.Text = HtmlUtils.StripHtml(message.Text);
            _replyEditor.RequestFocus();
        }

        /// <summary>
        /// Before OnCreateView the editor is null, and null is passed on.
        /// </summary>
        public bool HasMessageBeenEdited() => MessageListViewModel.HasMessageBeenEdited(_replyEditor?.Text);

        public void EndEditingMessage()
        {
            MessageListViewModel.EndEditingMessage();
            // This may run before the view exists, when there is no editor to clear.
            if (_replyEditor != null)
            {
                _replyEditor.Text = string.Empty;
            }
        }

        /// <summary>
        /// Leaving with an unsent reply asks whether to keep it as a draft of the thread; true lets
        /// the user leave, kept or not.
        /// </summary>
        public async Task<bool> ShowSavingDraftWarning()
        {
            var text = _replyEditor?.Text;
            // Blank text or an edit in progress offers no draft, so the text of an edit is dropped
            // on leaving.
            if (string.IsNullOrWhiteSpace(text) || MessageListViewModel.IsEditingMessage)
            {
                return true;
            }

            var keep = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "MESSAGE_SAVE_DRAFT_WARNING".Translate(),
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericNoBtnTitle
            });
            // The draft is stored per thread, bundle and common inbox. Answering no drops the
            // text.
            if (keep)
            {
                ServiceLocator.Current.GetInstance<ISQLiteMessageDraftManager>().InsertMessageDraft(new MessageDraft
                {
                    ThreadId = _threadSubscriptionInfo.ThreadId,
                    BundleId = _threadSubscriptionInfo.BundleId,
                    CommonInboxId = _threadSubscriptionInfo.CommonInboxId,
                    Message = text
                });
            }

            return true;
        }

        /// <summary>
        /// The export bar shows while messages are chosen for a secure document, and can proceed
        /// once one is chosen.
        /// </summary>
        public void SetVisibilityForExportDocument()
        {
            var export = MessageListViewModel.ExportMessageToDocViewModel;
            // This may be called before the view exists, hence the null checks.
            _exportBar?.SetVisibility(export.EnableExportingMessageToDoc);
            if (_exportButton != null)
            {
                _exportButton.Enabled = export.CanSend;
            }
        }

        /// <summary>
        /// Answers one message of the thread in a new thread to its sender.
        /// </summary>
        public void RespondToSingleMessage(MessageViewModel message)
        {
            var model = _threadSubscriptionInfo.GetMessageFormViewModel();
            model.FormType = MessageFormType.ReplyInThread;
            model.OriginalThreadId = _threadSubscriptionInfo.ThreadId;
            model.MessageToReplyId = message.Id;
            model.MessageToReply = message;
            StartActivity(CreateMessageActivity.NewIntent(Activity, model));
        }

        /// <summary>
        /// Forwards the whole thread, or only the given message when there is one.
        /// </summary>
        public Task ForwardThreadOrSingleMessageHandler(MessageViewModel message)
        {
            var model = MessageFormViewModel.CreateModelForForward(_threadSubscriptionInfo);
            if (message != null)
            {
                model.FormType = MessageFormType.ForwardSingleMessage;
                model.MessageToReplyId = message.Id;
                model.MessageToReply = message;
            }

            StartActivity(CreateMessageActivity.NewIntent(Activity, model));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The thread's actions, as the thread's view model offers them.
        /// </summary>
        private void ShowMoreMenu()
        {
            // Each action's Data picks the handler and its Text labels the row.
            var items = _threadSubscriptionInfo.GetMoreActionModels()
                .Select(action => new ActionSheetItem(action.Text, () => OnMoreAction(action.Data))).ToArray();
            AndroidActionSheet.ShowActionSheet(items, _moreButton);
        }

        private async void OnMoreAction(DropdownActionEnum action)
        {
            var thread = _threadSubscriptionInfo;
            var dialogs = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            switch (action)
            {
                case DropdownActionEnum.Forwarding:
                    // Forwarding and adding recipients are handed as callbacks to a document-link
                    // warning.
                    await thread.ShowDocumentLinkForwardWarning(() => ForwardThreadOrSingleMessageHandler(null));
                    break;
                case DropdownActionEnum.AddRecipient:
                    await thread.ShowDocumentLinkAddRecipientWarning(() => new AddRecipientsDialog(Activity, OnRecipientsChosen, thread.GetMessageFormViewModel()).Show());
                    break;
                case DropdownActionEnum.Leave:
                    // The thread closes only if the user confirms and leaving succeeds. A no skips
                    // LeaveThread.
                    if (await dialogs.Show(ThreadSubscriptionInfoViewModel.LeaveThreadConfirmBoxText) && await thread.LeaveThread()) CloseThread();
                    break;
                case DropdownActionEnum.Delete:
                    // The thread closes only if the check passes and the delete succeeds.
                    if (await thread.ShouldContinueDeleteThread(IsPrimaryThread) && await thread.DeleteThread()) CloseThread();
                    break;
                case DropdownActionEnum.MoveToFolder:
                    // Only this thread moves, and a null subscription list becomes empty in the
                    // dialog. A moved thread leaves the folder shown, so success closes the
                    // thread.
                    var dialog = new DialogAddFolder(Activity, new[] { thread.ThreadId }, thread.FolderViewModel.CurrentFolder, null, IsPrimaryThread);
                    dialog.AddSuccess += CloseThread;
                    dialog.Show();
                    break;
                default:
                    // The remaining actions are awaited requests whose result is not used. An
                    // unknown action does nothing.
                    await (action switch
                    {
                        DropdownActionEnum.ToggleMute => thread.SendMuteRequest(),
                        DropdownActionEnum.MarkAsImportant => thread.SendMarkRequest(),
                        DropdownActionEnum.ToggleReadStatus => thread.SendUpdateSubscriptionStatusRequest(),
                        DropdownActionEnum.ToggleSensitive => thread.SendChangeSensitiveRequest(),
                        _ => Task.FromResult(false)
                    });
                    break;
            }
        }

        private async void OnRecipientsChosen(object sender, MessageFormViewModel form)
        {
            if (await form.AddRecipientsToThread(_threadSubscriptionInfo.ThreadId, _threadSubscriptionInfo.CommonInboxId))
            {
                // Messages reload only after recipients were added, so the thread shows the
                // change.
                LoadMessages();
            }
        }

        /// <summary>
        /// A thread that is gone from the inbox closes its own screen; beside the list on tablets
        /// the list removes it.
        /// </summary>
        private void CloseThread()
        {
            if (Activity is MessageThreadActivity)
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// Shown while an attachment of a message is fetched.
        /// </summary>
        public void StartLoading()
        {
            _pbLoading.Visibility = ViewStates.Visible;
        }

        public void StopLoading()
        {
            _pbLoading.Visibility = ViewStates.Gone;
        }
    }
}
