/*
 * Holds the state of the message form and turns it into one service request. Every constructor
 * first creates a folder view model with no current folder. The constructor then sets the folder,
 * the author and, for a draft, the stored content. TrySendRequest works in a fixed order: it
 * validates the attributes, checks the three recipient lists for blocked communication and swaps
 * in the unblocked lists. It then uploads files, builds the request and chooses the service call
 * by FormType. Drafts are saved and deleted through a draft manager resolved from the service
 * locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums.Messages;
using TellaRa.Interfaces;
using TellaRa.Models.BlockedCommunication;
using TellaRa.Models.Common;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Argument.StartNewThread;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Models.Messages;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.Helpers;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;
using TellaRa.Utils.BlockedCommunication;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using TellaRa.ViewModels.MessageThreads;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.Message
{
    /// <summary>
    /// The form for a new thread, a forward, or a reply in a new thread: author, recipients,
    /// subject, text and attachments, with validation, the blocked-communication check, sending
    /// and drafts.
    /// </summary>
    public class MessageFormViewModel : BaseViewModel, IViewModelValidation, ICheckBlockCommuncationViewModel, IEditFormWithFileViewModel<IMetaDataFileViewModel>, IDocumentAttachmentSharingDelegate
    {
        /// <summary>
        /// Used for the blocked-communication check, thread lookup and every send call; tests can
        /// pass their own.
        /// </summary>
        private readonly IMessageServiceManager _messageServiceManager;
        /// <summary>
        /// Filled only by LoadFolderNaming; until it runs, the author picker offers institution
        /// profiles only.
        /// </summary>
        private List<MessageAuthorViewModel> _commonInboxAuthors = new List<MessageAuthorViewModel>();

        public static string TitlePlaceHolder => "MESSAGE_SUBJECT_PLACEHOLDER".Translate();
        public static string RecipientPlaceHolder => "MESSAGE_RECIPIENT_PLACEHOLDER".Translate();
        public static string MessagePlaceHolder => "MESSAGE_TEXT_PLACEHOLDER".Translate();
        public static string AuthorText => "MESSAGE_AUTHOR".Translate();
        public static string BCCText => "MESSAGE_BCC_RECIPIENTS".Translate();
        public static string AddBCCText => "MESSAGE_ADD_BCC_RECIPIENTS".Translate();
        public static string AddMoreRecipientsLabelText => "MESSAGE_ADD_MORE_RECIPIENTS".Translate();
        public string AccessSendButtonText => "MESSAGE_SEND".Translate();

        public MessageFormViewModel(IMessageServiceManager messageServiceManager = null)
        {
            _messageServiceManager = messageServiceManager ?? new MessageServiceManager();
            // The inbox is left unset here; each constructor or caller must set CurrentFolder
            // before CreateDefaultAuthor or any folder-based property is used.
            FolderViewModel = new MessageFolderViewModel(false);
        }

        /// <summary>
        /// A new thread written from the given institution, in the inbox of the given folder; in
        /// a common inbox the inbox is the author.
        /// </summary>
        public MessageFormViewModel(InstitutionViewModel institution, IMessageFolderListItem currentFolder, IMessageServiceManager messageServiceManager = null)
            : this(messageServiceManager)
        {
            Institution = institution;
            // The folder must be set before the author, because CreateDefaultAuthor decides from
            // CurrentFolder whether the inbox is the author.
            FolderViewModel.CurrentFolder = currentFolder ?? new FolderInboxHeaderItem();
            Author = CreateDefaultAuthor();
        }

        /// <summary>
        /// Reopens a saved draft.
        /// </summary>
        public MessageFormViewModel(MessageThreadDraft draft, IMessageServiceManager messageServiceManager = null) : this(messageServiceManager)
        {
            Draft = draft;
            var content = draft.ContentModel;
            // A draft without content keeps only Draft; every field stays at its default and
            // CurrentFolder stays null.
            if (content == null)
            {
                return;
            }

            FormType = content.FormType;
            Subject = content.Subject;
            Text = content.Text;
            IsSensitive = content.IsSensitive;
            StartMultipleThread = content.StartMultipleThread;
            OriginalThreadId = content.OriginalThreadId;
            MessageToReplyId = content.MessageToReplyId;
            AllowToChooseInstitutions = content.AllowToChooseInstitutions;
            AllowToChooseRecipient = content.AllowToChooseRecipient;
            ShouldShowOtherInstitutionsInMailboxForVacationRequest = content.ShouldShowOtherInstitutionsInMailboxForVacationRequest;
            // Stored recipients that cannot be mapped back come out null and are dropped.
            Recipients = MapDraftRecipients(content.Recipients);
            BCCRecipients = MapDraftRecipients(content.BCCRecipients);
            AdditionalRecipients = MapDraftRecipients(content.AdditionalRecipients);
            Author = content.Author != null ? new MessageAuthorViewModel(content.Author) : null;
            Institution = content.Institution != null ? new InstitutionViewModel(content.Institution) : null;
            MessageToReply = content.MessageToReplyId != null ? new MessageViewModel(content.MessageToReplyId, content.MessageToReplyMessage) : null;

            // The inbox is rebuilt from the stored author: a common inbox author gives that common
            // inbox, using the author id as the inbox id.
            IMessageFolderListItem inbox = Author?.IsCommonInbox == true
                ? new FolderCommonInboxHeaderItem(Author.Id, Author.InstitutionCode)
                : new FolderInboxHeaderItem();
            // Only the folder id is stored, so the restored folder row has no name; without a
            // folder id the form sits in the inbox itself.
            FolderViewModel.CurrentFolder = content.FolderId is { } folderId
                ? inbox is FolderCommonInboxHeaderItem commonInbox
                    ? new CommonInboxFolderItem(new Models.MessageThreads.Folders.Folder((int)folderId, null), commonInbox)
                    : new MessageFolderItem(new Models.MessageThreads.Folders.Folder((int)folderId, null))
                : inbox;
        }

        public static MessageFormViewModel GetModelFromDraft(MessageThreadDraft draft) => new MessageFormViewModel(draft);

        public static MessageFormViewModel CreateModelForNewThread(IMessageFolderListItem currentFolder)
        {
            var code = (currentFolder as IMessageCommonInboxListItem)?.InstitutionCode;
            // A common inbox folder picks the institution with the inbox's code. The own inbox has
            // no code, so the first institution is taken. A user with no institutions gets a null
            // institution and no default author.
            var institution = ProfileManager.Instance.GetInstitutions().FirstOrDefault(x => code != null && x.InstitutionCode == code)
                              ?? ProfileManager.Instance.GetInstitutions().FirstOrDefault();
            return new MessageFormViewModel(institution != null ? new InstitutionViewModel(institution) : null, currentFolder);
        }

        /// <summary>
        /// A forward of the whole thread: the subject is kept with a forward prefix, and the
        /// recipients are chosen anew.
        /// </summary>
        public static MessageFormViewModel CreateModelForForward(ThreadSubscriptionInfoViewModel thread)
        {
            var model = thread.GetMessageFormViewModel();
            model.FormType = MessageFormType.Forward;
            model.OriginalThreadId = thread.ThreadId;
            // For example, thread subject "Trip" becomes the translated prefix, a space, then
            // "Trip".
            model.Subject = $"{"MESSAGE_FORWARD_SUBJECT_PREFIX".Translate()} {thread.Subject}";
            model.IsSensitive = thread.IsSensitive;
            return model;
        }

        #region Form data

        /// <summary>
        /// Any type not handled by the switch in TrySendRequest is sent as a new thread.
        /// </summary>
        public MessageFormType FormType { get; set; } = MessageFormType.StartNewThread;

        /// <summary>
        /// Checked, together with the IsTrue rule on AnyRecipients, by the validation at the start
        /// of TrySendRequest.
        /// </summary>
        [Required(ErrorMessageKey = "MESSAGE_VALIDATE_SUBJECT")]
        public string Subject { get; set; }

        [Required(ErrorMessageKey = "MESSAGE_VALIDATE_TEXT")]
        public string Text { get; set; }

        public bool IsSensitive { get; set; }
        public bool StartMultipleThread { get; set; }
        public long? OriginalThreadId { get; set; }
        public string MessageToReplyId { get; set; }
        public MessageViewModel MessageToReply { get; set; }
        public bool AllowToChooseInstitutions { get; set; } = true;
        public bool AllowToChooseRecipient { get; set; } = true;
        public bool ShouldShowOtherInstitutionsInMailboxForVacationRequest { get; set; }
        public MessageAuthorViewModel Author { get; set; }
        public InstitutionViewModel Institution { get; set; }
        public MessageFolderViewModel FolderViewModel { get; set; }
        public MessageThreadDraft Draft { get; private set; }

        public List<ISearchRecipientCellData> Recipients { get; set; } = new List<ISearchRecipientCellData>();
        public List<ISearchRecipientCellData> BCCRecipients { get; set; } = new List<ISearchRecipientCellData>();
        public List<ISearchRecipientCellData> AdditionalRecipients { get; set; } = new List<ISearchRecipientCellData>();
        public List<ISearchRecipientCellData> UnblockedRecipients { get; set; } = new List<ISearchRecipientCellData>();
        public List<ISearchRecipientCellData> UnblockedBCCRecipients { get; set; } = new List<ISearchRecipientCellData>();
        public List<ISearchRecipientCellData> UnblockedAdditionalRecipients { get; set; } = new List<ISearchRecipientCellData>();

        public List<AulaFileResultViewModel> Attachments { get; set; } = new List<AulaFileResultViewModel>();
        public List<IMetaDataFileViewModel> UploadFiles { get; set; } = new List<IMetaDataFileViewModel>();

        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        /// <summary>
        /// A thread needs at least one recipient; the hidden copies count as well.
        /// </summary>
        [JsonIgnore]
        [IsTrue(ErrorMessageKey = "MESSAGE_VALIDATE_RECIPIENTS")]
        public bool AnyRecipients => !AllowToChooseRecipient || (Recipients?.Any() ?? false) || (BCCRecipients?.Any() ?? false);

        #endregion

        #region Rules

        /// <summary>
        /// ReplyAllInThread counts as a reply for the author and sensitivity rules, though
        /// PageTitle gives it the new-thread title.
        /// </summary>
        public bool IsReplyThread => FormType is MessageFormType.ReplyInThread or MessageFormType.ReplyInThreadFromAnswerOptionsButton or MessageFormType.ReplyAllInThread;
        public bool IsForward => FormType is MessageFormType.Forward or MessageFormType.ForwardSingleMessage;

        /// <summary>
        /// The institution profile that sends, or the common inbox when that is the author.
        /// </summary>
        public long SenderInstId => Author is { IsCommonInbox: false } ? Author.Id : Institution?.InstitutionProfileId ?? 0;

        /// <summary>
        /// Attachments always use the form's institution profile, even when a common inbox is the
        /// author; 0 without an institution.
        /// </summary>
        public long AttachmentInstProfileId => Institution?.InstitutionProfileId ?? 0;

        /// <summary>
        /// Hidden copies are an employee feature, and not for replies.
        /// </summary>
        public bool IsBCCEnabled => ProfileManager.Instance.IsEmployee() && !IsReplyThread;

        public bool ShouldShowAddMoreRecipients => IsReplyThread;

        public bool ShouldShowMessageToReplyTo => MessageToReply != null;

        public string MessageReplyLabel => IsForward ? "MESSAGE_FORWARDED_MESSAGE".Translate() : "MESSAGE_REPLY_TO".Translate();

        public string PageTitle => FormType switch
        {
            MessageFormType.Forward or MessageFormType.ForwardSingleMessage => "MESSAGE_FORWARD_TITLE".Translate(),
            MessageFormType.ReplyInThread or MessageFormType.ReplyInThreadFromAnswerOptionsButton => "MESSAGE_REPLY_TITLE".Translate(),
            _ => "MESSAGE_NEW_THREAD_TITLE".Translate()
        };

        /// <summary>
        /// A reply takes the sensitivity of the thread it answers, so it offers no switch.
        /// </summary>
        public bool ShouldHideSensitiveSwitch => IsReplyThread;

        /// <summary>
        /// A forward of a sensitive thread stays sensitive.
        /// </summary>

        public bool ShouldBlockRemoveSensitive => IsForward && OriginalThreadId.HasValue && IsSensitiveOriginal;

        /// <summary>
        /// Stays false until FetchMessageInfoIfNeeded reads the original thread, so
        /// ShouldBlockRemoveSensitive is false before that.
        /// </summary>
        public bool IsSensitiveOriginal { get; set; }

        /// <summary>
        /// Sensitive threads may be opened right away only by a stepped-up user.
        /// </summary>
        public bool AllowToChooseSensitive => ProfileManager.Instance.Profile?.IsSteppedUp ?? false;

        /// <summary>
        /// The author may be chosen only when there is more than one possible author and the form
        /// is not a reply.
        /// </summary>
        public bool ShouldShowAuthorPicker => !IsReplyThread && CreateListOfPossibleAuthorsFromViewModel().Count > 1;

        /// <summary>
        /// Additional recipients are not counted here, only the visible and hidden lists.
        /// </summary>
        public bool CheckIfShouldResetRecipients() => (Recipients?.Any() ?? false) || (BCCRecipients?.Any() ?? false);

        /// <summary>
        /// False when the form has no institution yet.
        /// </summary>
        public bool CheckIfCommonInboxHasDifferentInstitution(string institutionCode) =>
            Institution != null && Institution.InstitutionCode != institutionCode;

        public ConfirmBoxTexts ShowInstitutionAndPrivateWarning() => new ConfirmBoxTexts
        {
            Title = "MESSAGE_CHANGE_INSTITUTION_TITLE".Translate(),
            Description = "MESSAGE_CHANGE_INSTITUTION_RECIPIENTS_REMOVED".Translate(),
            OKBtnTxt = "OK".Translate()
        };

        /// <summary>
        /// The names come one per line under the description; a null list leaves just the
        /// description and a line break.
        /// </summary>
        public static ConfirmBoxTexts CreateMessagesWarningThatSomeUsersAreBlocked(IEnumerable<string> blockedNames) => new ConfirmBoxTexts
        {
            Title = "MESSAGE_BLOCKED_RECIPIENTS_TITLE".Translate(),
            Description = $"{"MESSAGE_BLOCKED_RECIPIENTS_DESCRIPTION".Translate()}\n{string.Join("\n", blockedNames ?? Enumerable.Empty<string>())}",
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };

        public static async Task<bool> ShowQuitDraftDialog()
        {
            // Resolves to whatever the dialog service returns for the confirm box.
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "MESSAGE_SAVE_DRAFT_QUESTION".Translate(),
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            });
        }

        #endregion

        #region Authors and institutions

        /// <summary>
        /// Any row of a common inbox, header or folder, makes that inbox the author with no
        /// institution name. Otherwise the form's institution profile is the author, and with
        /// neither the result is null.
        /// </summary>
        private MessageAuthorViewModel CreateDefaultAuthor()
        {
            if (FolderViewModel.CurrentFolder is IMessageCommonInboxListItem commonInbox)
            {
                return new MessageAuthorViewModel(commonInbox.Name, commonInbox.CommonInboxId, true, commonInbox.InstitutionCode, null);
            }
            return Institution != null ? new MessageAuthorViewModel(Institution.Name, Institution.InstitutionProfileId, false, Institution.InstitutionCode, Institution.Name) : null;
        }

        /// <summary>
        /// Loads the common inboxes the user may write from.
        /// </summary>
        public async Task LoadFolderNaming()
        {
            // Asks for the common inboxes of all of the user's institution profiles.
            var commonInboxes = await new FolderServiceManager().GetCommonInboxes(new GetCommonInboxesArguments
            {
                InstitutionProfileIds = ProfileManager.Instance.InstitutionProfileIdList.ToArray()
            });
            // Each call replaces the earlier list rather than adding to it.
            _commonInboxAuthors = commonInboxes
                .Select(x => new MessageAuthorViewModel(x.Name, x.Id, true, x.InstitutionCode, x.InstitutionName, x.CommonInboxType))
                .ToList();
        }

        /// <summary>
        /// The user's institution profiles, then the common inboxes; a reply or a common inbox form
        /// keeps its author only.
        /// </summary>
        public List<MessageAuthorViewModel> CreateListOfPossibleAuthorsFromViewModel()
        {
            // A reply without an author falls through to the full list.
            if (IsReplyThread && Author != null)
            {
                return new List<MessageAuthorViewModel> { Author };
            }
            var authors = ProfileManager.Instance.GetInstitutions()
                .Select(x => new MessageAuthorViewModel(x.Name, x.InstitutionProfileId, false, x.InstitutionCode, x.Name))
                .ToList();
            authors.AddRange(_commonInboxAuthors);
            // An author not already in the list, by MessageAuthorViewModel's equality, is appended
            // so the current choice is still offered.
            if (Author != null && !authors.Contains(Author))
            {
                authors.Add(Author);
            }
            return authors;
        }

        public InstitutionViewModel GetInstitution(string institutionCode)
        {
            var institution = ProfileManager.Instance.GetInstitutions().FirstOrDefault(x => x.InstitutionCode == institutionCode);
            // An unknown code leaves the current institution in place.
            return institution != null ? new InstitutionViewModel(institution) : Institution;
        }

        #endregion

        #region Recipients

        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientPageViewModel()
        {
            // The picker calls GetRecipientData on each search, so it always searches the form's
            // current institution.
            return SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(GetRecipientData, SearchRecipientTypeEnum.AllInDefault);
        }

        /// <summary>
        /// Recipients of the form's institution; common inboxes are offered too.
        /// </summary>
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text, CancellationToken ctoken,
            SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // The ?? binds more loosely than the |, so a null docType means profiles, groups and
            // common inboxes together. With no institution, InstCode is null.
            var parameters = new SearchRecipientParameters(text)
            {
                DocTypes = docType ?? SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile
                    | SearchRecipientParameters.SearchRecipientDocTypeEnum.Group
                    | SearchRecipientParameters.SearchRecipientDocTypeEnum.CommonInbox,
                InstCode = Institution?.InstitutionCode
            };
            return await RecipientViewModel.GetAutoCompleteGroupDatas(parameters, ctoken);
        }

        public Task SaveRecipient(List<ISearchRecipientCellData> recipients)
        {
            // Null becomes an empty list so the recipient checks never meet null; the task is
            // already completed because nothing is awaited.
            Recipients = recipients ?? new List<ISearchRecipientCellData>();
            return Task.CompletedTask;
        }

        public Task SaveBCCRecipient(List<ISearchRecipientCellData> recipients)
        {
            BCCRecipients = recipients ?? new List<ISearchRecipientCellData>();
            return Task.CompletedTask;
        }

        public Task SaveAdditionalRecipients(List<ISearchRecipientCellData> recipients)
        {
            AdditionalRecipients = recipients ?? new List<ISearchRecipientCellData>();
            return Task.CompletedTask;
        }

        private static List<ISearchRecipientCellData> MapDraftRecipients(IEnumerable<IDraftRecipient> recipients)
        {
            return (recipients ?? Enumerable.Empty<IDraftRecipient>())
                .Select(SQLiteMessageDraftHelper.MapSQLiteModelToRecipient)
                .Where(x => x != null)
                .ToList();
        }

        /// <summary>
        /// The api form of the recipients: groups and role groups are expanded to their members,
        /// common inboxes go as they are.
        /// </summary>
        private static async Task<RecipientApiModel[]> ToApiRecipients(IEnumerable<ISearchRecipientCellData> recipients)
        {
            // Common inboxes are split off first, because only the other entries go through the
            // group expansion.
            var list = recipients?.ToList() ?? new List<ISearchRecipientCellData>();
            var profiles = await BlockedCommunicationModel.GetFinalRecipientList(list.Where(x => x is not CommonInboxRecipientViewModel));
            var result = profiles.Select(p => new RecipientApiModel(p)).ToList();
            result.AddRange(list.OfType<CommonInboxRecipientViewModel>().Select(c => new RecipientApiModel(c)));
            // Duplicates, for example a profile chosen directly and also through a group, are
            // dropped by RecipientApiModel's own comparison.
            return result.Distinct().ToArray();
        }

        /// <summary>
        /// The institution profiles of all three recipient lists, groups expanded; the user's own
        /// profiles are left out.
        /// </summary>
        public async Task<List<long>> GetRecipientInstitutionProfileIds()
        {
            // All three lists are merged before expansion, with any null list treated as empty.
            var recipients = (Recipients ?? new List<ISearchRecipientCellData>())
                .Concat(BCCRecipients ?? new List<ISearchRecipientCellData>())
                .Concat(AdditionalRecipients ?? new List<ISearchRecipientCellData>());
            var apiRecipients = await ToApiRecipients(recipients);
            // For example, if expansion gives profiles 5, 7, 7 and a common inbox, and the user
            // owns 5, the result is [7].
            return apiRecipients.Where(x => x.RecipientType == RecipientApiType.InstitutionProfile
                                            && !ProfileManager.Instance.InstitutionProfileIdList.Contains(x.Id))
                .Select(x => x.Id).Distinct().ToList();
        }

        /// <summary>
        /// Adds the chosen recipients to an existing thread.
        /// </summary>
        public async Task<bool> AddRecipientsToThread(long threadId, long? commonInboxId)
        {
            // Only the visible recipients are added; hidden and additional recipients are not sent
            // here.
            return await _messageServiceManager.AddRecipientsToThread(new AddRecipientArguments
            {
                ThreadId = threadId,
                Recipients = (await ToApiRecipients(Recipients)).ToList(),
                CommonInboxId = commonInboxId
            });
        }

        #endregion

        #region Sending

        /// <summary>
        /// Not needed for a new thread; a form built from a message of an existing thread needs
        /// that thread to still be there.
        /// </summary>
        public async Task<bool> FetchMessageInfoIfNeeded()
        {
            // True means there is nothing to check, so the caller can go on.
            if (!OriginalThreadId.HasValue || !FormType.IsTypeRelatedToMessageFromOriginalThread())
            {
                return true;
            }
            var thread = await GetThreadById(OriginalThreadId.Value);
            if (thread == null)
            {
                // False signals that the original thread could not be read.
                return false;
            }
            IsSensitiveOriginal = thread.Sensitive;
            // Sensitivity can only be switched on here: a sensitive original forces it, and a form
            // already sensitive stays so.
            IsSensitive = IsSensitive || thread.Sensitive;
            return true;
        }

        public Task<MessageThreadSubscription> GetThreadById(long threadId)
        {
            // The thread is looked up in the form's current inbox and folder.
            return _messageServiceManager.GetThreadById(threadId, FolderViewModel?.CurrentCommonInboxId, FolderViewModel?.FolderIdOfCurrentFolder);
        }

        /// <summary>
        /// Validates, checks every recipient list for blocked communication, uploads the files and
        /// sends. Null when the form is not valid or the user stopped at a blocked warning.
        /// </summary>
        public async Task<CreateThreadServiceResult> TrySendRequest(IProcessingDelegate processingDelegate)
        {
            // Covers the Required rules on Subject and Text and the IsTrue rule on AnyRecipients.
            var validation = await ValidatorManager.Validate(this);
            if (!validation.Success)
            {
                return null;
            }

            var blockedHelper = new BlockedCommunicationHelper(_messageServiceManager);
            // The checks run one after another and stop at the first that is not true, so a null
            // result also stops sending. Hidden and additional lists are checked only after the
            // visible list passes.
            if (await blockedHelper.CheckRecipientsForBlockedChannels(this) != true
                || await blockedHelper.CheckRecipientsForBlockedChannels(this, BCCRecipients, CreateMessagesWarningThatSomeUsersAreBlocked, isBcc: true) != true
                || await blockedHelper.CheckRecipientsForBlockedChannels(this, AdditionalRecipients, CreateMessagesWarningThatSomeUsersAreBlocked, isAdditional: true) != true)
            {
                return null;
            }

            // From here on the form sends the Unblocked lists. They are not filled in this class,
            // so they must have been set by the checks above or by a caller; otherwise the
            // recipients become empty.
            Recipients = UnblockedRecipients;
            BCCRecipients = UnblockedBCCRecipients;
            AdditionalRecipients = UnblockedAdditionalRecipients;

            // The upload hands back the ids of the kept attachments and of the new files.
            var allAttachmentIds = (await Utils.UploadFilesV2(this, processingDelegate: processingDelegate))?.ToArray();

            // Without an author, the form's institution profile is the creator, and a null profile
            // id is passed on as it is.
            var creator = Author != null ? new RecipientApiModel(Author) : new RecipientApiModel(Institution?.InstitutionProfileId, false);
            // Additional recipients travel with the visible ones in Recipients; only the hidden
            // list goes in BccRecipients.
            var arguments = new ForwardThreadRequestArguments
            {
                Message = new MessageContentRequest(Text, allAttachmentIds),
                Subject = Subject,
                Recipients = await ToApiRecipients(Recipients.Concat(AdditionalRecipients)),
                BccRecipients = await ToApiRecipients(BCCRecipients),
                Sensitive = IsSensitive,
                Creator = creator
            };

            // A forward or reply without OriginalThreadId, and ReplyAllInThread, reach the default
            // and start a new thread.
            switch (FormType)
            {
                case MessageFormType.Forward when OriginalThreadId.HasValue:
                    arguments.ForwardInfo = ForwardInfoRequestArguments.ToForwardInfo(OriginalThreadId.Value);
                    return await _messageServiceManager.ForwardThreadSingle(arguments);
                case MessageFormType.ForwardSingleMessage when OriginalThreadId.HasValue:
                    // A single-message forward also names the message, taken from
                    // MessageToReplyId.
                    arguments.ForwardInfo = ForwardInfoRequestArguments.ToForwardSingleMessage(OriginalThreadId.Value, MessageToReplyId);
                    return await _messageServiceManager.ForwardThreadSingle(arguments);
                case MessageFormType.ReplyInThread or MessageFormType.ReplyInThreadFromAnswerOptionsButton when OriginalThreadId.HasValue:
                    // With a message id the reply points at that message; otherwise it points at
                    // the thread's creator.
                    arguments.ForwardInfo = MessageToReplyId != null
                        ? ForwardInfoRequestArguments.ToReplyToMessage(OriginalThreadId.Value, MessageToReplyId)
                        : ForwardInfoRequestArguments.ToReplyToThreadCreator(OriginalThreadId.Value);
                    return await _messageServiceManager.ReplyInNewThread(arguments);
                default:
                    return await _messageServiceManager.StartNewThread(arguments);
            }
        }

        #endregion

        #region Drafts

        /// <summary>
        /// Resolved on every use rather than stored.
        /// </summary>
        private static ISQLiteMessageThreadDraftManager DraftManager => ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>();

        /// <summary>
        /// Stores the form as a draft, or updates the draft it came from.
        /// </summary>
        public Task SaveDraft()
        {
            // The first save creates a new draft; later saves reuse the same object, so one form
            // keeps one draft.
            var draft = Draft ?? new MessageThreadDraft();
            draft.ContentModel = new MessageThreadDraftContent(this);
            // Local time in the round-trip "o" format.
            draft.TimeStamp = DateTime.Now.ToString("o");
            if (Draft == null)
            {
                // The new draft is kept, so the next save updates it instead of inserting a second
                // one.
                DraftManager.InsertNewMessageDraft(draft);
                Draft = draft;
            }
            else
            {
                DraftManager.UpdateNewMessageDraft(draft);
            }
            return Task.CompletedTask;
        }

        public void DeleteDraft()
        {
            if (Draft == null)
            {
                return;
            }
            DraftManager.DeleteNewMessageDraft(Draft);
            // Clearing Draft makes a later SaveDraft insert a fresh draft.
            Draft = null;
        }

        #endregion
    }
}
