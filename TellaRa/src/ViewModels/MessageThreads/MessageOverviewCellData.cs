/*
 * Turns one message-list row source (a thread subscription, a message search hit or a saved draft)
 * into display values, visibility flags and menu choices for a message overview cell. Each
 * constructor copies the figures it needs from its source and works out the relative date and the
 * recipient line once. The source stays in ParentObject, and most getters switch on its runtime
 * type, so title, preview, read state, draft state and cell kind are always read live from it.
 * Sensitivity and the current profile decide what text may be shown. The accessibility text is
 * built last from the other display strings.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Models.Institutions;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.Search;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData;
using TellaRa.Utils;
using TellaRa.ViewModels.Message;
using I18NPortable;

namespace TellaRa.ViewModels.MessageThreads;

public class MessageOverviewCellData
{
    public enum MessageCellDataType
    {
        FromOrigin,
        FromSearch,
        FromDraft,
        UnIdentified
    }

    public bool isFoldOutHeaderExpanded;

    /// <summary>
    /// Of the constructors, only the subscription one sets this, from the latest message's send
    /// time; it stays null for search hits and drafts.
    /// </summary>
    public DateTime? LatestMessageDate;

    public MessageOverviewCellData()
    {
    }

    /// <summary>
    /// RecipientsText is built with PrimarySubscriptionId and NumberOfBundleItems still null,
    /// because this constructor never sets them.
    /// </summary>
    public MessageOverviewCellData(SearchResultMessageMessageModuleItem searchResult, long? folderIdOfCurrentFolder) : this()
    {
        ParentObject = searchResult;

        Recipients = searchResult.Recipients;
        ExtraRecipientsCount = searchResult.ExtraRecipientsCount ?? 0;
        Creator = searchResult.Creator;

        Date = searchResult.SearchMessage?.SendDateTime != null
            ? DateUtils.GetRelativeDateText(searchResult.SearchMessage.SendDateTime, DateTime.Now)
            : string.Empty;

        RecipientsText = GenerateRecipientsString(Recipients, searchResult.MailBoxOwner, Creator);
        Checked = searchResult.SelectedInMultiEditMode;
        ThreadId = searchResult.Thread?.Id ?? 0;
        SubscriptionId = searchResult.SubscriptionId;
        IsMuted = searchResult.Muted;
        Marked = searchResult.Marked;
        // A numeric cast, so the search item's level must use the same numbers as
        // SensitivityLevel.
        SensitivityLevel = (SensitivityLevel)searchResult.SensitivityLevel;
        RelatedInstitutions = ProfileManager.GetRelatedInstitutions(searchResult.InstitutionCode);
        RelatedChildren = ProfileManager.GetRelatedChildrenProfiles(searchResult.RegardingChildren);
        MailBoxOwner = searchResult.MailBoxOwner;
        FolderId = searchResult.FolderId;
        FolderName = searchResult.FolderName;
        FolderIdOfCurrentFolder = folderIdOfCurrentFolder;
    }

    /// <summary>
    /// The bundle arguments default to a regular, unbundled thread.
    /// </summary>
    public MessageOverviewCellData(MessageThreadSubscription threadSubscription,
        BundledMessageType bundledMessageType = BundledMessageType.IsRegularMessage,
        long? bundleId = null)
    {
        ExtraRecipientsCount = threadSubscription?.ExtraRecipientsCount ?? 0;
        Recipients = threadSubscription?.Recipients;
        ParentObject = threadSubscription;

        Date = threadSubscription?.LatestMessage != null
            ? DateUtils.GetRelativeDateText(threadSubscription.LatestMessage.SendDateTime, DateTime.Now)
            : string.Empty;

        MailBoxOwner = threadSubscription.MailBoxOwner;
        Creator = threadSubscription.Creator;
        HasFile = threadSubscription.LatestMessage?.HasAttachments ?? false;
        // Subscriptions carry only a sensitive flag, so it maps to Level3 or Level2; Level2 always
        // passes SurpassedSensitiveLevel.
        SensitivityLevel = threadSubscription.Sensitive ? SensitivityLevel.Level3 : SensitivityLevel.Level2;
        IsMuted = threadSubscription.Muted;
        Marked = threadSubscription.Marked;
        ThreadId = threadSubscription.Id;
        SubscriptionId = threadSubscription.SubscriptionId;
        RelatedInstitutions = ProfileManager.GetRelatedInstitutions(threadSubscription.InstitutionCode);
        RelatedChildren = ProfileManager.GetRelatedChildrenProfiles(threadSubscription.RegardingChildren);
        // A subscription counts as a bundle header whenever it reports a bundle item count.
        IsBundledMessageHeader = threadSubscription?.NumberOfBundleItems != null;
        NumberOfBundleItems = threadSubscription?.NumberOfBundleItems;
        BundledMessageType = bundledMessageType;
        BundleId = bundleId;
        PrimarySubscriptionId = threadSubscription.PrimarySubscriptionId;
        // Runs last because GenerateRecipientsString first checks PrimarySubscriptionId,
        // NumberOfBundleItems and BundledMessageType, which must already be set.
        RecipientsText = GenerateRecipientsString(Recipients ?? [], MailBoxOwner, Creator);
        LatestMessageDate = threadSubscription.LatestMessage?.SendDateTime;
    }

    public MessageOverviewCellData(SQLiteData.MessageThreadDraft threadDraft)
    {
        // A draft with no content model leaves RecipientsText and DraftRecipients null, so
        // RecipientsCount and TotalRecipientsCount become null too.
        if (threadDraft.ContentModel != null)
        {
            var threadModel = MessageFormViewModel.GetModelFromDraft(threadDraft);
            // Visible and BCC recipients are merged, and the cell names only the first of them.
            var allRecipients = threadModel.Recipients.Concat(threadModel.BCCRecipients).ToList();
            RecipientsText = allRecipients.FirstOrDefault()?.ResultText ?? string.Empty;
            DraftRecipients = allRecipients;
            ExtraRecipientsCount = 0;
        }

        ParentObject = threadDraft;

        // An unparseable timestamp yields an empty date instead of throwing.
        Date = DateTime.TryParse(threadDraft.TimeStamp, out DateTime parsedDate)
            ? DateUtils.GetRelativeDateText(parsedDate, DateTime.Now)
            : string.Empty;
        Checked = threadDraft.SelectedInMultiEditMode;
        IsMuted = false;
        Marked = false;
    }

    private static string SensitiveMessageText => "MESSAGE_MESSAGE_SENSITIVE".Translate();

    private List<ChildProfile> RelatedChildren { get; set; } = [];

    private List<Institution> RelatedInstitutions { get; set; } = [];

    public bool IsReadOrDraft => Read || IsDraft;
    public bool IsRead => Read;

    /// <summary>
    /// Employees with more than one institution get initials badges for the related institutions.
    /// Otherwise, profiles with more than one child get child images, and everyone else gets an
    /// empty array.
    /// </summary>
    public ImageViewModel[] ImageVms =>
        ProfileManager.Instance.IsEmployee() && RelatedInstitutions != null && ProfileManager.Instance.GetInstitutions().Count > 1 ?
            RelatedInstitutions.Select(institution =>
            {
                var imageViewModel = new ImageViewModel();
                imageViewModel.InitInitials(UserUtils.InstitutionAbbreviation(institution.InstitutionCode),
                    ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
                return imageViewModel;
            }).ToArray() :
            RelatedChildren != null && ProfileManager.Instance.GetChildren().Count > 1 ?
                RelatedChildren.Select(child => new ImageViewModel(child)).ToArray() : [];

    public string FirstNotSelfRecipientString => GenerateRecipientsString(Recipients ?? [], MailBoxOwner);

    /// <summary>
    /// The order of checks matters: bundle texts win first, then the creator, then the first
    /// recipient who is not the mailbox owner.
    /// </summary>
    private string GenerateRecipientsString(MessageParticipantDto[] recipients,
        Models.MessageThreads.Argument.RecipientApiModel? currentMailboxOwner,
        MessageParticipantDto? creator = null)
    {
        if (PrimarySubscriptionId != null || BundledMessageType == BundledMessageType.PrimaryMessage)
            return "NEW_BUNDLE_CREATED_BY_YOU".Translate();
        if (PrimarySubscriptionId == null && NumberOfBundleItems != null)
            return "BCC_BUNDLE_CREATED_BY_YOU".Translate();

        // The creator's inbox id is its common inbox Id or, for other types, its ProfileId. It is
        // compared with the current user's InstitutionProfileId or ProfileId to match, so a match
        // shows the created-by-you text.
        if (creator != null)
        {
            var creatorInboxId = creator.MailBoxOwner?.RecipientType == Models.MessageThreads.Argument.RecipientApiType.CommonInbox
                ? creator.MailBoxOwner.Id
                : creator.MailBoxOwner?.ProfileId;
            return creatorInboxId == (creator?.MailBoxOwner?.RecipientType ==
                                      Models.MessageThreads.Argument.RecipientApiType.CommonInbox
                ? ProfileManager.Instance.InstitutionProfileId
                : ProfileManager.Instance.ProfileId)
                ? "NEW_MESSAGE_CREATED_BY_YOU".Translate()
                : GetRecipientsTextWithMetaData(creator);
        }

        var currentInboxId = currentMailboxOwner?.RecipientType == Models.MessageThreads.Argument.RecipientApiType.CommonInbox
            ? currentMailboxOwner.Id
            : currentMailboxOwner?.ProfileId;

        // If every recipient resolves to the owner's inbox id, the result is null. That includes
        // an empty recipient array, since All is true when there are no items.
        return recipients.All(recipient =>
                (recipient.MailBoxOwner?.RecipientType ==
                 Models.MessageThreads.Argument.RecipientApiType.CommonInbox
                    ? recipient.MailBoxOwner.Id
                    : recipient.MailBoxOwner?.ProfileId) == currentInboxId)
            ? null
            : GetRecipientsTextWithMetaData(recipients.FirstOrDefault(recipient =>
                (recipient.MailBoxOwner?.RecipientType ==
                 Models.MessageThreads.Argument.RecipientApiType.CommonInbox
                    ? recipient.MailBoxOwner.Id
                    : recipient.MailBoxOwner?.ProfileId) != currentInboxId));
    }

    /// <summary>
    /// A missing or empty name gives the unknown-recipient text. Otherwise the fixed role and
    /// relation only feed the view model whose ResultText is returned.
    /// </summary>
    private static string GetRecipientsTextWithMetaData(MessageParticipantDto recipient) =>
        string.IsNullOrEmpty(recipient?.FullName)
            ? "MESSAGE_UNKNOWN_RECIPIENT".Translate()
            : new ProfileRecipientViewModel(
                    entityName: recipient.FullName,
                    role: PortalRole.Child,
                    profileId: recipient.MailBoxOwner?.ProfileId,
                    relationType: UserRelationType.Others,
                    mainGroup: null,
                    instRole: null,
                    institutionProfileId: null,
                    metadata: recipient.Metadata)
                .ResultText;

    public object ParentObject { get; set; }

    public string Date { get; set; }

    public string RecipientsText { get; private set; }

    /// <summary>
    /// Example: TotalRecipientsCount 4 gives "5" plus the plural word. A null total gives an empty
    /// number, and the plural word is used because null never equals 1.
    /// </summary>
    public string RecipientsAccessibilityText =>
        $"{TotalRecipientsCount + 1} {(TotalRecipientsCount + 1 == 1 ? "PARTICIPANT" : "PARTICIPANTS").Translate()}";

    public SensitivityLevel SensitivityLevel { get; set; }

    public Models.MessageThreads.Argument.RecipientApiModel MailBoxOwner { get; set; }

    public bool IsBundledMessageHeader { get; set; }

    public long? BundleId { get; set; }

    public long? NumberOfBundleItems { get; set; }

    public long? PrimarySubscriptionId { get; set; }

    public BundledMessageType BundledMessageType { get; set; }

    public MessageParticipantDto[]? Recipients { get; set; }

    private MessageParticipantDto? Creator { get; set; }

    public long? FolderId { get; set; }

    public string? FolderName { get; set; }

    private long? FolderIdOfCurrentFolder { get; set; }

    public bool IsRegularThreadOrBundleHeader => BundledMessageType == BundledMessageType.IsRegularMessage ||
                                                 IsBundledMessageHeader;

    public bool ShouldShowRelationsView =>
        (RelatedChildren.Count > 0 || RelatedInstitutions.Count > 0) &&
        IsRegularThreadOrBundleHeader;

    /// <summary>
    /// Shows the folder label when the item's folder differs from the folder being viewed. For
    /// example, FolderId 7 while viewing folder 3 shows the label, and a null FolderId never does.
    /// </summary>
    public bool ShouldShowFolderNameLabelInCell
    {
        get
        {
            if (FolderId != null)
            {
                return FolderId != FolderIdOfCurrentFolder;
            }

            return false;
        }
    }

    /// <summary>
    /// Level2 or lower always passes; higher levels pass only when the current profile is stepped
    /// up.
    /// </summary>
    public bool SurpassedSensitiveLevel =>
        SensitivityLevel <= SensitivityLevel.Level2 || (ProfileManager.Instance.Profile?.IsSteppedUp ?? false);

    public List<ISearchRecipientCellData> DraftRecipients { get; }

    public string BundleExpandButtonText
    {
        get
        {
            // A BCC bundle (no primary subscription) shows the full item count; a new bundle shows
            // one fewer, so 4 items read as 3.
            if (PrimarySubscriptionId == null)
            {
                return HtmlUtils.StripHtml(string.Format("MESSAGES_THREAD_AMOUNT_TEXT".Translate(), NumberOfBundleItems));
            }
            else
            {
                return HtmlUtils.StripHtml(string.Format("MESSAGES_NEW_BUNDLE_THREAD_AMOUNT_TEXT".Translate(), NumberOfBundleItems - 1));
            }
        }
    }

    public bool IsBundledMessageOfReplyToCreator =>
        BundledMessageType is BundledMessageType.RegularMessageReply
            or BundledMessageType.RegularReplyToAll
            or BundledMessageType.SystemMessageRepliedToAll;

    public string Title
    {
        get
        {
            var subject = string.Empty;
            // Sensitive threads hide the real subject behind the translated sensitive text.
            if (!SurpassedSensitiveLevel)
                return SensitiveMessageText;

            subject = ParentObject switch
            {
                MessageThreadDraft threadDraft => threadDraft.ContentModel?.Subject ?? string.Empty,
                MessageThreadSubscription threadSubscription => threadSubscription.Subject,
                SearchResultMessageMessageModuleItem searchResult => searchResult.Thread?.Subject,
                _ => subject
            };

            return subject;
        }
    }

    public string LastMessage
    {
        get
        {
            var lastMessage = string.Empty;
            if (!SurpassedSensitiveLevel)
                return string.Empty;

            // The left-thread arm must stay above the general subscription arm, or left threads
            // would show their latest message. A pending draft message takes priority over the
            // latest sent text.
            lastMessage = ParentObject switch
            {
                MessageThreadDraft threadDraft => threadDraft.ContentModel?.Text ?? string.Empty,
                MessageThreadSubscription { LeaveTime: not null } => "MESSAGE_LEAVE_THREAD_OVERVIEW_TEXT".Translate(),
                MessageThreadSubscription threadSubscription => threadSubscription.MessageDraft?.Message ??
                                                                threadSubscription.LatestMessage?.Text?.Html,
                SearchResultMessageMessageModuleItem searchResult => searchResult.MessageDraft?.Message ??
                                                                     searchResult.SearchMessage?.Text?.Html,
                _ => lastMessage
            };

            // HTML is stripped before URL decoding, so decoded characters are not parsed as
            // markup.
            return UrlUtils.UrlDecode(HtmlUtils.StripHtml(lastMessage));
        }
    }

    public bool Checked { get; set; }

    public bool IsMuted { get; set; }

    public bool Marked { get; set; }

    private long? ExtraRecipientsCount { get; set; }

    private long? RecipientsCount
    {
        get
        {
            // Drafts count their merged draft recipients. Other sources count recipients whose
            // mailbox owner differs from this cell's owner.
            int? recipientsCount = ParentObject is MessageThreadDraft
                ? DraftRecipients?.Count
                : Recipients?.Count(recipient => !recipient.MailBoxOwner.Equals(MailBoxOwner));

            return recipientsCount == null ? null : (long)recipientsCount;
        }
    }

    private long? TotalRecipientsCount
    {
        get
        {
            // Nullable arithmetic: a null in either count makes the total null. Example: 2 extra
            // plus 3 listed gives 5, minus one gives 4.
            var totalCount = ExtraRecipientsCount + RecipientsCount;
            const long oneRecipient = 1;
            return totalCount == null ? null : totalCount.Value - oneRecipient;
        }
    }

    public bool Read
    {
        // Drafts and unknown sources always read as unread, and setting Read on them does nothing.
        // For other sources the value is written through to the source object.
        get => ParentObject is SearchResultMessageMessageModuleItem searchResult ? searchResult.Read :
            ParentObject is MessageThreadSubscription messageResult && messageResult.Read;
        set
        {
            switch (ParentObject)
            {
                case SearchResultMessageMessageModuleItem searchResult:
                    searchResult.Read = value;
                    break;
                case MessageThreadSubscription messageResult:
                    messageResult.Read = value;
                    break;
            }
        }
    }

    /// <summary>
    /// A subscription or search hit holding an unsent draft also counts as a draft.
    /// </summary>
    public bool IsDraft => ParentObject is MessageThreadDraft ||
                           (ParentObject is ISubscriptionContainDraft searchResult && searchResult.MessageDraft != null);

    public long ThreadId { get; private set; }

    public long SubscriptionId { get; private set; }

    /// <summary>
    /// Gates every per-cell action, so drafts and unidentified sources get no mark, mute, read or
    /// menu actions.
    /// </summary>
    private bool IsRegularOrSearchedCell =>
        CellDataType is MessageCellDataType.FromOrigin or MessageCellDataType.FromSearch;

    private bool CanMoveToFolder => PermissionManager.Instance.CanAccessFolder() && IsRegularOrSearchedCell;

    private bool CanMark => IsRegularOrSearchedCell;

    public bool CanMute => !IsReminderThread &&
                           IsRegularOrSearchedCell;

    public bool CanMarkReadUnread => IsRegularOrSearchedCell;

    /// <summary>
    /// Non-subscription sources skip the thread-type check; subscriptions can be forwarded only
    /// when they are plain threads.
    /// </summary>
    private bool CanForwardThread => IsRegularOrSearchedCell && !IsBundledMessageHeader &&
                                     SurpassedSensitiveLevel &&
                                     (ParentObject is not MessageThreadSubscription threadSubscription ||
                                      threadSubscription.ThreadEntityLinkDto.ThreadType == ThreadType.Thread);

    public bool ShouldShowMoreMenu => !IsReminderThread && IsRegularOrSearchedCell;

    /// <summary>
    /// Event and vacation-request reminder threads count as reminders, and reminders get no mute action or more
    /// menu.
    /// </summary>
    private bool IsReminderThread => ParentObject is MessageThreadSubscription
    {
        ThreadEntityLinkDto.ThreadType: ThreadType.EventReminder or ThreadType.VacationRequestReminder
    };

    /// <summary>
    /// Derived from the source type on each read, so replacing ParentObject changes the cell kind.
    /// </summary>
    public MessageCellDataType CellDataType => ParentObject switch
    {
        MessageThreadSubscription => MessageCellDataType.FromOrigin,
        MessageThreadDraft => MessageCellDataType.FromDraft,
        SearchResultMessageMessageModuleItem => MessageCellDataType.FromSearch,
        _ => MessageCellDataType.UnIdentified
    };

    public bool HasLeftThread => ParentObject is MessageThreadSubscription threadSubscription && threadSubscription.LeaveTime.HasValue;

    private string MarkActionText => Marked ? "MESSAGE_REMOVE_MARK".Translate() : "MESSAGE_MARK".Translate();

    public string MarkReadUnreadActionText =>
        Read ? "MESSAGE_TOOLBAR_FILTER_UNREAD".Translate() : "MESSAGE_THREAD_STATUS_READ".Translate();

    public string MuteActionText => IsMuted ? "MESSAGE_ACTION_UNMUTE".Translate() : "MESSAGE_ACTION_MUTE".Translate();

    public static string DeleteActionText => "DELETE".Translate();

    public static string MoreActionText => "MESSAGE_DROPDOWN_MORE".Translate();

    private static string ForwardActionText => "MESSAGE_FORWARDING".Translate();

    private static string MoveToFolderActionText => "MESSAGE_MOVE_FOLDER".Translate();

    public static string DraftText => "MESSAGE_TOOLBAR_FILTER_DRAFT".Translate();

    public static string SensitiveText => "SUCCESS_TOAST_MESSAGES_MARK_AS_SENSITIVE".Translate();

    public bool HasFile { get; set; }

    public override bool Equals(object obj)
    {
        // Cells that do not both wrap subscriptions fall back to reference equality.
        if (obj is not MessageOverviewCellData threadCellData) return base.Equals(obj);

        if (threadCellData.ParentObject is not MessageThreadSubscription subscription ||
            ParentObject is not MessageThreadSubscription thisSubscription) return base.Equals(obj);

        // Two cells wrapping subscriptions with the same SubscriptionId compare equal even when
        // they are different instances.
        return thisSubscription.SubscriptionId == subscription.SubscriptionId || base.Equals(obj);
    }

    /// <summary>
    /// Menu order is fixed: forward, then mark, then move to folder, each added only when allowed.
    /// </summary>
    public List<MessageThreadCellMoreMenuActionEnum> GetMoreActionModels()
    {
        var list = new List<MessageThreadCellMoreMenuActionEnum>();

        if (CanForwardThread)
            list.Add(MessageThreadCellMoreMenuActionEnum.Forward);
        if (CanMark)
            list.Add(MessageThreadCellMoreMenuActionEnum.MarkAsImportant);
        if (CanMoveToFolder)
            list.Add(MessageThreadCellMoreMenuActionEnum.MoveToFolder);

        return list;
    }

    /// <summary>
    /// Unknown actions get an empty label.
    /// </summary>
    public string GetTextForAction(MessageThreadCellMoreMenuActionEnum action) => action switch
    {
        MessageThreadCellMoreMenuActionEnum.Forward => ForwardActionText,
        MessageThreadCellMoreMenuActionEnum.MoveToFolder => MoveToFolderActionText,
        MessageThreadCellMoreMenuActionEnum.MarkAsImportant => MarkActionText,
        _ => string.Empty
    };

    /// <summary>
    /// Example: ExtraRecipientsCount 2 gives "+3"; zero or null gives an empty string.
    /// </summary>
    public string ExtraRecipientsString =>
        ExtraRecipientsCount > 0 ?
            $"+{ExtraRecipientsCount + 1}" : // If there are extra recipients that are not listed, then add the plus to the name with "+ number of not listed recipients"
            string.Empty;

    /// <summary>
    /// True only for bundle members, not for regular threads or primary bundle messages.
    /// </summary>
    public bool IsFoldOutCell => BundledMessageType != BundledMessageType.IsRegularMessage &&
                                 BundledMessageType != BundledMessageType.PrimaryMessage;

    public bool ShouldShowDraftLabel => IsDraft && !IsBundledMessageHeader;

    public bool IsBccBundleHeader => IsBundledMessageHeader && PrimarySubscriptionId == null;

    string ThreadDraftAccessibilityText => ShouldShowDraftLabel ? DraftText : string.Empty;

    string SensitiveThreadAccessibilityText =>
        SensitivityLevel == SensitivityLevel.Level3 ? SensitiveText.ToLower() : string.Empty;

    /// <summary>
    /// Non-draft cells that are neither plain replies nor system replies-to-all are titled by the
    /// first recipient other than the owner. Those two reply kinds and drafts use the stored
    /// RecipientsText.
    /// </summary>
    private string ThreadTitleForForReplyToCreatorBundleThreads =>
        !IsDraft && BundledMessageType is not (BundledMessageType.RegularMessageReply
            or BundledMessageType.SystemMessageRepliedToAll)
            ? FirstNotSelfRecipientString
            : RecipientsText;

    /// <summary>
    /// Regular threads, primary messages and bundle headers show the subject; other bundle members
    /// show a recipient-based title.
    /// </summary>
    public string ThreadTitleText =>
        BundledMessageType == BundledMessageType.IsRegularMessage ||
        BundledMessageType == BundledMessageType.PrimaryMessage
        || IsBundledMessageHeader
            ? Title
            : ThreadTitleForForReplyToCreatorBundleThreads;

    string[] AccessibilityTextsArray =>
    [
        ThreadDraftAccessibilityText,
        RecipientsAccessibilityText,
        SensitiveThreadAccessibilityText,
        ThreadTitleText,
        Date,
        RecipientsText,
        LastMessage,
        FolderName
    ];

    /// <summary>
    /// Empty or null parts are dropped, and the rest are joined in array order with commas for
    /// screen readers.
    /// </summary>
    public string AccessibilityTextForCell =>
        string.Join(", ", AccessibilityTextsArray.Where(text => !string.IsNullOrEmpty(text)));
}
