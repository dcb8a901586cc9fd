/*
 * Holds the state and derived display logic for one message thread as seen by the current user's
 * subscription, and sends that subscription's toggle, delete and leave requests. An instance is
 * built either from a folder list item or from a thread search result, and BindAdditionalInfo
 * later fills in the creator, recipients and first message from the thread detail data. Most
 * recipient-based texts, such as the top bar pictures, editor placeholders and send button label,
 * read the shared Recipients, ThreadCreator, MailBoxOwner and FolderViewModel state. Until
 * BindAdditionalInfo runs, Recipients is empty and ThreadCreator is null. The mute, mark, read and
 * sensitivity requests each flip the local flag only after the server accepts, then broadcast a
 * thread change so other screens can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TellaRa.CustomViews.AulaToast;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Models;
using TellaRa.Models.Common;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Utils;
using MessagingCenter = TellaRa.Utils.MessagingCenter;
using TellaRa.Enums;
using TellaRa.Enums.Messages.ThreadDetails;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ServiceManagers;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.Search;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.Web;
using TellaRa.Services.CrossPlatform;
using TellaRa.Views.ImageAbbreviation;
using CommonServiceLocator;
using Plugin.Fingerprint.Abstractions;
using I18N = I18NPortable.Extensions;
using TellaRa.DomainService.Messages;
using TellaRa.Models.Institutions;
using System.Runtime.CompilerServices;

namespace TellaRa.ViewModels.MessageThreads
{
    public class ThreadSubscriptionInfoViewModel : BaseViewModel, IDocumentAttachmentSharingDelegate
    {
		/// <summary>
		/// Set only by BindAdditionalInfo. When true, forwarding or adding recipients first shows a
		/// confirmation about attached secure documents.
		/// </summary>
		public bool HasSecureDocuments { get; set; }
    public string Subject { get; set; }
    public long ThreadId { get; set; }
    public long SubscriptionId { get; set; }
    public long? BundleId { get; set; }
    /// <summary>
    /// Both constructors derive this from whether the subscription carries a leave time. It removes
    /// mute, add-recipient, mark and leave from the more-actions menu and hides the reply field.
    /// </summary>
    public bool HasLeftThread { get; set; }
    public DateTime? LeaveTime { get; set; }
    public bool IsMarked { get; set; }
    public bool IsRead { get; set; }
    public MessagesInThreadDto.RecipientDto ThreadCreator { get; set; }
    public DateTime ThreadStartedDateTime { get; set; }
    /// <summary>
    /// Only the search-result constructor sets this, and it sets it to false. When false on a
    /// tablet, the tablet split styling is used.
    /// </summary>
    public bool ComingFromGlobalSearchOrPushNotification { get; set; }
    public MessageFolderViewModel FolderViewModel { get; private set; }
    public string InstitutionCode { get; }
    public ThreadEntityLinkDto ThreadEntityLinkDto { get; set; }
    public ThreadType ThreadType { get; set; }
    public MessageViewModel FirstMessage { get; set; }
    public static string CommonInboxesText => I18N.Translate("MESSAGE_COMMON_INBOXES");
    /// <summary>
    /// Filled only by the folder-list constructor, from the same latest message that also seeds
    /// SearchedMessageId.
    /// </summary>
    public string LatestActualMessageIdFromOverview { get; private set; }
    public bool IsMuted { get; set; }
    public bool IsForwarded { get; set; }
    public string SearchedMessageId { get; set; }
    public SensitivityLevel SensitivityLevel { get; set; }
    public string FolderNameOfSearchedThread { get; set; }
    /// <summary>
    /// Backing caches for the lazily resolved last-read values further down. They stay empty until
    /// first read or until set explicitly.
    /// </summary>
    private DateTime? _userLastReadMessageDateTime;
    private string _userLastReadMessageId;
    public long? FolderId { get; set; }
    public bool IsComingFromThreadSearch { get; set; } = false;
    public bool IsTablet => DeviceManager.Instance.IsTablet;
    public bool ShouldUseTabletSplitStyling => IsTablet && !ComingFromGlobalSearchOrPushNotification;
    /// <summary>
    /// Starts as an empty list so the counts and filters below return empty results before
    /// BindAdditionalInfo replaces it. Recipients who have left stay in this list with a LeaveTime,
    /// so each member chooses whether to count them.
    /// </summary>
    public List<MessagesInThreadDto.RecipientDto> Recipients { get; private set; } = new List<MessagesInThreadDto.RecipientDto>();

    /// <summary>
    /// Passes a null current folder to the regular constructor and then replaces FolderViewModel
    /// with one bound to the given common inbox id and institution code. The folder built by the
    /// constructor is discarded.
    /// </summary>
    public static ThreadSubscriptionInfoViewModel CreateWithCommonInboxId(MessageThreadSubscription threadSubscription, long commonInboxId, string institutionCode)
    {
        return new ThreadSubscriptionInfoViewModel(threadSubscription, null)
        {
            FolderViewModel = new MessageFolderViewModel(commonInboxId, institutionCode)
        };
    }

    /// <summary>
    /// Leaves every property at its default. FolderViewModel and ThreadCreator stay null, and
    /// Recipients is empty.
    /// </summary>
    public ThreadSubscriptionInfoViewModel()
    {

    }

    /// <summary>
    /// Builds the view model from a folder-list subscription.
    /// threadSubscription.ThreadEntityLinkDto is dereferenced for ThreadType, so it must not be
    /// null here.
    /// </summary>
    public ThreadSubscriptionInfoViewModel(MessageThreadSubscription threadSubscription, IMessageFolderListItem currentFolder, long? bundleId = null)
    {
		ThreadId = threadSubscription.Id;
    IsMarked = threadSubscription.Marked;
    IsMuted = threadSubscription.Muted;
    Subject = threadSubscription.Subject;
    SearchedMessageId = threadSubscription.LatestMessage?.Id;
    // The subscription only carries a sensitive flag, so it maps to two levels: true becomes
    // Level3, which IsSensitive checks for, and false becomes Level2.
    SensitivityLevel = threadSubscription.Sensitive ? SensitivityLevel.Level3 : SensitivityLevel.Level2;
    HasLeftThread = threadSubscription.LeaveTime !=null;
    LeaveTime = threadSubscription.LeaveTime;
    InstitutionCode = threadSubscription.InstitutionCode;
    LatestActualMessageIdFromOverview = threadSubscription.LatestMessage?.Id;
    MailBoxOwner = threadSubscription.MailBoxOwner;
    // A folder view model is created and then given the folder the list was showing. Delete
    // handling and the common inbox checks read this folder.
    FolderViewModel = new MessageFolderViewModel(false);
    FolderViewModel.CurrentFolder = currentFolder;
    IsRead = threadSubscription.Read;
    SubscriptionId = threadSubscription.SubscriptionId;
    BundleId = bundleId;
    ThreadEntityLinkDto = threadSubscription.ThreadEntityLinkDto;
    ThreadType = threadSubscription.ThreadEntityLinkDto.ThreadType;
    }

    /// <summary>
    /// Builds the view model from a thread search hit. The folder comes from the search item
    /// itself, no BundleId is set, and IsComingFromThreadSearch marks the origin.
    /// </summary>
    public ThreadSubscriptionInfoViewModel(SearchResultMessageMessageModuleItem threadSubscription)
    {
        Subject = threadSubscription.Thread.Subject;
        IsMuted = threadSubscription.Muted;
        IsMarked = threadSubscription.Marked;
        IsForwarded = threadSubscription.Thread.IsForwarded;
        SearchedMessageId = threadSubscription.SearchMessage?.Id;
        SensitivityLevel = threadSubscription.Thread.SensitivityLevel;
        ThreadId = threadSubscription.Thread.Id;
        SubscriptionId = threadSubscription.SubscriptionId;
        HasLeftThread = threadSubscription.LeaveTime != null;
        LeaveTime = threadSubscription.LeaveTime;
        ComingFromGlobalSearchOrPushNotification = false;
        InstitutionCode = threadSubscription.InstitutionCode;
        MailBoxOwner = threadSubscription.MailBoxOwner;
        FolderViewModel = new MessageFolderViewModel(threadSubscription);
        IsRead = threadSubscription.Read;
        ThreadType = threadSubscription.Thread.ThreadType;
        IsComingFromThreadSearch = true;
        FolderId = threadSubscription.FolderId;
    }



    /// <summary>
    /// Merges thread detail data into this instance. It overwrites MailBoxOwner, the entity link
    /// and ThreadType from the detail data, and copies the recipients into a new list.
    /// data.ThreadEntityLinkDto must not be null.
    /// </summary>
    public void BindAdditionalInfo(MessagesInThreadDto data)
    {
        ThreadCreator = data.ThreadCreator;
        ThreadStartedDateTime = data.ThreadStartedDateTime;
        Recipients = data.Recipients.ToList();
        MailBoxOwner = data.MailboxOwner;
        HasSecureDocuments = data.HasSecureDocuments;
        ThreadEntityLinkDto = data.ThreadEntityLinkDto;
        ThreadType = data.ThreadEntityLinkDto.ThreadType;
        IsForwarded = data.IsThreadForwarded;
            
        // ThreadCreator is assigned above before this check, because the creator test compares
        // against it. FirstMessage is only built when the current user, or the common inbox being
        // viewed, did not start the thread.
        if(!IsCurrentUserOrCommonInboxCreatorOfThread && data.FirstMessage != null)
        {
            FirstMessage = new MessageViewModel(data.FirstMessage, data.ThreadCreator, this);
        }
        FolderNameOfSearchedThread = data.FolderName;
    }

    /// <summary>
    /// Builds profile images for the header from active recipients, meaning those without a
    /// LeaveTime. With zero active recipients it returns an empty list. With exactly one, it shows
    /// that recipient. With more, it uses FilteredRecipients minus the viewer, so three active
    /// recipients including the user yield two images, creator first.
    /// </summary>
    public List<ImageViewModel> ProfilePicturesForTopBar
        {
            get
            {
                int numberOfRecipients = Recipients.Count(x => !x.LeaveTime.HasValue);

                switch (numberOfRecipients)
                {
                    case 0:
                        return new List<ImageViewModel>();

                    case 1:
                        {
                            var recipient = Recipients?.FirstOrDefault(x => !x.LeaveTime.HasValue);
                            if (recipient != null)
                            {
                                var imageViewModel =
                                    RecipientViewModel.CreateFrom(recipient)
                                        .GetProfileImageViewModel();
                                imageViewModel.InitialColorType =
                                    ImageViewModel.InitialColorTypeEnum.MediumBaseBackground;
                                imageViewModel.BorderStyle = BorderStyle.WhiteBorder;
                                return new List<ImageViewModel>{ imageViewModel };
                            }
                            return new List<ImageViewModel>();
                        }
                    default:
                        return FilteredRecipients.
                            Where(recipientDto =>
                        {
                            // When viewing a common inbox whose mailbox owner is a common inbox,
                            // the viewer is that inbox and is excluded by mailbox id. Otherwise
                            // the current user is excluded by profile id.
                            if (FolderViewModel is { IsInCommonInBox: true } and { MailboxOwnerForInbox.RecipientType: RecipientApiType.CommonInbox })
                            {
                                return recipientDto.MailBoxOwner.Id != FolderViewModel.MailboxOwnerForInbox.Id;
                            }
                            else
                            {
                                return (recipientDto.MailBoxOwner.ProfileId != ProfileManager.Instance.ProfileId);
                            }
                        })
                        .Select(recipientDto =>
                        {
                            var imageViewModel = RecipientViewModel.CreateFrom(recipientDto).GetProfileImageViewModel();
                            imageViewModel.InitialColorType = ImageViewModel.InitialColorTypeEnum.MediumBaseBackground;
                            imageViewModel.BorderStyle = BorderStyle.WhiteBorder;
                            return imageViewModel;
                        }).ToList();
                }

            }
        }

    #region ThreadType
    public bool IsReminderThread => ThreadType is ThreadType.EventReminder or ThreadType.VacationRequestReminder;
    /// <summary>
    /// Returns 0 when the link or its entity id is missing or not a valid long, because TryParse
    /// leaves its out value at 0 on failure.
    /// </summary>
    public long GetEntityIdOfThreadLinkDto { get { long.TryParse(ThreadEntityLinkDto?.EntityId, out var entityId); return entityId; } }
    #endregion
    /// <summary>
    /// A single-message reply is allowed only when all of these hold. The thread is not a reminder
    /// started by the viewer. The message is a real message not sent by the viewer, and its own
    /// CanReplyToMessage is true. The thread has more than two recipients in total, counting those
    /// who left. The sender's mailbox is not inactive. With exactly two participants the normal
    /// reply already reaches the sender, so this returns false.
    /// </summary>
    public bool CanReplyToSingleMessage(MessageViewModel message) => 
        !(!IsCurrentUserOrCommonInboxCreatorOfThread && IsReminderThread) && message != null && message.IsMessage 
                                                                        && !message.IsMessageFromUser(FolderViewModel) 
                                                                        && Recipients.Count > 2 && message.CanReplyToMessage
                                                                        && !MessageThreadDomainService.IsInactiveRecipient(message.Sender.MailBoxOwner);

    /// <summary>
    /// False only for a reminder thread that the viewer created. Every other combination allows
    /// deletion.
    /// </summary>
    public bool AllowToDeleteSingleMessage => !IsCurrentUserOrCommonInboxCreatorOfThread || !IsReminderThread;

    public bool ShouldShowRemindingNotificationsOrText => IsReminderThread;

    /// <summary>
    /// Produces the left-thread text, then the weekday, a comma and a medium-format date. When
    /// LeaveTime is null, the weekday part is empty.
    /// </summary>
    public string GetLeftThreadString => $"{LEFT_THREAD_TEXT} {DayOfWeekFromLeaveTime()}, {DateUtils.GetMediumDateFormat(LeaveTime)}";

    private string DayOfWeekFromLeaveTime()
    {
        // Day names are always taken from the Danish culture, independent of the device culture.
        return LeaveTime != null
               ? new System.Globalization.CultureInfo("da-DK").DateTimeFormat.GetDayName(LeaveTime.Value.DayOfWeek)
               : "";
    }

    #region leftThreadText
    public string GetBottomLabelString() => !HasLeftThread ? string.Empty : LEFT_THREAD_BOTTOM_TEXT;
    public RecipientApiModel MailBoxOwner { get; set; }

    #endregion

    /// <summary>
    /// Picks the profile institution matching this thread's institution code, or the first
    /// institution of the profile when none matches. The new-message form is then opened in the
    /// folder currently shown.
    /// </summary>
    public MessageFormViewModel GetMessageFormViewModel()
        {
            var institution = ProfileManager.Instance.Profile.Institutions.FirstOrDefault(x => x.InstitutionCode == InstitutionCode);

            if (institution == null)
            {
                institution = ProfileManager.Instance.Profile.Institutions.FirstOrDefault();
            }

            var viewModel = new MessageFormViewModel(new InstitutionViewModel(institution, false), FolderViewModel.CurrentFolder);
            return viewModel;
        }

        /// <summary>
        /// Never offered on reminder threads. Employees may toggle in both directions, while other
        /// profiles only see it while the thread is not sensitive, so they can mark it but not
        /// unmark it.
        /// </summary>
        public bool ShouldShowToggleSensitive => !IsReminderThread && (ProfileManager.Instance.IsEmployee() || !IsSensitive);
        /// <summary>
        /// Non-null only when the mailbox owner is a common inbox. This id is attached to the mute,
        /// mark, sensitivity and hard-delete requests.
        /// </summary>
        public long? CommonInboxId => MailBoxOwner?.RecipientType == RecipientApiType.CommonInbox ? MailBoxOwner?.Id : null;

        public bool CanAccessFoldersAndInboxesOptions => PermissionManager.Instance.CanAccessFolder();


        /// <summary>
        /// Builds the more-actions menu in a fixed order, with read or unread always first.
        /// Reminder threads get only that entry. A thread the user has left adds forward, move, and
        /// sensitivity if allowed. An active thread adds mute, forward, move, add recipients, mark
        /// and sensitivity. Leave is added next if allowed, and delete always comes last.
        /// </summary>
        public IEnumerable<SimpleDropdownPickerModel<DropdownActionEnum>> GetMoreActionModels()
        {
            var listToReturn = new List<SimpleDropdownPickerModel<DropdownActionEnum>>
                {
                    new (DropdownActionEnum.ToggleReadStatus, ReadButtonText)
                };
            if (IsReminderThread)
            {
                return listToReturn;
            }

            if (HasLeftThread)
            {
                AddForwardMessage(listToReturn);
                AddMoveToFolder(listToReturn);
                AddToggleSensitive(listToReturn);
            }
            else
            {
                AddToggleMute(listToReturn);
                AddForwardMessage(listToReturn);
                AddMoveToFolder(listToReturn);
                AddMoreRecipients(listToReturn);
                AddMarkAsImportant(listToReturn);
                AddToggleSensitive(listToReturn);
            }

            AddLeaveMessageThread(listToReturn);

            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.Delete,
                DELETE_THREAD_TXT));
            return listToReturn;
        }


        private void AddToggleSensitive(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            if (ShouldShowToggleSensitive)
            {
                listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(
                    DropdownActionEnum.ToggleSensitive, SensitiveActionButtonText));
            }
        }

        private void AddMoveToFolder(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            // Move appears only when the permission manager allows folder access.
            if (CanAccessFoldersAndInboxesOptions)
                listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.MoveToFolder,
                    MOVE_FOLDER_TXT));
        }

        private void AddMoreRecipients(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.AddRecipient, I18N.Translate("MESSAGE_DROPDOWN_ADD_RECIPIENTS")));
        }

        private void AddForwardMessage(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.Forwarding, I18N.Translate("MESSAGE_FORWARDING")));
        }

        private void AddLeaveMessageThread(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            // Leaving is offered only while the user is still in the thread and the mailbox is not
            // a common inbox.
            if (!HasLeftThread && MailBoxOwner?.RecipientType != RecipientApiType.CommonInbox)
                listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.Leave,
                    I18N.Translate("MESSAGE_DROPDOWN_LEAVE")));
        }

        private void AddMarkAsImportant(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.MarkAsImportant,
                IsMarked ? REMOVE_MARK_TXT : MARK_TXT));
        }

        private void AddToggleMute(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.ToggleMute, MuteTitle));
        }

        private void AddExportThreadToDocument(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.ExportThreadToDocument, ExportThreadToDocumentText));
        }

        private void AddCreateDocument(List<SimpleDropdownPickerModel<DropdownActionEnum>> listToReturn)
        {
            listToReturn.Add(new SimpleDropdownPickerModel<DropdownActionEnum>(DropdownActionEnum.CreateDocument, CreateDocumentText));
        }

        /// <summary>
        /// Keeps only active recipients whose mailbox type is institution profile, common inbox or
        /// OTP inbox; other types are dropped. The thread creator sorts first and the rest sort by
        /// full name. Because the sorts are stable, the type grouping only decides the order
        /// between entries with equal names. ThreadCreator must be set whenever Recipients is not
        /// empty.
        /// </summary>
        public IEnumerable<MessagesInThreadDto.RecipientDto> FilteredRecipients
        {
            get
            {
                var allInstitutionProfilesSorted = Recipients.Where(x => x.MailBoxOwner.RecipientType == RecipientApiType.InstitutionProfile).ToList();
                var allCommonInboxProfiles = Recipients.Where(x => x.MailBoxOwner.RecipientType == RecipientApiType.CommonInbox).ToList();
                var allOtpInboxProfiles = Recipients.Where(x => x.MailBoxOwner.RecipientType == RecipientApiType.OtpInbox).ToList();

                return allInstitutionProfilesSorted
                    .Concat(allCommonInboxProfiles)
                    .Concat(allOtpInboxProfiles)
                    .Where(x => !x.LeaveTime.HasValue)
                    .OrderBy(x => !x.MailBoxOwner.Equals(ThreadCreator.MailBoxOwner) ? 1 : 0)
                    .ThenBy(mb => mb.FullName);
            }
        }

        /// <summary>
        /// Inbox recipients keep their full name. For profiles, only the text before the first
        /// space is kept, so "First Last" becomes "First", and a name with no space is returned
        /// whole.
        /// </summary>
        private string GetDisplayName(MessagesInThreadDto.RecipientDto rec)
        {
            if(rec.MailBoxOwner.RecipientType == RecipientApiType.CommonInbox || rec.MailBoxOwner.RecipientType == RecipientApiType.OtpInbox)
            {
                return rec.FullName;
            }
            //Roledisplay name used to split by " "
            var roleDisplayName = rec.FullName;
            return roleDisplayName.IndexOf(" ", StringComparison.CurrentCulture) > -1
                    ? roleDisplayName.Substring(0, roleDisplayName.IndexOf(" ", StringComparison.Ordinal))
                    : roleDisplayName;
        }

        public RecipientLabelViewModel RecipientLabelViewModel
        {
            get
            {
                var recipientLabelViewModel = new RecipientLabelViewModel(FilteredRecipients.Select(RecipientViewModel.CreateFrom).ToList(), 2, RecipientFilterGrouping.PortalRole )
                {
                    RecipientsViewPageTitle = I18N.Translate("MESSAGE_RECIPIENT_PAGE_TITLE")
                };
                // The overview text lists at most three recipient result texts joined by commas,
                // then a count of the rest. For five recipients it shows three names and "+ 2"
                // with the others label. When more than three are present, the shown count is
                // exactly three, so subtracting the constant gives the same remainder.
                recipientLabelViewModel.GetOverviewDisplayTextWithoutHtml += recipients =>
                {
                    const int numberOfRecipientsToShow = 3;
                    const string concatText = ", ";
                    var totalCount = recipients.Count();
                    var numRecipientsToDisplay = totalCount < numberOfRecipientsToShow ? totalCount : numberOfRecipientsToShow;
                    var visibleRecipientsText = string.Join(concatText, recipients.Select(rep => rep.ResultText).Take(numRecipientsToDisplay));

                    if (totalCount > numRecipientsToDisplay)
                    {
                        visibleRecipientsText += " + " + (totalCount - numberOfRecipientsToShow).ToString() + " " + I18N.Translate("MESSAGE_OTHERS");
                    }

                    return new RecipientLabelViewModelTextResultModel(visibleRecipientsText, Array.Empty<string>());
                };
                RecipientRoleGroupingViewModel.SetShouldIncludeOtpInGuardianSubgroups(recipientLabelViewModel.Recipients);
                return recipientLabelViewModel;
            }
        }

    /// <summary>
    /// Recipient names are shown for ordinary threads, and for other thread types only to their
    /// creator.
    /// </summary>
    public bool ShouldShowThreadRecipientsText => ThreadType is ThreadType.Thread || IsCurrentUserOrCommonInboxCreatorOfThread;


    #region Sensitive related methods
    public bool IsSensitive => SensitivityLevel == SensitivityLevel.Level3;

    public ConfirmBoxTexts ToggleSensitive => new ConfirmBoxTexts
    {
        OKBtnTxt = I18N.Translate("MESSAGE_LEAVE_MODAL_OK"),
        Title = I18N.Translate("MESSAGE_SENSITIVE_MODAL_TITLE"),
        Description = IsSensitive ? I18N.Translate("MOBILE_UNMARK_AS_SENSITIVE_MESSAGE") : I18N.Translate("MOBILE_MARK_AS_SENSITIVE_MESSAGE"),
        CancelBtnTxt = I18N.Translate("MESSAGE_LEAVE_MODAL_CANCEL"),
        ShowConfirmBox = true
    };

    /// <summary>
    /// True when the thread is not sensitive or the profile has completed step-up login, which
    /// sensitive content requires.
    /// </summary>
    public bool SurpassedSensitiveLevel => !IsSensitive || ProfileManager.Instance.Profile.IsSteppedUp;
    #endregion

    #region ThreadDetailPage LastReadMessage

    /// <summary>
    /// Resolves lazily from the current user's entry in Recipients and caches the result. An empty
    /// or null result is not cached, so it is looked up again on the next read. A value cached
    /// before BindAdditionalInfo replaces Recipients is kept afterwards.
    /// </summary>
    public string UserLastReadMessageId
    {
        get
        {
            if (!string.IsNullOrEmpty(_userLastReadMessageId))
                return _userLastReadMessageId;
            return _userLastReadMessageId = Recipients?.FirstOrDefault(x => x.MailBoxOwner != null && x.MailBoxOwner.IsCurrentUser())?.LastReadMessageId;
        }
        set => _userLastReadMessageId = value;
    }

    /// <summary>
    /// Same lazy lookup for the last read time. The value is cached only once it has a value.
    /// </summary>
    public DateTime? UserLastReadMessageDateTime
    {
        get
        {
            if (_userLastReadMessageDateTime.HasValue)
                return _userLastReadMessageDateTime;
            return _userLastReadMessageDateTime = Recipients?.FirstOrDefault(x => x.MailBoxOwner != null && x.MailBoxOwner.IsCurrentUser())?.LastReadTimeStamp;
        }
        set => _userLastReadMessageDateTime = value;
    }
    #endregion

    public string MuteTitle => IsMuted ? I18N.Translate("MESSAGE_DROPDOWN_UNMUTE") : I18N.Translate("MESSAGE_DROPDOWN_MUTE");

        public static string ForwardDocumentAttachmentWarningDescription => I18N.Translate("MESSAGES_THREAD_DETAIL_RECIPIENTS_FORWARD_WARNING");
        public static string AddRecipientDocumentAttachmentWarningDescription => I18N.Translate("MESSAGES_THREAD_DETAIL_RECIPIENTS_ADD_RECIPIENT_WARNING");

        #region text fields used in XAML

    public static string SENT_TO_TXT => I18N.Translate("MESSAGE_SENT_TO");
    public static string ACCESS_MESSAGE_THREAD_MORE_DETAILS_BTN => I18N.Translate("ACCESS_MESSAGE_THREAD_MORE_DETAILS_BTN");
    public static string MARK_TXT => I18N.Translate("MESSAGE_MARK");
    public static string REMOVE_MARK_TXT => I18N.Translate("MESSAGE_REMOVE_MARK");
    public static string MOVE_FOLDER_TXT => I18N.Translate("MESSAGE_MOVE_FOLDER");
    public static string DELETE_THREAD_TXT => I18N.Translate("MESSAGE_DELETE_THREAD");
    public static string DROPDOWN_TXT => I18N.Translate("MESSAGE_DROPDOWN_MORE");
    public static string DROPDOWN_SENSITIVE_TXT => I18N.Translate("MESSAGE_DROPDOWN_SENSITIVE");
    public static string TOGGLE_SENSITIVE => I18N.Translate("MESSAGE_TOGGLE_SENSITIVE");

    public static string RESPOND_SINGLE_MESSAGE_BTN_TXT => I18N.Translate("MESSAGE_RESPOND_TO_SINGLE_MESSAGE_BTN_TXT").ToUpper();
    public static string ACCESS_MESSAGE_CLOSE_LONG_CLICK_MENU => I18N.Translate("ACCESS_MESSAGE_CLOSE_LONG_CLICK_MENU");
    public static string ACCESS_MESSAGE_SEE_ALL_RECIPIENT => I18N.Translate("ACCESS_MESSAGE_SEE_ALL_RECIPIENT");
    public static string SEND_BTN_SENDING_TXT => I18N.Translate("MESSAGE_SENDING").ToUpper();
    public static string SEND_BTN_TXT => I18N.Translate("MESSAGE_SEND_BUTTON").ToUpper();
    public static string UNREAD_BTN_TXT => I18N.Translate("MESSAGE_MARK_AS_UNREAD");
    public static string READ_BTN_TXT => I18N.Translate("MESSAGE_MARK_AS_READ");
    public static string MESSAGE_SEND_BUTTON_SINGLE_RECIPIENT => I18N.Translate("MESSAGE_SEND_BUTTON_SINGLE_RECIPIENT");
    public static string MESSAGE_SEND_BUTTON_MULTIPLE_RECIPIENT => I18N.Translate("MESSAGE_SEND_BUTTON_MULTIPLE_RECIPIENT");
    public static string MESSAGE_REPLY_PLACE_HOLDER_FOR_COMMON_INBOX => I18N.Translate("MESSAGE_REPLY_PLACE_HOLDER_FOR_COMMON_INBOX");

    /// <summary>
    /// Text shown for reminder threads that can no longer be answered. Any other thread type gets
    /// an empty string.
    /// </summary>
    public string NotificationsCanNoLongerBeAnsweredText =>
        ThreadType switch
        {
            ThreadType.EventReminder => I18N.Translate("CALENDAR_EVENT_NOTIFICATION_CAN_NO_LONGER_BE_ANSWERED_TEXT"),
            ThreadType.VacationRequestReminder => I18N.Translate("CALENDAR_VACATION_REQUEST_CAN_NO_LONGER_BE_ANSWERED_TEXT"),
            _ => string.Empty
        };
    public string ReminderWasAttachedToMessagesToAllRecipientsText =>
        ThreadType switch
        {
            ThreadType.EventReminder => I18N.Translate("CALENDAR_EVENT_REMINDER_WAS_ATTACHED_TO_MESSAGES_TO_ALL_RECIPIENTS_TEXT"),
            ThreadType.VacationRequestReminder => I18N.Translate("CALENDAR_VACATION_REQUEST_WAS_ATTACHED_TO_MESSAGES_TO_ALL_RECIPIENTS_TEXT"),
            _ => string.Empty
        };
    /// <summary>
    /// Fills the localized format with the creator's display name and the thread start date. The
    /// display name is built with role Other, and a null creator yields null name parts instead of
    /// throwing.
    /// </summary>
    public string MessageThreadTimeStampAndCreatorText
        {
            get
            {
                return string.Format(I18N.Translate("MESSAGE_CREATOR_AND_TIMESTAMP_FORMAT"),
                    new ProfileRecipientViewModel(
                        entityName: ThreadCreator?.FullName, 
                        role: PortalRole.Other,
                        instRole: null, 
                        metadata: ThreadCreator?.Metadata).DisplayName,
                    DateUtils.GetLongDateWithDayAbbreviation(ThreadStartedDateTime));
            }
        }
        public string Title => Subject;
        /// <summary>
        /// Counts every recipient, including those who left. SendButtonText instead counts only
        /// active ones.
        /// </summary>
        public bool IsGroupThread => Recipients.Count > 2;

        /// <summary>
        /// Fewer than three active recipients means the sender and one other, so the
        /// single-recipient label is used. Three or more use the multiple-recipient label.
        /// </summary>
        public string SendButtonText => Recipients.Where(x => !x.LeaveTime.HasValue).ToList().Count < 3 ? MESSAGE_SEND_BUTTON_SINGLE_RECIPIENT : MESSAGE_SEND_BUTTON_MULTIPLE_RECIPIENT;

    public string SensitiveActionButtonText => IsSensitive ? I18N.Translate("MESSAGE_DROPDOWN_UNSENSITIVE") : DROPDOWN_SENSITIVE_TXT;
    public string ForwardSubject => I18N.Translate("MESSAGE_NEW_TITLE_FORWARD_MESSAGE_SUBJECT_PREPEND") + " " + Subject;
    public string ExportThreadToDocumentText => I18N.Translate("MESSAGE_DROPDOWN_CONNECT");
    public string CreateDocumentText => I18N.Translate("MESSAGE_CREATE_DOCUMENT");
    public static string MESSAGE_BAR_TEXT => I18N.Translate("MESSAGE_BAR_TEXT").ToUpper();
    public string ReadButtonText => IsRead ? UNREAD_BTN_TXT : READ_BTN_TXT;
    public static string AccessibilityCloseBtnText => I18N.Translate("ACCESS_CLOSE_BUTTON");

        public static ConfirmBoxTexts LeaveThreadConfirmBoxText => new ConfirmBoxTexts
            {
                OKBtnTxt = I18N.Translate("MESSAGE_LEAVE_MODAL_OK"),
                Title = I18N.Translate("MESSAGE_LEAVE_MODAL_HEADER").ToUpper(),
                Description = I18N.Translate("MESSAGE_LEAVE_MODAL_BODY_1") + Environment.NewLine + I18N.Translate("MESSAGE_LEAVE_MODAL_BODY_2"),
                CancelBtnTxt = I18N.Translate("MESSAGE_LEAVE_MODAL_CANCEL")
            };

        #endregion

        #region confirm/warning/alert boxes methods
        /// <summary>
        /// Resolves the dialog service on each call and returns true only when the user confirms.
        /// The warning text depends on whether a common inbox and several non-draft threads are
        /// involved.
        /// </summary>
        public static async Task<bool> ShowHardDeleteThreadsWarning(bool isCommonInbox, bool isMultipleThreadsAndNotDraft)
        {
            var newConfirmBoxTexts = new ConfirmBoxTexts()
            {
                Description = MessageThreadDomainService.GetHardDeleteThreadsWarningText(isCommonInbox, isMultipleThreadsAndNotDraft),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            };
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(newConfirmBoxTexts);
        }

        public static async Task<bool> ShowSoftDeleteThreadsWarning(bool isInCommonInbox, bool isMultipleThreadsAndNotDraft, bool isPrimaryThread = false)
        {
            var newConfirmBoxTexts = new ConfirmBoxTexts()
            {
                Description =
                    MessageThreadDomainService.GetSoftDeleteThreadsWarningText(isInCommonInbox, isMultipleThreadsAndNotDraft, isPrimaryThread),
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            };
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(newConfirmBoxTexts);
        }

        /// <summary>
        /// In the deleted-threads folder, deletion is permanent, so the hard-delete warning is
        /// shown. Anywhere else the soft-delete warning is shown, passing the primary-thread flag.
        /// </summary>
        public async Task<bool> ShouldContinueDeleteThread(bool isPrimaryThread = false)
        {
            if (FolderViewModel.IsInDeletedThreadsFolder)
                return await ShowHardDeleteThreadsWarning(FolderViewModel.IsInCommonInBox, false);
            return await ShowSoftDeleteThreadsWarning(FolderViewModel.IsInCommonInBox, false, isPrimaryThread);
        }
        #endregion


    /// <summary>
    /// Returns at most the first three items and reports how many were left out. Five inputs give
    /// three items and a remainder of 2; two inputs give both items and 0. The input is enumerated
    /// once for the count and again when the result is read.
    /// </summary>
    public IEnumerable<MessagesInThreadDto.RecipientDto> GetDisplayReceivers(IEnumerable<MessagesInThreadDto.RecipientDto> recipients, out int remainingRecipients)
    {
        const int numberOfRecipientsToShow = 3;
        var totalCount = recipients.Count();
        var numRecipientsToDisplay = totalCount < numberOfRecipientsToShow ? totalCount : numberOfRecipientsToShow;
        remainingRecipients = totalCount - numRecipientsToDisplay;
        return recipients.Take(numRecipientsToDisplay);
    }

    /// <summary>
    /// Joins the title with up to three recipient names plus a count of the rest. When recipient
    /// names are not shown, the result is the title followed by a trailing space.
    /// </summary>
    public string ShortVersionOfReceiversText
    {
        get
        {
            var sharedText = string.Empty;
            if (ShouldShowThreadRecipientsText)
            {
                const string concatText = ", ";
                var displayReceivers = GetDisplayReceivers(FilteredRecipients, out int remainingRecipients);
                sharedText = string.Join(concatText, displayReceivers.Select(rec => RecipientViewModel.CreateFrom(rec).ResultText));

                if (remainingRecipients > 0)
                {
                    sharedText += " + " + remainingRecipients + " " + I18N.Translate("MESSAGE_OTHERS");
                }
            }

            return Title + " " + sharedText;
        }
    }
    #region Message dialog texts
    /// <summary>
    /// MailBoxOwner must be set. Common inbox mailboxes get the placeholder that names the inbox as
    /// sender.
    /// </summary>
    public string MessageEditorPlaceHolder => MailBoxOwner.RecipientType != RecipientApiType.CommonInbox ? GetEditorPlaceHolderWhenInMainInbox() : GetEditorPlaceHolderWhenInCommonInbox();

    public static string LEFT_THREAD_BOTTOM_TEXT => I18N.Translate("MESSAGE_LEAVE_THREAD_WARNING_TEXT");
    public static string NO_RECIPIENTS_TEXT => I18N.Translate("MESSAGE_NO_RECIPIENTS_WARNING_TEXT");
    public static string LEFT_THREAD_TEXT => I18N.Translate("MESSAGE_LEFT_THREAD");

  
    /// <summary>
    /// True when Recipients is null or fewer than two recipients are still active, meaning nobody
    /// besides the sender remains to receive a reply.
    /// </summary>
    public bool HasNoRecipients => Recipients switch
    {
        not null => Recipients.Count(x => !x.LeaveTime.HasValue) < 2,
        _ => true
    };

    public bool ShowReplyField => !HasLeftThread && ThreadType == ThreadType.Thread;
    #endregion

    /// <summary>
    /// The sender is the common inbox's own entry among active recipients, or empty if that inbox
    /// is not listed. Everyone else is named in the placeholder.
    /// </summary>
    private String GetEditorPlaceHolderWhenInCommonInbox()
    {
        var recipientsWithoutSender = FilteredRecipients.Where(x => x.MailBoxOwner.Id != MailBoxOwner.Id);
        var sender = FilteredRecipients.FirstOrDefault(x => x.MailBoxOwner.Id == MailBoxOwner.Id)?.FullName ?? string.Empty;

        var dynamicText = GetDynamicStringForEditorPlaceHolder(recipientsWithoutSender);
        return HasNoRecipients ? NO_RECIPIENTS_TEXT : string.Format(MESSAGE_REPLY_PLACE_HOLDER_FOR_COMMON_INBOX, sender, dynamicText);
    }

    /// <summary>
    /// Uses the same viewer exclusion as the top bar, but keyed on MailBoxOwner. A common inbox is
    /// excluded by mailbox id, and otherwise the current user is excluded by profile id.
    /// </summary>
    public string BottomSheetRecipientsText
    {
        get
        {
            var recipientsWithoutSender = FilteredRecipients.Where(x =>
            {
                if (MailBoxOwner.RecipientType != RecipientApiType.CommonInbox)
                {
                    return ProfileManager.Instance.ProfileId != x.MailBoxOwner.ProfileId;
                }

                return MailBoxOwner.Id != x.MailBoxOwner.Id;
            });

            return HasNoRecipients ? NO_RECIPIENTS_TEXT : GetDynamicStringForEditorPlaceHolder(recipientsWithoutSender);
        }
    }

    private string GetEditorPlaceHolderWhenInMainInbox()
    {
        var recipientsWithoutSender = FilteredRecipients.Where(x => x.MailBoxOwner.ProfileId != ProfileManager.Instance.ProfileId);
        var dynamicText = GetDynamicStringForEditorPlaceHolder(recipientsWithoutSender);
        return HasNoRecipients ? NO_RECIPIENTS_TEXT : string.Format(I18N.Translate("MESSAGE_REPLY_PLACE_HOLDER"), dynamicText);
    }

    /// <summary>
    /// Takes up to three recipients as short display names. The first is always kept, even if it
    /// alone exceeds 30 characters. Each later name is appended only if the text stays within 30
    /// characters; otherwise it is added to the remaining count. For example, "Alexander", then ",
    /// Christina" gives 20 characters and is kept, then ", Maximilian" would give 32 and is counted
    /// instead. With one more recipient beyond the first three, the result is "Alexander, Christina
    /// + 2" followed by the others label.
    /// </summary>
    private string GetDynamicStringForEditorPlaceHolder(IEnumerable<MessagesInThreadDto.RecipientDto> recipientsWithoutSender)
    {
        const int MaxEditorPlaceHolderLenght = 30;
        const string Comma = ", ";
        var recipientsToShow = GetDisplayReceivers(recipientsWithoutSender, out int remainingRecipients)
            .Select(GetDisplayName).ToList();
        var text = string.Empty;
        var isFirst = true;

        foreach (var recipient in recipientsToShow)
        {
            if (isFirst)
            {
                isFirst = false;
                text = recipient;
                continue;
            }

            var tempMailString = text + Comma + recipient;

            if (tempMailString.Length <= MaxEditorPlaceHolderLenght)
            {
                text = tempMailString;
            }
            else
            {
                remainingRecipients++;
            }
        }

        if (remainingRecipients > 0)
        {
            text += $" + {remainingRecipients} {I18N.Translate("MESSAGE_OTHERS")}";
        }

        return text;
    }

    /// <summary>
    /// Profiles older than 15 are told to step up their login. Younger profiles get the text saying
    /// secure content cannot be opened.
    /// </summary>
    public static async Task ShowStepUpDialog()
    {
        var textToShow = new ConfirmBoxTexts()
        {
            OKBtnTxt = I18N.Translate("OK"),
            Title = I18N.Translate("MESSAGE_SENSITIVE_MODAL_TITLE"),
            Description = ProfileManager.Instance.IsOlderThan15() ? I18N.Translate("MESSAGE_SENSITIVE_INFO_NOT_STEPPED_UP") : I18N.Translate("DOCUMENTS_SECURE_FILES_UNDER_15_CAN_NOT_ACCESS_DESCRIPTION"),
            ShowConfirmBox = true
        };

        await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(textToShow);
    }

    /// <summary>
    /// Without secure documents, the callback runs immediately. With them, it runs only if the user
    /// confirms the forwarding warning, and cancelling does nothing.
    /// </summary>
    public async Task ShowDocumentLinkForwardWarning(Action successCallback)
    {
      if (HasSecureDocuments)
      {
			
        var textToShow = new ConfirmBoxTexts()
        {
          Description = ForwardDocumentAttachmentWarningDescription,
          CancelBtnTxt	= ConfirmBoxTexts.GenericCancelBtnTitle,
          OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
        };
			
        var data = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(textToShow);
        if (data)
          successCallback.Invoke();
      }
      else
      {
        successCallback.Invoke();
      }
    }

    /// <summary>
    /// Same flow as the forwarding warning, using the add-recipient warning text.
    /// </summary>
    public async Task ShowDocumentLinkAddRecipientWarning(Action successCallback)
    {
      if (HasSecureDocuments)
      {
			
        var textToShow = new ConfirmBoxTexts()
        {
          Description = AddRecipientDocumentAttachmentWarningDescription,
          CancelBtnTxt	= ConfirmBoxTexts.GenericCancelBtnTitle,
          OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
        };
			
        var data = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(textToShow);
        if (data)
          successCallback.Invoke();
      }
      else
      {
        successCallback.Invoke();
      }
    }
		
		
		
    /// <summary>
    /// Requests the opposite of the current sensitivity. Only when the response data is true is the
    /// local level updated and the change broadcast. The boolean is returned so callers can react
    /// to a refused change.
    /// </summary>
    public async Task<bool> SendChangeSensitiveRequest(bool showToast = true)
    {
      bool newSensitiveLevel = !IsSensitive;
      var request = new SetSensitivityLevelRequest(ThreadId, newSensitiveLevel, BundleId) { CommonInboxId = CommonInboxId };
      var response = await new MessageServiceManager().ChangeThreadSensitive(request, showToast);
      if (response.Data)
      {
        SensitivityLevel = newSensitiveLevel ? SensitivityLevel.Level3 : SensitivityLevel.Level2;
        MessagingCenter.SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(ThreadId, BundleId));
      }
      return response.Data;
    }

        public void ShowToastForAttachDocument()
        {
            ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().ShowToast(I18N.Translate("MESSAGE_IMPORT_DOCUMENT_TO_MESSAGE_TOAST"),
                AulaToastType.Success, true);
        }

        /// <summary>
        /// Requests the inverse of IsMuted for this single thread. The local flag is updated and
        /// the change broadcast only on success.
        /// </summary>
        public async Task<bool> SendMuteRequest()
        {
            MessageServiceManager service = new MessageServiceManager();
            bool muted = !IsMuted;
            var request = new MuteThreadRequestArguments(muted, new long[] { ThreadId }) { CommonInboxId = CommonInboxId };
            bool response = await service.SetThreadMuted(request);
            if (response)
            {
                IsMuted = muted;
                MessagingCenter.SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(ThreadId, BundleId));
            }

            return response;
        }

        /// <summary>
        /// Same pattern for the important mark, so MarkAsImportant's label flips only after the
        /// server accepts.
        /// </summary>
        public async Task<bool> SendMarkRequest()
        {
            MessageServiceManager service = new MessageServiceManager();
            bool isMarked = !IsMarked;
            var request = new MarkThreadsRequest(isMarked, new long[] { ThreadId }) { CommonInboxId = CommonInboxId };
            bool response = await service.SetThreadMarked(request);
            if (response)
            {
                IsMarked = isMarked;
                MessagingCenter.SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(ThreadId, BundleId));
            }
            
            return response;
        }

        /// <summary>
        /// Read status is updated through the subscription id rather than the thread id, and no
        /// common inbox id is attached.
        /// </summary>
        public async Task<bool> SendUpdateSubscriptionStatusRequest()
        {
            MessageServiceManager service = new MessageServiceManager();
            bool newRead = !IsRead;
            bool response = await service.SetMessageThreadsSubscriptionStatus(new UpdateMessageThreadsSubscriptionStatusRequest(new List<long> { SubscriptionId }, newRead) { });
            if (response)
            {
                IsRead = newRead;
                MessagingCenter.SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(ThreadId, BundleId));
            }

            return response;
        }

        /// <summary>
        /// Chooses permanent deletion when the thread is already in the deleted-threads folder, and
        /// a soft delete otherwise. Neither path broadcasts a thread change here.
        /// </summary>
        public async Task<bool> DeleteThread()
        {
            MessageServiceManager service = new MessageServiceManager();

            return FolderViewModel.IsInDeletedThreadsFolder ? await HardDeleteThreadHandler(service) : await SoftDeleteThreadHandler(service);
        }

        /// <summary>
        /// Looks up the deleted-threads folder for the current context. The request carries the
        /// subscription id to leave and the thread id to move, and the folder id is passed as null
        /// if no folder is found.
        /// </summary>
        private async Task<bool> SoftDeleteThreadHandler(MessageServiceManager service)
        {
            var folder = await FolderViewModel.GetCurrentDeletedThreadsFolder();
            var request = new LeaveThreadsRequest() { SubscriptionIds = SubscriptionId.ToSingleElementArray() };
            return await service.SoftDeleteThreads(request, new MoveThreadsToFolderRequestArguments(ThreadId.ToSingleElementArray(), folder?.Id, FolderViewModel.CurrentCommonInboxId));
        }

        private async Task<bool> HardDeleteThreadHandler(MessageServiceManager service)
        {
            return await service.DeleteThreads(new DeleteThreadArguments(new long[] { ThreadId }) { CommonInboxId = CommonInboxId });
        }

        /// <summary>
        /// The thread change is broadcast whether or not the leave request succeeded. The raw
        /// response is returned.
        /// </summary>
        public async Task<bool> LeaveThread()
        {
            MessageServiceManager service = new MessageServiceManager();
            bool response = await service.LeaveThread(new LeaveThreadArguments(ThreadId));
            MessagingCenter.SubscriptionMessagingCenter.SendThreadChange(this, ThreadChangeMessagingCenterArguments.FromRemoteUpdate(ThreadId, BundleId));
            return response;
        }

        /// <summary>
        /// Collects mailbox ids of active institution-profile recipients, skipping the current
        /// user's own institution profiles. The list is wrapped in an already completed task.
        /// </summary>
        public Task<List<long>> GetRecipientInstitutionProfileIds()
        {
            return Task.FromResult(Recipients.Where(x => x.MailBoxOwner.RecipientType == RecipientApiType.InstitutionProfile 
                                                                        && !x.LeaveTime.HasValue 
                                                                        && !ProfileManager.Instance.InstitutionProfileIdList.Contains(x.MailBoxOwner.Id))
                .Select(x => x.MailBoxOwner.Id).ToList());
        }


        #region MessageThreadPage View Logic

        #region Send button logic
        public bool IsCurrentUserOrCommonInboxCreatorOfThread => MessageThreadDomainService.IsCurrentUserOrCommonInboxCreatorOfThread(FolderViewModel, ThreadCreator);
        /// <summary>
        /// True only with more than two active recipients. A null Recipients makes the comparison
        /// false.
        /// </summary>
        public bool AllowToChooseWriteMessageOption => Recipients?.Count(x => !x.LeaveTime.HasValue) > 2;

        /// <summary>
        /// ThreadCreator must be set. Institution profiles must not be deactivated and common
        /// inboxes must not be deleted; any other mailbox type always allows the option.
        /// </summary>
        public bool ShouldShowOptionReplyToCreator =>
            ThreadCreator.MailBoxOwner.RecipientType switch
            {
                RecipientApiType.InstitutionProfile => !ThreadCreator.MailBoxOwner.IsDeactivated,
                RecipientApiType.CommonInbox => !ThreadCreator.MailBoxOwner.IsDeleted,
                _ => true
            };
        #endregion

        /// <summary>
        /// A single domain service instance shared by every view model, used for creator checks,
        /// delete warning texts and inactive-recipient checks.
        /// </summary>
        private static readonly MessageThreadDomainService MessageThreadDomainService = new();
        #endregion
  }
}
