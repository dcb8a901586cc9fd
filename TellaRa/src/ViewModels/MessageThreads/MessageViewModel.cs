/*
 * Wraps one message of a thread for display, built either from a server MessageDto or from just an
 * id and text. The type-specific display text, recipient label, avatar, date string and
 * per-message action menu are all computed from the stored fields each time they are read; nothing
 * is cached except the shared domain service. Context about the thread comes from
 * CurrentThreadSubscription, which decides which menu options appear. The view cell must call
 * CellCreated before DeleteMessage, since deletion uses the cell interface and the owner thread
 * and bundle ids stored there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.Dropdown;
using TellaRa.DomainService.Messages;
using TellaRa.Enums;
using TellaRa.Enums.Messages.ThreadDetails;
using TellaRa.Interfaces;
using TellaRa.Mapper;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.Models.Messages;
using TellaRa.Models.Search;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Message;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;
using MonkeyCache.SQLite;

namespace TellaRa.ViewModels.MessageThreads
{
    public class MessageViewModel : IViewModelWithFile
    {
        /// <summary>
        /// IsMessage uses this as a bit mask. A type counts as a message only when none of its bits
        /// fall outside the mask: 1 &amp; 1577 = 1 passes, 2 &amp; 1577 = 0 fails, and a zero value
        /// always passes.
        /// </summary>
        private const int MessageKindsMask = 1577;

        public MessageViewModel()
        {
        }

        /// <summary>
        /// Copies the DTO fields and maps the API message type to the local enum. When
        /// threadCreator is null, or the message is not a deleted one, Sender is taken from the DTO
        /// as is.
        /// </summary>
        public MessageViewModel(MessageDto message, MessagesInThreadDto.RecipientDto? threadCreator = null, ThreadSubscriptionInfoViewModel? currentThreadSubscription = null)
        {
            Id = message.Id;
            MessageType = AutoMapperConfig.AulaMapper.Map<MessageType>(message.MessageType);
            SendDateTime = message.SendDateTime;
            Text = message.Text?.Html;
            Attachments = message.Attachments?.Select(AulaFileResultViewModel.Create).ToList() ??
                          new List<AulaFileResultViewModel>();
            NewRecipient = message.NewRecipient;
            NewRecipients = message.NewRecipients;
            OriginalRecipients = message.OriginalRecipients;
            LeaverName = message.LeaverName;
            InviterName = message.InviterName;
            LeaverNames = message.LeaverNames;
            CanReplyToMessage = message.CanReplyToMessage;
            // For a deleted message with a known thread creator, a sender is built from the
            // creator's data instead of using the DTO sender.
            if (threadCreator != null && MessageType == MessageType.MessageDeleted)
            {
                // AnswerDirectlyName becomes the first space-separated word, so "First Middle
                // Last" gives "First"; a null FullName gives an empty array and thus null.
                var words = threadCreator.FullName?.Split(' ') ?? Array.Empty<string>();

                Sender = new MessageRecipient
                {
                    FullName = threadCreator.FullName,
                    AnswerDirectlyName = words.FirstOrDefault(),
                    MailBoxOwner = threadCreator.MailBoxOwner,
                    Metadata = threadCreator.Metadata,
                    ShortName = threadCreator.ShortName
                };
            }
            else
            {
                Sender = message.Sender;
            }

            CurrentThreadSubscription = currentThreadSubscription;
        }
        
        /// <summary>
        /// Fills only Id and Text, so every other property keeps its default value.
        /// </summary>
        public MessageViewModel(string messageId, string displayText)
        {
            Id = messageId;
            Text = displayText;
        }

        public string Id { get; set; }
        public MessageType MessageType { get; set; }
        public DateTime SendDateTime { get; set; }
        public string? Text { get; set; }
        public MessageRecipient? Sender { get; set; }
        public bool CanReplyToMessage { get; set; }

        [JsonIgnore] public List<AulaFileResultViewModel> Attachments { get; set; }

        /// <summary>
        /// A new list is built on every read, so callers get a fresh instance each time.
        /// </summary>
        [JsonIgnore] public List<AulaFileResultViewModel> AttachmentsWithoutMediaFiles => Attachments.StripMediaFiles().ToList();

        /// <summary>
        /// Likewise rebuilt on every read: a new ObservableCollection holding only the media files
        /// among Attachments.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<AulaMediaResultViewModel> AttachmentsWithOnlyMediaFiles =>
            new(FileUtils.GetMediaFiles(Attachments).ToList());

        public MessageRecipient? NewRecipient { get; set; }
        public List<MessageRecipient>? NewRecipients { get; set; }
        public List<MessageRecipient>? OriginalRecipients { get; set; }
        public string? LeaverName { get; set; }
        public string? InviterName { get; set; }
        public List<string>? LeaverNames { get; set; }
        public ThreadSubscriptionInfoViewModel? CurrentThreadSubscription { get; set; }

        #region Kind of viewmodel states

        public bool IsMessageContainingHtml => HtmlUtils.IsContainingHtml(Text);

        /// <summary>
        /// False when NewRecipient or its MailBoxOwner is null.
        /// </summary>
        [JsonIgnore] public bool IsMessageForUser => NewRecipient?.MailBoxOwner?.IsCurrentUser() ?? false;

        [JsonIgnore] public bool IsMessage => (MessageKindsMask & (int)MessageType) == (int)MessageType;

        #endregion

        #region compose value for view

        /// <summary>
        /// One instance shared by every view model of this type; the display-text and inbox checks
        /// below delegate to it.
        /// </summary>
        private static readonly MessagesDomainService MessagesDomainService = new MessagesDomainService();
        
        /// <summary>
        /// Empty for non-message types; otherwise formats the display text, sender name and send
        /// date string into the translated template, in that order.
        /// </summary>
        public string MessageAccessibilityText =>
            !IsMessage ? string.Empty : string.Format("MESSAGE_ACCESSIBILITY_TEXT_FORMAT".Translate(), DisplayText, GetSenderDisplayName(), SendDateTimeUiString); 
        
        /// <summary>
        /// A static field, so it is translated once when the type is first initialised and keeps
        /// that text afterwards.
        /// </summary>
        public static string MORE_MENU_TEXT = "ACCESS_MORE_MENU".Translate(); 
        
        
        public string GetSenderDisplayName()
        {
            if (Sender == null)
            {
                return string.Empty;
            }

            // The name is produced by ProfileRecipientViewModel, always with the Guardian role and
            // the sender's metadata, whatever the sender's actual role.
            return new ProfileRecipientViewModel(null, Sender.FullName, role: PortalRole.Guardian, metadata: Sender.Metadata).DisplayName;
        }

        public string GetNewRecipientDisplayName()
        {
            return NewRecipient?.FullName ?? string.Empty;
        }

        public string DisplayText
        {
            get
            {
                // Recipient-change types get text from the domain service, the system types from
                // GetDisplaySystemText, Other gets a fixed ellipsis, and every remaining type
                // shows the raw Text.
                var txt = MessageType switch
                {
                    MessageType.RecipientAdded => MessagesDomainService.GetDisplayAddedRecipientText(this),
                    MessageType.RecipientsAdded => MessagesDomainService.GetDisplayAddedRecipientsText(this),
                    MessageType.RecipientRemoved => MessagesDomainService.GetDisplayRemovedRecipientText(this),
                    MessageType.RecipientsRemoved => MessagesDomainService.GetDisplayRemovedRecipientsText(this),
                    MessageType.SystemForward
                        or MessageType.SystemReply
                        or MessageType.MessageDeleted
                        or MessageType.SystemForwardSingleMessage => GetDisplaySystemText(),
                    MessageType.Other => "...",
                    _ => Text
                };

                // Outer div tags are stripped from whichever text was chosen; a null text stays
                // null.
                return txt == null ? null : HtmlUtils.RemoveOuterDivTags(txt);
            }
        }

        public string GetDisplaySystemText()
        {
            if (MessageType == MessageType.SystemForward)
            {

                // The creator's name is appended only when both a subscription and a non-empty
                // OriginalRecipients list exist; otherwise the alternative note is used.
                if (CurrentThreadSubscription != null)
                {
                    if (OriginalRecipients?.Any() == true)
                    {
                        return "MESSAGE_FORWARDED_NOTE".Translate() + " " + CurrentThreadSubscription.ThreadCreator?.FullName;
                    }
                }

                return "MESSAGE_FORWARDED_NOTE_ALT".Translate();
            }
            
            if (MessageType == MessageType.SystemForwardSingleMessage)
            {
                return "SYSTEM_MESSAGE_FOR_FORWARD_SINGLE".Translate();
            }
            
            if (MessageType == MessageType.SystemReply)
            {
                return "MESSAGE_REPLY_NOTE".Translate();
            }

            if (MessageType == MessageType.MessageDeleted)
            {
                return "MESSAGE_DELETED_INFO_TEXT".Translate();
            }

            // Reached for every type that is not one of the four system types.
            return string.Empty;
        }

        private string AdditionalInfoSystemText
        {
            get
            {
                // Only forwarded system messages with at least one original recipient carry this
                // extra text.
                if (MessageType is not (MessageType.SystemForward or MessageType.SystemForwardSingleMessage) || OriginalRecipients?.Any() != true)
                {
                    return string.Empty;
                }

                var firstOriRecipient = OriginalRecipients.FirstOrDefault();
                var firstRecipientInfo = firstOriRecipient != null
                    ? firstOriRecipient.FullName + " (" + firstOriRecipient.Metadata + ")"
                    : string.Empty;
                var date = DateUtils.GetDateAndYear(SendDateTime);

                // The last argument counts the recipients besides the first, so three original
                // recipients give 2.
                return string.Format("ADDITIONAL_INFO_FOR_FORWARD_SYSTEM_MESSAGE_FORMAT".Translate(), date, firstRecipientInfo, OriginalRecipients.Count - 1); 
            }
        }


        /// <summary>
        /// Builds the recipient label shown under forward system messages; null for other types or
        /// when there are no original recipients.
        /// </summary>
        public RecipientLabelViewModel? RecipientLabelViewModelOfForwardedThreadOriginalRecipients
        {
            get
            {
                if (MessageType is not (MessageType.SystemForward or MessageType.SystemForwardSingleMessage)|| OriginalRecipients?.Any() != true)
                {
                    return null;
                }

                var recipientVmList = OriginalRecipients.Select(RecipientViewModel.CreateFrom).ToList();

                var allRecipientsLabel =
                    new RecipientLabelViewModel(recipientVmList, numberOfFullyShown: 1, RecipientFilterGrouping.PortalRole)
                    {
                        //This should be same side effect as if we were in the create new tread or a reply to thread.
                        //But all those use vm.
                        RecipientsViewPageTitle = "MESSAGE_RECIPIENT_PAGE_TITLE".Translate(),
                    };

                // Must run after the label is built because it works on the label's own Recipients
                // collection.
                RecipientRoleGroupingViewModel.SetShouldIncludeOtpInGuardianSubgroups(allRecipientsLabel.Recipients);
                // The handler replaces the label's plain-text overview with
                // AdditionalInfoSystemText, which is evaluated when the handler runs, so it
                // reflects the message's state at that time.
                allRecipientsLabel.GetOverviewDisplayTextWithoutHtml +=
                    _ => new RecipientLabelViewModelTextResultModel(AdditionalInfoSystemText);
                
                return allRecipientsLabel;
            }
        }

        /// <summary>
        /// A new ImageViewModel is created on each read; with no sender it is returned
        /// uninitialised.
        /// </summary>
        public ImageViewModel AvtImageViewModel
        {
            get
            {
                var imageVM = new ImageViewModel();
                if (Sender == null)
                {
                    return imageVM;
                }
                
                if(Sender.MailBoxOwner.RecipientType == RecipientApiType.InstitutionProfile)
                {
                    // The institution profile id is resolved to a profile id, and 0 is used when
                    // no match is found.
                    var profileId = ProfileManager.Instance.GetProfileIdByInstProfileId(Sender.MailBoxOwner.Id);
                    imageVM.InitUser(profileId ?? 0, PortalRole.Guardian, Sender.FullName,
                        Sender.ShortName, Sender.ProfilePicture,Sender.MailBoxOwner.Id);
                }
                else
                {
                    // Senders that are not institution profiles are shown by their initials only.
                    imageVM.InitInitials(Sender.ShortName, ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
                }

                return imageVM;
            }
        }

        public string SendDateTimeUiString
        {
            get
            {
                // MessageType is treated as flags, so any type with the MessageEdited bit set gets
                // the capitalised edited prefix before the date.
                var prefixText = MessageType.HasFlag(MessageType.MessageEdited)
                    ? "EDITED".Translate().ToUpperFirstCharacter() + " "
                    : "";
                return prefixText + DateUtils.GetLongDateWithDayAbbreviation(SendDateTime);
            }
        }


        public bool IsMessageFromUser(MessageFolderViewModel? messageFolderViewModel)
        {
            return MessagesDomainService.IsMessageFromCurrentInbox(Sender, messageFolderViewModel);
        }

        public string AnswerDirectToText
        {
            get { return string.Format("MESSAGE_NEW_TITLE_REPLY_MESSAGE_WITH_FIRST_NAME".Translate(), MessagesDomainService.GetFirstName(Sender)); }
        }

        /// <summary>
        /// Rebuilds the option list on every read just to check whether it is empty.
        /// </summary>
        public bool ShouldShowMoreOptions
        {
            get { return GetMessageMoreOptions().Count > 0; }
        }

        /// <summary>
        /// Without a subscription, deleting is not allowed.
        /// </summary>
        private bool AllowToDelete => CurrentThreadSubscription?.AllowToDeleteSingleMessage ?? false;

        /// <summary>
        /// The null fallback is true, so with no subscription the negation yields false and Forward
        /// is not offered; deleted messages are never forwardable.
        /// </summary>
        private bool ShouldAddForwardOption =>
            !(CurrentThreadSubscription?.IsReminderThread ?? true) && MessageType != MessageType.MessageDeleted;

        /// <summary>
        /// Returns false without a subscription or after the user has left the thread. Forward
        /// messages depend only on whether the current user or common inbox created the thread.
        /// </summary>
        private bool ShouldAddEditAndDeleteOption
        {
            get
            {
                // For Edit and Delete option
                if (CurrentThreadSubscription == null)
                {
                    return false;
                }

                var hasLeftThread = CurrentThreadSubscription.HasLeftThread;

                if (hasLeftThread)
                {
                    return false;
                }

                if (MessageType == MessageType.Forward)
                {
                    return CurrentThreadSubscription.IsCurrentUserOrCommonInboxCreatorOfThread;
                }

                var currentInboxes = CurrentThreadSubscription.FolderViewModel;
                var isMessageFromCurrentInboxes = MessagesDomainService.IsMessageFromCurrentInbox(Sender, currentInboxes);
                // Auto-replies and deleted messages are excluded even when they come from the
                // user's own inbox.
                var isSpecialMessage = MessageType.HasFlag(MessageType.AutoReply) ||
                                       MessageType.HasFlag(MessageType.MessageDeleted);
                
                return isMessageFromCurrentInboxes && !isSpecialMessage && !hasLeftThread;
            }
        }

        /// <summary>
        /// Edit is never offered for Forward messages, so they can receive only Delete, and only
        /// when AllowToDelete holds. Forward is added last, so the order is Edit, Delete, Forward.
        /// </summary>
        private List<MessageMoreOption> GetMessageMoreOptions()
        {
            var lst = new List<MessageMoreOption>();

            if (ShouldAddEditAndDeleteOption)
            {
                if (MessageType != MessageType.Forward)
                {
                    lst.Add(MessageMoreOption.Edit);
                }

                if (AllowToDelete)
                {
                    lst.Add(MessageMoreOption.Delete);
                }
            }

            if (ShouldAddForwardOption)
            {
                lst.Add(MessageMoreOption.Forward);
            }

            return lst;
        }


        /// <summary>
        /// Wraps each option with its friendly string; with no options the result is an empty
        /// array.
        /// </summary>
        public SimpleDropdownPickerModel<MessageMoreOption>[] GetDropdownPickerModelMessageMoreOptions()
        {
            var lst = new List<SimpleDropdownPickerModel<MessageMoreOption>>();
            var options = GetMessageMoreOptions();
            if (options.Any())
            {
                lst.AddRange(options.Select(x =>
                    new SimpleDropdownPickerModel<MessageMoreOption>(x, x.ToFriendlyString())));
            }

            return lst.ToArray();
        }

        #endregion

        #region handle actions

        public IMessageCellViewInterface ViewInterface { get; set; }
        /// <summary>
        /// Stores the cell interface and owner ids used later by DeleteMessage, and tells the cell
        /// right away whether to show the more-options button.
        /// </summary>
        public void CellCreated(IMessageCellViewInterface viewInterface, long ownerThreadId, long? ownerBundleId = null) 
        {
            ViewInterface = viewInterface;
            ViewInterface.ConfigMessageMoreOption(ShouldShowMoreOptions);
            _ownerThreadId = ownerThreadId;
            _ownerBundleId = ownerBundleId;
        }

        /// <summary>
        /// Nothing happens unless the user confirms. If the service returns null, the view model,
        /// the cell and other subscribers are left unchanged.
        /// </summary>
        public async Task DeleteMessage()
        {
            bool isChoosenToDelete = await ShowDeleteMessageWarning();
            if (isChoosenToDelete)
            {
                var req = new DeleteMessageRequest
                {
                                ThreadId = _ownerThreadId,
                                MessageId = Id,
                                
                            };
                var result = await new MessageServiceManager().DeleteMessage(req);
                if (result != null)
                {
                    // Must run before the cell update so the cell reads the deleted type and
                    // deletion time. Afterwards the message also fails the edit and forward checks
                    // above.
                    TransformViewModelToDeletedMessage(result);
                    ViewInterface.UpdateSingleCell(MessageMoreOption.Delete);
                    // Other screens showing this thread or bundle are notified through the
                    // messaging center, with this message's id.
                    var arg = ThreadChangeMessagingCenterArguments.FromRemoteUpdate(_ownerThreadId, _ownerBundleId, Id);
                    SubscriptionMessagingCenter.SendThreadChange(this, arg);
                }
            }
        }

        /// <summary>
        /// Only the type and date change; Text and Attachments remain as they were.
        /// </summary>
        private void TransformViewModelToDeletedMessage(DeleteMessageDto result)
        {
            MessageType = MessageType.MessageDeleted;
            SendDateTime = result.DeletedAt;
        }

        /// <summary>
        /// The dialog service is resolved from the service locator on each call; the result is true
        /// when the user picks the OK button.
        /// </summary>
        private async Task<bool> ShowDeleteMessageWarning()
        {
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(new ConfirmBoxTexts("DELETE_MESSAGE_WARNING".Translate())
            {
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            });
        }

        /// <summary>
        /// Set only in CellCreated; until then the thread id stays 0 and the bundle id null.
        /// </summary>
        private long _ownerThreadId;
        private long? _ownerBundleId;

        #endregion
    }
}
