/*
 * A view model for the create-or-edit form of a timeslot conversation meeting, which covers
 * performance, parental and school-home meetings. One constructor fills in defaults for a new
 * meeting and the other copies an existing meeting, and both then apply any group chosen in
 * GroupManager. Validation attributes on the properties feed ValidatorManager. Send runs the light
 * checks, expands recipients into a cached id list, runs the heavy checks that read that cache,
 * asks the user to confirm, uploads attachments, and then creates or updates through
 * CalendarServiceManager. Derived properties compare the suggested number of timeslots with the
 * number already added, to drive the warning texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.Calendar;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Exceptions.API;
using TellaRa.Exceptions.AL;
using TellaRa.Interfaces;
using TellaRa.Models;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.CreateEvent.TimeslotEvent;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Common;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.Views.Calendar;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.ServiceManagers;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    public class EditConversationMeetingViewModel : BaseViewModel, IEditFormWithFileViewModel<IMetaDataFileViewModel>
    {
        /// <summary>
        /// Set to true by SetGroup when a group is being chosen in GroupManager. It is not changed
        /// anywhere else in this class.
        /// </summary>
        public bool IsInGroup;
        /// <summary>
        /// SetGroup switches this off when the meeting is made from a group, so the recipient
        /// picker can't be used.
        /// </summary>
        public bool AllowToSelectForRecipient { get; private set; } = true;
        public List<ISearchRecipientCellData> Recipients { get; set; } = new List<ISearchRecipientCellData>();
        /// <summary>
        /// The co-organizers as currently edited. Send compares them with OriginalCoCreators to
        /// detect removals.
        /// </summary>
        public List<ISearchRecipientCellData> CoCreators { get; set; } = new List<ISearchRecipientCellData>();
        /// <summary>
        /// A snapshot of the co-organizers taken when an existing meeting is loaded. It is built by
        /// its own Select, so it is a separate list from CoCreators, and AnyCoCreatorsRemoved uses
        /// it as the baseline.
        /// </summary>
        public List<ISearchRecipientCellData> OriginalCoCreators { get; set; } = new List<ISearchRecipientCellData>();
        /// <summary>
        /// The invitee groups already on the meeting. They are passed with Recipients to
        /// EventEditFormDomainService.GetInviteeGroupsForRequest when the request is built.
        /// </summary>
        public List<EventGroupWithRolesDTO> ExistingGroups = new List<EventGroupWithRolesDTO>();

        public string Description { get; set; } = "";
        public List<IMetaDataFileViewModel> UploadFiles { get; set; } = new List<IMetaDataFileViewModel>();
        /// <summary>
        /// The recipients flattened to single profiles. NumberOfRecipientsBasedOnMeetingType counts
        /// them, so the timeslot suggestions depend on this list being populated.
        /// </summary>
        public List<ProfileRecipientViewModel> ProfileRecipients { get; set; } = new List<ProfileRecipientViewModel>();
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        /// <summary>
        /// Each label is translated each time it is read, so it follows the current language. Most
        /// are upper-cased for section headers.
        /// </summary>
        public static string SETTINGS_LABEL => "CALENDAR_SETTINGS_MEETING_LABEL".Translate().ToUpper();
        public static string TitleLabelText => "CALENDAR_LABEL_EVENT_TITLE".Translate().ToUpper();
        public static string TypeLabelText => "CALENDAR_LABEL_EVENT_TYPE".Translate().ToUpper();
        public static string SaveButtonText => "CALENDAR_BUTTON_SAVE".Translate();
        public static string CancelButtonText => "CALENDAR_BUTTON_CANCEL".Translate();
        public static string InstitutionLabelText => "CALENDAR_CREATE_EVENT_ASSOCIATED_INSTITUTION_LABEL".Translate().ToUpper();
        public static string RecipientLabelText => "CALENDAR_LABEL_EVENT_ATTENDEE".Translate().ToUpper();
        public static string CoCreatorLabelText => "CALENDAR_CREATE_EVENT_CO_CREATOR_PLURAL_LABEL".Translate().ToUpper();
        public static string RecipientEditorPlaceholderText => "MESSAGE_SEARCH_PLACEHOLDER".Translate();
        public static string MeetingDurationLabelText => "CALENDAR_TITLE_MEETING_DURATION".Translate().ToUpper();
        public static string MeetingPauseAfterLabelText => "CALENDAR_TITLE_PAUSE_AFTER".Translate().ToUpper();
        public static string MeetingPauseDurationLabelText => "CALENDAR_TITLE_PAUSE_DURATION".Translate().ToUpper();
        public static string MeetingPauseDurationLabelAccessibilityText => "CALENDAR_TITLE_PAUSE_DURATION".Translate();
        public static string MeetingContentLabelText => "CALENDAR_LABEL_EVENT_DESCRIPTION".Translate().ToUpper();
        public static string NumberOfTimeSlotsSectionTitle => "CALENDAR_NUMBER_OF_TIMESLOTS_TITLE".Translate().ToUpper();
        public static string AddTimeslotButtonText => "CALENDAR_LABEL_MEETING_EVENT_ADD_TIME".Translate();
        public static string IsChildrenGoingLabelText => "CALENDAR_TITLE_WITH_CHILDREN".Translate().ToUpper();
        public static string MeetingDescriptionLabelText => "CALENDAR_LABEL_EVENT_DESCRIPTION".Translate().ToUpper();
        public static string CancelInfoText => "CALENDAR_CANCEL_INFO".Translate() + "\n" + "CALENDAR_CANCEL_INFO_2".Translate();
        public static string DescriptionEditPlaceHolderText => "MESSAGE_TYPING_PLACEHOLDER".Translate();
        public static string DescriptionTextFieldText => "CALENDAR_LABEL_EVENT_DESCRIPTION".Translate();
        public static string TitleEditPlaceholderText => "CALENDAR_ADD_SUBJECT".Translate();
        public static string RecipientEditPlaceholderText => "MESSAGE_SEARCH_PLACEHOLDER".Translate();
        public static string AccessCreateButtonText => "ACCESS_ADD_BUTTON".Translate();
        public static string AccessSaveButtonText => "BUTTON_SAVE".Translate();
        public static string DeadlineTitleLabel => "CALENDAR_DEADLINE_TITLE".Translate().ToUpper();
        public static string DeadlineLabelText => "CALENDAR_DEADLINE_LABEL_TEXT".Translate().ToUpper();
        public static string NumberOfParticipantsPerTimeSlotTitle => "CALENDAR_NUMBER_OF_PARTICIPANTS_PER_TIMESLOT_TITLE".Translate().ToUpper();
        public static string NumberOfParticipantsPerTimeSlotEditTextPlaceholder => "SELECT_AMOUNT".Translate();
        public static string NumberOfParticipantsPerTimeSlotTooltip => "CALENDAR_NUMBER_OF_PARTICIPANTS_PER_TIMESLOT_TOOLTIP".Translate();
        public static string NumberOfParticipantsPerTimeSlotTooltipTitle => "CALENDAR_NUMBER_OF_PARTICIPANTS_PER_TIMESLOT_TOOLTIP_TITLE".Translate();

        /// <summary>
        /// The order matters: InstitutionViewModel is set first, because
        /// GetMeetingTypeViewModelList reads it to decide which meeting types are offered. The
        /// first offered type becomes the default, and the title is seeded from that type's text.
        /// If no type is offered, it falls back to EventType.Meeting with an empty title.
        /// </summary>
        public EditConversationMeetingViewModel(DateTime? selectedDate = null)
        {
            // An active delegate fixes the institution to the delegate's own. Without a delegate,
            // the first institution where the user may handle some kind of conversation meeting is
            // used.
            InstitutionViewModel = !string.IsNullOrEmpty(DelegateAccessManager.Instance.CurrentDelegate?.InstitutionCode)
                ? ProfileManager.Instance.Profile.GetInstituionViewModel(DelegateAccessManager.Instance.CurrentDelegate.InstitutionCode)
                : GetAvailableInstitutionViewModels().FirstOrDefault();
            var defaultMeetingType = GetMeetingTypeViewModelList().FirstOrDefault();
            MeetingType = defaultMeetingType?.Type ?? EventType.Meeting;
            Title = defaultMeetingType?.ToString() ?? string.Empty;
            // A new meeting starts with 30-minute meetings, no pause and a single blank timeslot
            // for the user to fill in.
            MeetingPauseDurationInMinutes = 0;
            MeetingDurationInMinutes = 30;
            MeetingTimeslots = new List<ConversationMeetingTimeslotViewModel>
            {
                new ConversationMeetingTimeslotViewModel()
            };
          
            Attachments = new List<AulaFileResultViewModel>();
            // Any group chosen in GroupManager is applied last, so its recipient is added after
            // the defaults are set.
            SetGroup();
        }

        /// <summary>
        /// Copies an existing meeting into editable state. Existing recipients are marked not
        /// removable, and the co-organizers are loaded twice so that later edits can be compared
        /// with the original set.
        /// </summary>
        public EditConversationMeetingViewModel(ConversationMeetingViewModel model)
        {

            Id = model.EventId;
            MeetingType = model.Type;
            Title = model.Title;
            Description = model.Description;
            ChildRequired = model.ChildRequired;
            InstitutionViewModel = ProfileManager.Instance.Profile.GetInstituionViewModel(model.InstitutionCode);
            InstitutionCode = model.InstitutionCode;
            MeetingDurationInMinutes = model.MeetingDuration;
            MeetingPauseDurationInMinutes = model.MeetingBreakLength;
            NumberOfTimeSlotBeforePause = model.MeetingBetweenBreaks;
            // Each recipient is rebuilt from its institution profile with Removable off, so
            // invitees already on the meeting can't be taken off in this form.
            Recipients = model.Recipients.Select(x =>
            {
                var profile = RecipientViewModel.CreateFrom(x.InstProfile);
                profile.Removable = false;
                return profile;
            }).Cast<ISearchRecipientCellData>().ToList();
            
            // Every recipient here was built from a profile, so the cast to
            // ProfileRecipientViewModel holds at this point.
            ProfileRecipients = Recipients.Cast<ProfileRecipientViewModel>().ToList();
            
            CoCreators = model.CoCreators.Select(x =>
            {
                return RecipientViewModel.CreateFrom(x.InstProfile);
            }).Cast<ISearchRecipientCellData>().ToList();
            OriginalCoCreators = model.CoCreators.Select(x =>
            {
                return RecipientViewModel.CreateFrom(x.InstProfile);
            }).Cast<ISearchRecipientCellData>().ToList();
            // Each timeslot view model is given the meeting id, which ties it to the existing
            // event.
            MeetingTimeslots = model.Timeslots.Select(ts => new ConversationMeetingTimeslotViewModel(ts, Id)).ToList();
            Attachments = model.Attachments;
            ExistingGroups = model.InviteeGroups ?? new List<EventGroupWithRolesDTO>();
            // A meeting hidden in the creator's own calendar doesn't show the add-to-institution
            // switch as on, even when the server flag is set. ToConversationMeetingParameters
            // turns it back on when the request is sent.
            AddToInstitutionCalendar = !model.HideInOwnCalendar && model.AddedToInstitutionCalendar;
            HideInOwnCalendar = model.HideInOwnCalendar;
            // This must come before ResponseDeadline is set, because that setter keeps the value
            // only while the deadline is enabled.
            IsResponseDeadlineEnabled = model.ResponseDeadline != null;
            ResponseDeadline = model.ResponseDeadline;
            // Id is already set here, so SetGroup won't add the group as a new recipient. It only
            // locks the recipient picker.
            SetGroup();
            CreatorProfileId = model.CreatorProfileId;
            IsCreatorOfEditingMeeting = model.IsCreator;
            IsCoOrganizer = model.IsCoOrganizer;
            NumberOfParticipantsPerTimeSlot = model.NumberOfParticipantsPerTimeSlot;
            // The participants-per-timeslot field is shown only when the meeting already has a
            // value for it.
            ShouldShowNumberOfParticipantsPerTimeSlotEditText = NumberOfParticipantsPerTimeSlot != null;
        }

        /// <summary>
        /// Returns false after showing a message when the user's communication is blocked, or when
        /// Recipients holds more entries than Conf.NUMBER_OF_MAXIMUM_EVENT_RECIPIENTS. Otherwise it
        /// returns true.
        /// </summary>
        public async Task<bool> CheckIfEditable()
        {
            if (ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "MESSAGE_BLOCK_COMMUNICATION_BODY".Translate()
                });
                return false;
            }


            //check if recipients > 300
            if (Recipients.Count > Conf.NUMBER_OF_MAXIMUM_EVENT_RECIPIENTS)
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_MEETING_EVENT_300_RECIPIENTS_WARNING".Translate(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// First throws if MeetingType is not one of the types offered for the current institution.
        /// </summary>
        public string GetTitleStringBySelectingType()
        {
            return GetMeetingTypeViewModelList().First(x => x.Type == MeetingType).Text;
        }

        /// <summary>
        /// If the form isn't dirty, the institution can change without asking. Otherwise the result
        /// is the user's answer to the confirm dialog.
        /// </summary>
        public async Task<bool> ShowConfirmWarningBeforeInstitutionChange()
        {
            if (!CheckModelIsDirty())
            {
                return true;
            }

            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "CALENDAR_CONFIRM_SWITCH_INSTITUTION_1".Translate() + "\n" + "CALENDAR_CONFIRM_SWITCH_INSTITUTION_2".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle
            });
        }

        /// <summary>
        /// The user may fully update the meeting if they are its creator or a co-organizer. They
        /// may also do so if the meeting is hidden in the creator's own calendar and they have the
        /// right to create events only in the institution calendar of the meeting's institution.
        /// </summary>
        bool AllowToUpdateExistingMeeting
        {
            get
            {
                var currentUserIsInstitutionManualMeetingHolder = HideInOwnCalendar
                 && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_ONLY_IN_INSTITUTION_CALENDAR, InstitutionCode);
                return IsCreatorOfEditingMeeting || currentUserIsInstitutionManualMeetingHolder || IsCoOrganizer;
            }
        }
        /// <summary>
        /// Returns the user's OK or Cancel answer to the warning about changing the event type.
        /// </summary>
        public async Task<bool> ShowConfirmWarningBeforeMeetingTypeChange()
        {
            return await ServiceLocator
                                                                .Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                                                                {
                                                                    Title = "CALENDAR_WARNING_CONLICT_EVENT_TITLE".Translate(),
                                                                    Description = "CALENDAR_NOTIFY_MESSAGE_CHANGE_EVENT_TYPE".Translate(),
                                                                    OKBtnTxt = "MESSAGE_BUTTON_OK".Translate().ToUpper(),
                                                                    CancelBtnTxt = "MESSAGE_BUTTON_CANCEL".Translate().ToUpper()
                                                                });
        }

        /// <summary>
        /// Does nothing unless a group is being chosen in GroupManager. For a new meeting (Id null
        /// or 0), the group is added as a recipient that can't be removed. In every case the
        /// recipient picker is then locked.
        /// </summary>
        private void SetGroup()
        {
            if (GroupManager.Instance.ChoosingGroup == null)
            {
                return;
            }

            var group = GroupManager.Instance.ChoosingGroup;

            if (group != null && (Id == null || Id == 0))
            {
                var groupRecipient = RecipientViewModel.CreateFrom(group);
                groupRecipient.Removable = false;
                Recipients.Add(groupRecipient);
            }


            AllowToSelectForRecipient = false;
            IsInGroup = true;
        }

        /// <summary>
        /// The institution can be picked only when the editor is enabled and the user is not acting
        /// as a delegate.
        /// </summary>
        public bool AllowToSelectInstitution =>
            Utils.ShouldShowInstitutionEditor && DelegateAccessManager.Instance.CurrentDelegate == null;

        public bool ShouldShowCoCreators => CoCreators.Any();
        /// <summary>
        /// Both calendar switches need an employee with the matching right on the selected
        /// institution, and are never offered to a co-organizer.
        /// </summary>
        public bool AllowToAddToInstitution => ProfileManager.Instance.IsEmployee()
                                               && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_IN_INSTITUTION_CALENDAR, InstitutionViewModel.InstitutionCode)
                                               && !IsCoOrganizer;
        public bool AllowToHideInOwnCalendar => ProfileManager.Instance.IsEmployee()
                                                && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_ONLY_IN_INSTITUTION_CALENDAR, InstitutionViewModel.InstitutionCode)
                                                && !IsCoOrganizer;
        /// <summary>
        /// True when editing someone else's meeting that the user can't fully update but may handle
        /// through the others'-events permission. Send then asks for an extra confirmation first.
        /// </summary>
        public bool AllowToPartialUpdate =>
            IsEditing
            && !AllowToUpdateExistingMeeting
            && PermissionManager.Instance.CanHandleOthersEvents(InstitutionCode);

        #region View Model Properties

        public long? CreatorProfileId { get; }

        /// <summary>
        /// Inside a group, only institutions where the user may book conversation meetings for that
        /// group are considered. Of those, the method keeps each institution with at least one of
        /// the performance, school parental or daycare parental meeting rights, and keeps the
        /// original order.
        /// </summary>
        public List<InstitutionViewModel> GetAvailableInstitutionViewModels()
        {
            var res = new List<InstitutionViewModel>();
            var availableInstitutionViewModels = GroupManager.Instance.ChoosingGroup?.Id != null ? Utils.GetInstitutionViewModelsForLoggedInUser()
                .Where(x => PermissionManager.Instance.CanBookConversationMeeting(GroupManager.Instance.ChoosingGroup?.Id, x.InstitutionCode)).ToList() : Utils.GetInstitutionViewModelsForLoggedInUser();
            foreach (var model in availableInstitutionViewModels)
            {
                var allowHandlePerformanceMeeting = PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PERFORMANCE_MEETING, model.InstitutionCode);
                var allowHandleParentalMeetingSchool = PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PARENTAL_MEETING_SCHOOL, model.InstitutionCode);
                var allowHandleParentalMeetingDaycare = PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PARENTAL_MEETING_DAYCARE, model.InstitutionCode);

                if (allowHandlePerformanceMeeting || allowHandleParentalMeetingSchool || allowHandleParentalMeetingDaycare)
                {
                    res.Add(model);
                }
            }

            return res;
        }


        /// <summary>
        /// Builds the create or update request. The invitee ids come from the cache filled by
        /// GetFullRecipientList(true), so Send refreshes that cache before calling this.
        /// Attachments are uploaded while the initializer runs, and an upload or block failure is
        /// thrown out of here and handled by Send.
        /// </summary>
        public async Task<CreateTimeslotEventRequest> ToConversationMeetingParameters(IUploadingFileProcessingDelegate processingDelegate)
        {
            var inviteeIds = (await GetFullRecipientList()).Select(x => x.Id).ToArray();
            var inviteeGroups = EventEditFormDomainService
                .GetInviteeGroupsForRequest(ExistingGroups, Recipients);            

            var model = new CreateTimeslotEventRequest
            {
                EventTypeEnum = MeetingType.Value,
                Title = Title,
                TimeSlots = MeetingTimeslots.Select(mts => mts.ToTimeslotDto()).ToArray(),
                BreakLength = MeetingPauseDurationInMinutes,
                MeetingDuration = MeetingDurationInMinutes,
                MeetingsBetweenBreaks = NumberOfTimeSlotBeforePause,
                ChildRequired = ChildRequired,
                EventId = Id,
                FromInstProfileId = DelegateAccessManager.Instance.CurrentDelegate != null ? DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId : InstitutionViewModel.InstitutionProfileId,

                InviteeIds = inviteeIds,
                CoOrganizerIds = CoCreators.OfType<ProfileRecipientViewModel>().Select(x => x.InstitutionProfileId!.Value).ToArray(),
                Description = string.IsNullOrEmpty(Description) ? string.Empty : Description,
                InviteeGroups = inviteeGroups,
                AddToInstitutionCalendar = HideInOwnCalendar || AddToInstitutionCalendar,
                HideInOwnCalendar = HideInOwnCalendar,
                ResponseDeadline = IsResponseDeadlineEnabled ? DateUtils.GetDateStringFormatForRequestApi(ResponseDeadline) : null,
                NumberOfParticipantsPerTimeSlot = NumberOfParticipantsPerTimeSlot,
                
                AttachmentIds = await Utils.UploadFilesV2(this, null, processingDelegate)
            };

            return model;
        }

        /// <summary>
        /// Compares the logged-in profile with the meeting's creator. For a new meeting
        /// CreatorProfileId is null, so this is false.
        /// </summary>
        private bool IsCreator => ProfileManager.Instance.ProfileId == CreatorProfileId;

        /// <summary>
        /// Any Id, 0 included, counts as editing here. PageTitleText and SetGroup treat 0 as new.
        /// </summary>
        private bool IsEditing => Id != null;

        public long? Id { get; set; }

        /// <summary>
        /// Must be filled in. The Required attribute reports MESSAGE_SUBJECT_MISSING when it is
        /// empty.
        /// </summary>
        [Required(ErrorMessageKey = "MESSAGE_SUBJECT_MISSING")] public string Title { get; set; }

        public EventType? MeetingType { get; set; }
        /// <summary>
        /// New meetings can always use the institution calendar switch. Existing ones can use it
        /// only when the current user is the creator.
        /// </summary>
        public bool ShouldEnableAddToInstitutionCalendar => !IsEditing || IsCreator;
        public bool AddToInstitutionCalendar { get; set; }
        public bool HideInOwnCalendar { get; set; }
        public string InstitutionCode { get; set; }
        public bool IsResponseDeadlineEnabled { get; set; }

        private DateTime? _responseDeadline;
        /// <summary>
        /// The setter drops any value while IsResponseDeadlineEnabled is false. For example, with
        /// the switch off, setting a date stores null, so the switch must be turned on before a
        /// deadline is assigned.
        /// </summary>
        public DateTime? ResponseDeadline
        {
            get => _responseDeadline;
            set => _responseDeadline = IsResponseDeadlineEnabled ? value : null;
        }

        /// <summary>
        /// Gives the date picker a value even when no deadline is set. It defaults to five minutes
        /// past midnight of today.
        /// </summary>
        public DateTime ResponseDeadlineForView
        {
            get
            {
                if (ResponseDeadline == null)
                {
                    return DateTime.Now.Date + TimeSpan.FromMinutes(5);
                }
                else
                {
                    return ResponseDeadline.Value;
                }
            }
        }

        private InstitutionViewModel _institutionViewModel;

        /// <summary>
        /// Setting the institution tells InstitutionMessagingCenter which institution code is now
        /// selected, so listeners can react to the switch.
        /// </summary>
        [Required(ErrorMessageKey = "CALENDAR_ALERT_CHOOSE_INSTITUTION")]
        public InstitutionViewModel InstitutionViewModel
        {
            get => _institutionViewModel;
            set
            {
                _institutionViewModel = value;
                InstitutionMessagingCenter.NotifyInstitutionChanged(this, value.InstitutionCode);
            }
        }

        public int MeetingDurationInMinutes { get; set; }
        public int NumberOfTimeSlotBeforePause { get; set; }
        public int MeetingPauseDurationInMinutes { get; set; }

        /// <summary>
        /// Each timeslot view model is validated as well. Its errors are shown inline instead of in
        /// a popup.
        /// </summary>
        [AulaInnerValidation(ShowErrorMessagesInPopup = false)]
        public List<ConversationMeetingTimeslotViewModel> MeetingTimeslots { get; set; }

        public bool ChildRequired { get; set; }

        public List<AulaFileResultViewModel> Attachments { get; set; }

        bool IsCreatorOfEditingMeeting { get; set; }
        bool IsCoOrganizer { get; set; }

        /// <summary>
        /// Uploaded files are attributed to the institution profile of the selected institution.
        /// </summary>
        public long AttachmentInstProfileId => InstitutionViewModel.InstitutionProfileId;

        /// <summary>
        /// The file-sharing notice is always shown for parental meetings. For other types it is
        /// shown only once there is an attachment or a pending upload.
        /// </summary>
        public bool ShouldHideFileInfoAwarenessLabel =>
            MeetingType != EventType.ParentalMeeting && (!Attachments.Any() && !UploadFiles.Any());

        public string FileInfoAwarenessString => "CALENDAR_FILE_SHARING_AWARENESS".Translate();

        #endregion

        /// <summary>
        /// This is async void, so callers can't await it, and the answer from the Yes/Cancel dialog
        /// is not read here.
        /// </summary>
        public async void MoreThan300RecipientsWarning()
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "CALENDAR_EDIT_MEETING_EVENT_300_RECIPIENTS_WARNING".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            });
        }

        public bool IsMoreThan300Recipients => Recipients.Count > 300;

        /// <summary>
        /// Combines the title, type, description, recipients, timeslots, the two calendar switches
        /// and the deadline. Other fields, such as co-creators or durations, don't change the
        /// result.
        /// </summary>
        public override int GetHashCode()
        {
            return Utils.GenerateHashCode(Title, MeetingType, Description, Recipients, MeetingTimeslots,
                HideInOwnCalendar, AddToInstitutionCalendar, ResponseDeadline);
        }

        /// <summary>
        /// Every failure path calls processingDelegate.OnUpdateFailed. When the user declines one
        /// of the confirmation dialogs, the method just returns. The steps run in a fixed order:
        /// light validation, recipient expansion, heavy validation, confirmations, building the
        /// request, then the API call.
        /// </summary>
        public async Task Send(ISendMeetingRequestProcessingDelegate processingDelegate)
        {
            ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();
            var validationResult = await ValidateRegularProcesses();

            if (!validationResult.Success)
            {
                var warningOption = ViewModelUtils.Instance.GetValidationsWarning(validationResult);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(warningOption);
                processingDelegate.OnUpdateFailed();
                return;
            }

            try
            {
                // Refreshes the cached recipient id list. The heavy validators below and
                // ToConversationMeetingParameters read that cache, so this step has to come before
                // them.
                await GetFullRecipientList(true);
            }
            catch (NotAbleToExpandGroupException e)
            {
                processingDelegate.OnUpdateFailed();
                return;
            }

            // The heavy rules here are the 2000-recipient limit, the check for any resolved
            // recipient and the check that no one is both recipient and co-creator.
            validationResult = await ValidatorManager.ValidateHeavyProcess(this);
            if (!validationResult.Success)
            {
                var warningOption = Utils.GetValidationsWarning(validationResult);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(warningOption);
                processingDelegate.OnUpdateFailed();
                return;
            }


            // If any original co-organizer is gone, the user confirms first. Removing all of them
            // uses a different message from removing only some.
            if (AnyCoCreatorsRemoved())
            {
                var confirmed = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = CoCreators.Count == 0 ? "CALENDAR_CONVERSATION_REMOVE_ALL_COCREATORS_TOAST".Translate() : "CALENDAR_CONVERSATION_REMOVE_COCREATOR_TOAST".Translate(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    IsHtmlText = true,
                    OKBtnTxt = "BUTTON_YES".Translate()
                });
                if (!confirmed)
                {
                    return;
                }
            }

            // These two timeslot prompts can't both appear: at most one of
            // NumberOfTooManyTimeSlots and NumberOfMissingTimeSlots is above zero.
            if (NumberOfTooManyTimeSlots > 0)
            {
                var confirmed = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_TOO_MANY_TIMESLOTS_CONFIRM_MODAL_TEXT".Translate(),
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                });
                if (!confirmed)
                {
                    return;
                }
            }

            if (NumberOfMissingTimeSlots > 0)
            {
                var confirmed = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_MISSING_TIMESLOTS_CONFIRM_MODAL_TEXT".Translate(),
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                });
                if (!confirmed)
                {
                    return;
                }
            }

            if (AllowToPartialUpdate)
            {
                var confirmation = await BaseEventViewModel.ShowEditEventOrMeetingOfOthersWarning();
                if (!confirmation)
                {
                    return;
                }
            }

            var service = new CalendarServiceManager();
            CreateTimeslotEventRequest model;
            try
            {
                model = await ToConversationMeetingParameters(processingDelegate);
            }
            catch (PushAttachmentException e)
            {
                processingDelegate.OnUpdateFailed();
                return;
            }
            catch (BlockCommunicationException e)
            {
                processingDelegate.OnUpdateFailed();
                return;
            }

            try
            {
                processingDelegate.StartUploadingEntity();
                // With no Id a new meeting is created, and success means the returned nullable
                // value is present. Otherwise the update call's boolean result is used.
                var success = Id == null ? (await service.CreateConversationMeeting(model)).HasValue : await service.UpdateConversationMeeting(model);
                if (success)
                {
                    processingDelegate.OnUpdateSuccessfully();
                    return;
                }

                processingDelegate.OnUpdateFailed();
                return;
            }
            catch (ApiFailWithDetailsException<CalendarResourceConflict> e)
            {
                processingDelegate.OnResourcesConflicted(e.DetailsData);
            }
        }

        /// <summary>
        /// Runs only the validators not marked heavy. Send runs the heavy ones separately, after
        /// expanding recipients.
        /// </summary>
        public async Task<ValidationResult> ValidateRegularProcesses()
        {
            return await ValidatorManager.Validate(this);
        }

        /// <summary>
        /// Returns true as soon as an original co-creator's ProfileId is missing from the current
        /// CoCreators. Both lists are cast to ProfileRecipientViewModel. Adding co-creators alone
        /// never makes this true.
        /// </summary>
        private bool AnyCoCreatorsRemoved()
        {
            foreach (var origCoCreator in OriginalCoCreators)
            {
                if (!CoCreators.Any(newCoCreators =>
                        ((ProfileRecipientViewModel)newCoCreators).ProfileId == ((ProfileRecipientViewModel)origCoCreator).ProfileId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// School-home and parental meetings search for children and child subgroups, and other
        /// types search for employees and employee subgroups. The search opens on focus only for
        /// employees, and results are limited by the invite-to-event permission.
        /// </summary>
        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientViewModel()
        {
            var recipientTypeEnum = SearchRecipientTypeEnum.None;
            if (MeetingType == EventType.SchoolHomeMeeting
                || MeetingType == EventType.ParentalMeeting)
            {
                recipientTypeEnum |= SearchRecipientTypeEnum.Children |
                                     SearchRecipientTypeEnum.SubGroupChildren;
            }
            else
            {
                recipientTypeEnum |= SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.SubGroupEmployee;
            }

            var vm = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(GetRecipientTask, recipientTypeEnum, isSingleSelection: false,
                allowCallOnInitialFocus: ProfileManager.Instance.IsEmployee(),
                   new List<PermissionEnum>{PermissionEnum.INVITE_TO_EVENT});
            vm.FilterSelectedData = FilterSelectedData;
            return vm;
        }

        /// <summary>
        /// Co-creators are picked from employees only, and the search never starts on initial
        /// focus.
        /// </summary>
        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchCoCreatorViewModel()
        {
            var recipientTypeEnum = SearchRecipientTypeEnum.Employee;
            var vm = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(GetCoCreatorTask, recipientTypeEnum, isSingleSelection: false,
                allowCallOnInitialFocus: false);
            vm.FilterSelectedData = FilterSelectedData;
            return vm;
        }

        /// <summary>
        /// Passes what the user picked through the domain service, which decides which recipients
        /// the picker keeps.
        /// </summary>
        private static async Task<IEnumerable<IControlWithText>> FilterSelectedData(IEnumerable<IControlWithText> selectedData)
        {
            return EditConversationMeetingDomainService.GetRecipientsFromSelectedData(selectedData);
        }

        /// <summary>
        /// Holds the result of the last refresh. It stays null until GetFullRecipientList(true) has
        /// run once.
        /// </summary>
        List<ObjectWithId> _getFullRecipientListCache;

        /// <summary>
        /// Without getNewCache this returns the last cached list untouched. With it, the
        /// recipients, groups included, are expanded to profiles. For school-home and parental
        /// meetings only child profiles are kept, and for other types only employee profiles. In
        /// both cases profiles without an institution profile id are dropped.
        /// </summary>
        async Task<List<ObjectWithId>> GetFullRecipientList(bool getNewCache = false)
        {
            if (!getNewCache)
            {
                return _getFullRecipientListCache;
            }

            var recipientProfiles = await Utils.GetFinalRecipientsList(Recipients);
            var fullRecipientList = new List<ObjectWithId>();
            if (!IsSchoolHomeOrParentalMeeting)
            {
                fullRecipientList.AddRange(recipientProfiles.Where(x => x.PortalRole == PortalRole.Employee)
                    .Where(x => x.InstitutionProfileId != null)
                    .Select(x => new ObjectWithId(x.InstitutionProfileId!.Value)));
                        
            }
            
            else
            {
                fullRecipientList.AddRange(recipientProfiles.Where(x => x.PortalRole == PortalRole.Child)
                    .Where(x => x.InstitutionProfileId != null)
                    .Select(x => new ObjectWithId(x.InstitutionProfileId!.Value)));
            }

            return _getFullRecipientListCache = fullRecipientList;
        }

        /// <summary>
        /// The user's own institution profiles are left out of the count. For example, 2001 entries
        /// with one of them the user gives 2000, which still passes.
        /// </summary>
        async Task<bool> CheckIfRecipientsLowerThan2000()
        {
            var institutionProfileIdList = ProfileManager.Instance.InstitutionProfileIdList;
            var participantsWithoutUser = (await GetFullRecipientList()).Count(x => institutionProfileIdList.Contains(x.Id) == false);
            return 2000 >= participantsWithoutUser;
        }

        /// <summary>
        /// True means no overlap. Intervals are compared as half-open, so a slot ending at 10:00
        /// and another starting at 10:00 don't overlap. The same slot object is never compared with
        /// itself.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_CREATE_MEETING_OVERLAPPING_TIMESLOTS")]
        public bool OverlappingTimeslots => CheckIfTimespanIsOverlapping();

        bool CheckIfTimespanIsOverlapping()
        {
            return !MeetingTimeslots.Any(a =>
                MeetingTimeslots.Any(b => a != b && a.StartDateTime < b.EndDateTime &&
                                          a.EndDateTime > b.StartDateTime));
        }

        /// <summary>
        /// Passes when the deadline switch is off. Otherwise the deadline must be no later than the
        /// latest timeslot start. A null deadline with the switch on makes the lifted comparison
        /// false.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_DEADLINE_TOO_LATE")]
        public bool DeadlineTimeIsOk
        {
            get
            {
                return IsResponseDeadlineEnabled == false ||
                       ResponseDeadline <= GetLatestStartTimeFromTimeSlots();
            }
        }

        /// <summary>
        /// With no start times at all this returns DateTime.MaxValue, so any deadline passes. Slots
        /// without a start time count as DateTime.MinValue and so never win the maximum.
        /// </summary>
        public DateTime GetLatestStartTimeFromTimeSlots()
        {
            if (!MeetingTimeslots.Any(x => x.StartDateTime != null))
            {
                return DateTime.MaxValue;
            }

            return MeetingTimeslots.Max(x => x.StartDateTime ?? DateTime.MinValue);
        }

        /// <summary>
        /// A heavy rule with priority 1. It reads the recipient cache that Send has just refreshed.
        /// </summary>
        [IsTrue(ErrorMessageKey = "RECIPIENT_INVITE_OVER_LIMIT_EVENT", HeavyValidationAttribute = true, Priority = 1)]
        public Task<bool> LowerThan2000Recipients => CheckIfRecipientsLowerThan2000();

        /// <summary>
        /// A quick light check that the recipient list isn't empty. CheckRecipientsFurther repeats
        /// it against the expanded recipients.
        /// </summary>
        [IsTrue(ErrorMessageKey = "MESSAGE_RECIPIENT_MISSING", Priority = 1)]
        public bool CheckRecipients => Recipients != null && Recipients.Any();

        [IsTrue(ErrorMessageKey = "MESSAGE_RECIPIENT_MISSING", HeavyValidationAttribute = true)]
        public Task<bool> CheckRecipientsFurther => CheckIfThereIsAnyRecipients();

        [IsTrue(ErrorMessageKey = "CALENDAR_MEETING_USER_CANNOT_BE_RECIPIENT_AND_COCREATOR_WARNING", HeavyValidationAttribute = true)]
        public Task<bool> CheckUsersCannotBeBothRecipientAndCoCreator => CheckUsersCannotBeBothRecipientAndCoCreatorForPerformanceMeeting();

        /// <summary>
        /// Applies only to performance meetings. Direct profile recipients and the filtered members
        /// of each role grouping are gathered, and the check fails if any co-creator's ProfileId
        /// matches one of them. Co-creators are cast to ProfileRecipientViewModel.
        /// </summary>
        async Task<bool> CheckUsersCannotBeBothRecipientAndCoCreatorForPerformanceMeeting()
        {
            if (MeetingType != EventType.PerformanceMeeting)
            {
                return true;
            }
            var profilesInRecipient = Recipients.OfType<ProfileRecipientViewModel>().ToList();

            var groupRecipients = Recipients.OfType<RecipientRoleGroupingViewModel>().ToList();
            foreach (var roleGrouping in groupRecipients)
            {
                // The grouping's members must be loaded and filtered before its Profiles are read.
                await roleGrouping.PrepareProfiles();
                roleGrouping.FilterOutWrongMemberships();
                profilesInRecipient.AddRange(roleGrouping.Profiles ?? new List<ProfileRecipientViewModel>());
            }

            var profilesInCoCreator = CoCreators.Cast<ProfileRecipientViewModel>().ToList();   

            return !profilesInCoCreator.Any(coCreator =>
                profilesInRecipient.Any(recipient => coCreator.ProfileId == recipient.ProfileId));
        }

        /// <summary>
        /// Only the first recipient decides the result. If it is a group recipient, the cached
        /// expanded list must not be empty; any other first entry counts as found. Both branches
        /// break after the first entry.
        /// </summary>
        async Task<bool> CheckIfThereIsAnyRecipients()
        {
            if (Recipients == null || Recipients.Any() == false)
            {
                return false;
            }

            var isAnyRecipientFound = false;

            foreach (var recipient in Recipients)
            {
                if (recipient is GroupRecipientViewModel)
                {
                    isAnyRecipientFound = (await GetFullRecipientList()).Any();
                    break;
                }

                isAnyRecipientFound = true;
                break;
            }

            return isAnyRecipientFound;
        }

        /// <summary>
        /// The with-children option is hidden for performance meetings.
        /// </summary>
        public bool ShouldShowChildrenIsGoingEditor => MeetingType != EventType.PerformanceMeeting;

        public bool AllowToSelectForCoCreators => PermissionManager.Instance.CanAddCoCreator();

        /// <summary>
        /// Id 0 counts as a new meeting for the title.
        /// </summary>
        public string PageTitleText =>
            Id != null && Id != 0
                ? "CALENDAR_TITLE_EDIT_MEETING_EVENT".Translate().ToUpper()
                : "CALENDAR_TITLE_CREATE_MEETING_EVENT".Translate().ToUpper();

        /// <summary>
        /// The second format argument is an apostrophe when the institution name ends in a
        /// lowercase 's', and "S" otherwise. This builds the possessive form of the upper-cased
        /// name.
        /// </summary>
        public string AddToInstitutionText =>
            string.Format("CALENDAR_ADD_TO_INSTITUTION_TITLE".Translate().ToUpper(),
                InstitutionViewModel.Name.ToUpper(),
                InstitutionViewModel.Name.Last() == 's' ? "'" : "S");
        public string HideInOwnCalendarText =>
            string.Format("CALENDAR_ADD_ONLY_TO_INSTITUTION_TITLE".Translate().ToUpper(),
                InstitutionViewModel.Name.ToUpper(),
                InstitutionViewModel.Name.Last() == 's' ? "'" : "S");

        public bool IsSchoolHomeOrParentalMeeting =>
            MeetingType == EventType.ParentalMeeting || MeetingType == EventType.SchoolHomeMeeting;

        /// <summary>
        /// Rebuilds ProfileRecipients without the current user. If any recipient is not a single
        /// profile, the whole list is expanded through Utils.GetFinalRecipientsList. Otherwise the
        /// profiles are filtered locally.
        /// </summary>
        public async Task PopulateFullProfileRecipients()
        {
            ProfileRecipients.Clear();
            Func<ProfileRecipientViewModel, bool> filterCondition = profile => profile.ProfileId != ProfileManager.Instance.ProfileId;
            if (!Recipients.All(x => x is ProfileRecipientViewModel))
            {
                ProfileRecipients.AddRange(await Utils.GetFinalRecipientsList(Recipients,filterCondition));
            }
            else
            {
                ProfileRecipients.AddRange(Recipients.Cast<ProfileRecipientViewModel>().Where(filterCondition));
            }
        }

        /// <summary>
        /// Only refreshes the flattened list while the group dashboard is open.
        /// </summary>
        public async Task PopulateFullProfileRecipientsIfInGroupDashboard()
        {
            if(GroupManager.Instance.IsInGroupDashboard)
                await PopulateFullProfileRecipients();
        }

        /// <summary>
        /// Counts children for school-home and parental meetings and employees for other types.
        /// This matches the roles GetFullRecipientList keeps.
        /// </summary>
        int NumberOfRecipientsBasedOnMeetingType => IsSchoolHomeOrParentalMeeting ? ProfileRecipients.Count(x => x.PortalRole == PortalRole.Child) : ProfileRecipients.Count(x => x.PortalRole == PortalRole.Employee);

        /// <summary>
        /// Only timeslots with both a start and an end time take part in the timeslot counts and
        /// the duration check.
        /// </summary>
        List<ConversationMeetingTimeslotViewModel> MeetingTimeSlotsWithStartAndEndTime => MeetingTimeslots.Where(x => x.StartTime != null && x.EndTime != null).ToList();

        /// <summary>
        /// Needs at least one complete slot, and each complete slot must last at least one meeting,
        /// in whole minutes. For example, 9:00 to 9:25 with 30-minute meetings fails.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_MUST_BE_ENOUGH_TIME_FOR_AT_LEAST_A_MEETING_WARNING")]
        public bool IsEveryTimeSlotHasEnoughTimeForAtLeastOneMeeting => MeetingTimeSlotsWithStartAndEndTime.Any() && MeetingTimeSlotsWithStartAndEndTime.All(x => ((int)(x.EndTime.Value - x.StartTime.Value).TotalMinutes) >= MeetingDurationInMinutes); 
        /// <summary>
        /// Leaves exactly one blank timeslot. This is the same state a new meeting starts in.
        /// </summary>
        public void ResetMeetingTimeSlots()
        {
            MeetingTimeslots.Clear();
            MeetingTimeslots.Add(new ConversationMeetingTimeslotViewModel());
        }

        public bool ShouldShowNumberOfParticipantsPerTimeSlotSection => IsSchoolHomeOrParentalMeeting;
        public bool ShouldEnableEditingNumberOfParticipantsPerTimeSlot => !IsEditing;

        public int? NumberOfParticipantsPerTimeSlot { get; set; }

        public bool ShouldShowNumberOfParticipantsPerTimeSlotEditText { get; set; }

        /// <summary>
        /// Skipped while editing or when the field is hidden. Otherwise a null value fails, because
        /// lifted comparisons with null are false, and so does any value outside 2 to 10.
        /// </summary>
        [IsTrue(
            ErrorMessageKey = "CALENDAR_NUMBER_OF_PARTICIPANTS_PER_TIMESLOT_BETWEEN_2_AND_10_WARNING")]
        public bool IsNumberOfParticipantsPerTimeSlotBetween2And10Validation => IsEditing || !ShouldShowNumberOfParticipantsPerTimeSlotEditText || (2 <= NumberOfParticipantsPerTimeSlot && NumberOfParticipantsPerTimeSlot <= 10);

        public bool ShouldShowNumberOfTimeSlotsSection => IsSchoolHomeOrParentalMeeting;

        /// <summary>
        /// Without a per-slot participant count there is one slot per recipient. With one, it
        /// rounds up; for example, 7 children at 2 per slot gives ceil(3.5) = 4.
        /// </summary>
        public int NumberOfSuggestedTimeSlots => !ShouldShowNumberOfParticipantsPerTimeSlotEditText || NumberOfParticipantsPerTimeSlot == null ? NumberOfRecipientsBasedOnMeetingType : (int)Math.Ceiling((double)NumberOfRecipientsBasedOnMeetingType / (double)NumberOfParticipantsPerTimeSlot.Value);

        static string SuggestedNumberOfTimeSlotsTemplateText => "CALENDAR_SUGGESTED_NUMBER_OF_TIMESLOTS".Translate();

        /// <summary>
        /// Returns the plain template and the bold part, each formatted with the same suggested
        /// count.
        /// </summary>
        public (string TextWithoutHtml, string BoldTextHtmlEncoded) GetTwoSuggestedNumberOfTimeSlotsTextsHtmlEncoded()
        {
            return (string.Format(SuggestedNumberOfTimeSlotsTemplateText, NumberOfSuggestedTimeSlots), string.Format(NumberOfTimeSlotsBoldText, NumberOfSuggestedTimeSlots));
        }

        public bool ShouldShowSuggestedNumberOfTimeSlotsText => NumberOfRecipientsBasedOnMeetingType >= 1;

        /// <summary>
        /// The domain service works out how many meetings fit into the complete timeslots, using
        /// the meeting length, the pause length and the meetings between pauses.
        /// </summary>
        int NumberOfAlreadyAddedTimeSlots => EditConversationMeetingDomainService.GetNumberOfAlreadyAddedTimeSlots (MeetingTimeSlotsWithStartAndEndTime, MeetingDurationInMinutes, MeetingPauseDurationInMinutes, NumberOfTimeSlotBeforePause);

        static string AlreadyAddedNumberOfTimeSlotsTemplateText => "CALENDAR_ALREADY_ADDED_NUMBER_OF_TIMESLOTS".Translate();

        public (string TextWithoutHtml, string BoldTextHtmlEncoded) GetTwoAlreadyAddedNumberOfTimeSlotsTextsHtmlEncoded()
        {
            return (string.Format(AlreadyAddedNumberOfTimeSlotsTemplateText, NumberOfAlreadyAddedTimeSlots), string.Format(NumberOfTimeSlotsBoldText, NumberOfAlreadyAddedTimeSlots));
        }

        /// <summary>
        /// Clamped at zero. For example, 4 suggested and 6 added gives 0 missing.
        /// </summary>
        int NumberOfMissingTimeSlots => Math.Max(NumberOfSuggestedTimeSlots - (NumberOfAlreadyAddedTimeSlots), 0);

        static string NumberOfTimeSlotsBoldText => "CALENDAR_NUMBER_OF_TIMESLOT_BOLD_PART".Translate();

        static string MissingTimeSlotsWarningInfoTemplateText => "CALENDAR_MISSING_TIMESLOTS_WARNING_INFO".Translate();

        /// <summary>
        /// Shown only for school-home and parental meetings, when slots are missing and there is at
        /// least one recipient of the counted role.
        /// </summary>
        public bool ShouldShowMissingTimeSlotsWarningInfoText => IsSchoolHomeOrParentalMeeting && NumberOfMissingTimeSlots > 0 && NumberOfRecipientsBasedOnMeetingType > 0;

        /// <summary>
        /// With a single timeslot, the extra time needed is the full length of the suggested
        /// meetings minus that slot's length. For example, 4 suggested 30-minute meetings with a
        /// 10-minute pause after every 2 need 130 minutes, and a slot from 9:00 to 10:00 leaves 70.
        /// With more slots, only the missing meetings are turned into time.
        /// </summary>
        public string MissingTimeSlotWarningInfoText
        {
            get
            {
                if (!ShouldShowMissingTimeSlotsWarningInfoText)
                {
                    return string.Empty;
                }
                string warningTimeSpanText;
                if (MeetingTimeslots.Count == 1)
                {
                    var fullMeetingDurationInMin = GetTimeDurationForTimeSlots(NumberOfSuggestedTimeSlots);
                    var selectedTimeSlot = MeetingTimeslots[0];
                    // An incomplete slot counts as zero minutes, and a reversed slot is clamped to
                    // zero.
                    var selectedTimeSlotDurationInMin = selectedTimeSlot.StartTime != null &&
                                                      selectedTimeSlot.EndTime != null
                                                ? Math.Max((int)(selectedTimeSlot.EndTime.Value -
                                                                 selectedTimeSlot.StartTime.Value).TotalMinutes, 0)
                                                : 0;
                    warningTimeSpanText = EditConversationMeetingDomainService.GetTimeSpanText(
                        TimeSpan.FromMinutes(fullMeetingDurationInMin - selectedTimeSlotDurationInMin));
                }
                else
                {
                    warningTimeSpanText = EditConversationMeetingDomainService.GetTimeSpanText(
                        TimeSpan.FromMinutes(GetTimeDurationForTimeSlots(NumberOfMissingTimeSlots)));
                }
                var numberOfTimeSlotText = NumberOfTimeSlotText(NumberOfMissingTimeSlots);
                return string.Format(MissingTimeSlotsWarningInfoTemplateText, numberOfTimeSlotText,
                    warningTimeSpanText);
            }
        }

        /// <summary>
        /// This mirrors NumberOfMissingTimeSlots. For example, 4 suggested and 6 added gives 2 too
        /// many.
        /// </summary>
        int NumberOfTooManyTimeSlots => Math.Max(NumberOfAlreadyAddedTimeSlots - NumberOfSuggestedTimeSlots, 0);

        static string TooManyTimeSlotsWarningInfoTemplateText => "CALENDAR_TOO_MANY_TIMESLOTS_WARNING_INFO".Translate();

        public bool ShouldShowTooManyTimeSlotsWarningInfoText => IsSchoolHomeOrParentalMeeting && NumberOfTooManyTimeSlots > 0;

        public string TooManyTimeSlotsWarningInfoText
        {
            get
            {
                if (!ShouldShowTooManyTimeSlotsWarningInfoText)
                {
                    return string.Empty;
                }
                var warningTimeSpanText = EditConversationMeetingDomainService.GetTimeSpanText(TimeSpan.FromMinutes(GetTimeDurationForTimeSlots(NumberOfTooManyTimeSlots)));
                var numberOfTimeSlotText = NumberOfTimeSlotText(NumberOfTooManyTimeSlots);
                return string.Format(TooManyTimeSlotsWarningInfoTemplateText, numberOfTimeSlotText, warningTimeSpanText);
            }
        }

        /// <summary>
        /// The total is the meetings' length plus a pause for every completed group except the
        /// last. For example, 5 meetings of 30 minutes with a 10-minute pause after every 2 gives
        /// 150 + ceil(5/2 - 1) * 10 = 150 + 20 = 170.
        /// </summary>
        int GetTimeDurationForTimeSlots(int numberOfTimeSlots)
        {
            var timeslotDuration = numberOfTimeSlots * MeetingDurationInMinutes;
            var breakDuration = (int)Math.Ceiling((double)numberOfTimeSlots / (double)NumberOfTimeSlotBeforePause - 1) * MeetingPauseDurationInMinutes;
            return timeslotDuration + breakDuration;
        }


        /// <summary>
        /// Uses the singular word only for exactly one meeting. Zero and other counts get the
        /// plural.
        /// </summary>
        string NumberOfTimeSlotText(int numberOfTimeSlots)
        {
            return $"{numberOfTimeSlots} {(numberOfTimeSlots != 1 ? "CALENDAR_MEETING_PLURAL".Translate() : "CALENDAR_MEETING_SINGULAR".Translate())}";
        }

        /// <summary>
        /// Returns an empty list when no institution is selected. Otherwise each type is added in a
        /// fixed order if the user has its right on the institution: performance, daycare parental,
        /// then school-home. The first entry is the default for new meetings.
        /// </summary>
        public List<ConversationMeetingTypeViewModel> GetMeetingTypeViewModelList()
        {
            List<ConversationMeetingTypeViewModel> conversationMeetingTypeViewModelList = new List<ConversationMeetingTypeViewModel>();
            if (InstitutionViewModel?.InstitutionCode == null)
            {
                return conversationMeetingTypeViewModelList;
            }
            if (PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PERFORMANCE_MEETING, InstitutionViewModel.InstitutionCode))
            {
                conversationMeetingTypeViewModelList.Add(new ConversationMeetingTypeViewModel(EventType.PerformanceMeeting));
            }
            if (PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PARENTAL_MEETING_DAYCARE, InstitutionViewModel.InstitutionCode))
            {
                conversationMeetingTypeViewModelList.Add(new ConversationMeetingTypeViewModel(EventType.ParentalMeeting));
            }
            if (PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_PARENTAL_MEETING_SCHOOL, InstitutionViewModel.InstitutionCode))
            {
                conversationMeetingTypeViewModelList.Add(new ConversationMeetingTypeViewModel(EventType.SchoolHomeMeeting));
            }

            return conversationMeetingTypeViewModelList;
        }

        /// <summary>
        /// Searches children for school-home and parental meetings and employees otherwise, within
        /// the selected institution. When no document type is given, it matches both profiles and
        /// groups.
        /// </summary>
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientTask(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null) =>
            await RecipientViewModel.GetAutoCompleteGroupDatas(new SearchRecipientParameters(text)
            {
                PortalRoles = (IsSchoolHomeOrParentalMeeting ? SearchRecipientParameters.SearchRecipientPortalRoleEnum.Child : SearchRecipientParameters.SearchRecipientPortalRoleEnum.Employee),
                GroupSearchScope = SearchRecipientParameters.GroupSearchScopeEnum.Institutional,
                DocTypes = docType ?? (SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile |
                                       SearchRecipientParameters.SearchRecipientDocTypeEnum.Group),
                InstCode = InstitutionViewModel.InstitutionCode,
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Event,
            }, ctoken);

        /// <summary>
        /// Searches only employee profiles of the selected institution. The filter is given whether
        /// no delegate is active and the meeting creator's profile id.
        /// </summary>
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetCoCreatorTask(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null) =>
            await RecipientViewModel.GetAutoCompleteGroupDatas(new SearchRecipientParameters(text)
            {
                PortalRoles = SearchRecipientParameters.SearchRecipientPortalRoleEnum.Employee,
                ScopeEmployeesToInstitution = true,
                DocTypes = SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile,
                InstCode = InstitutionViewModel.InstitutionCode,
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Event,
                FilterDelegate = new SearchRecipientsFilterDelegate(DelegateAccessManager.Instance.CurrentDelegate == null, new List<long?> { CreatorProfileId })
            }, ctoken);

        /// <summary>
        /// A new timeslot is tied to the current meeting id, which is null for a new meeting.
        /// </summary>
        public ConversationMeetingTimeslotViewModel GenerateTimeSlotViewModel() => new(Id);


        /// <summary>
        /// Lists the names of the resources on timeslots whose resource id is in the conflict's
        /// unavailable set, separated by commas, in one error dialog.
        /// </summary>
        public async Task HandleResourceConflict(CalendarResourceConflict conflictData)
        {
            var meetingWithConflictedResource = MeetingTimeslots.Where(mts =>
                conflictData.UnavailableResourceIds.Contains(mts.Resource.Id)).ToArray();

            var meetingWithConflictedResourceNames = string.Join(", ", meetingWithConflictedResource.Select(x=>x.Resource.Name));
            
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = string.Format("CALENDAR_RESOURCE_CONFLICT_ERROR_FOR_MEETING".Translate(),meetingWithConflictedResourceNames)
            });
        }

        /// <summary>
        /// If the list already holds more than 300 entries, the incoming selection is added to the
        /// end. Otherwise it replaces the list.
        /// </summary>
        public void SetRecipientData(IEnumerable<IControlWithText> recipients)
        {
            if(IsMoreThan300Recipients)
                Recipients.AddRange(recipients.Cast<ISearchRecipientCellData>().ToList());
            else
                Recipients = recipients.Cast<ISearchRecipientCellData>().ToList();
        }
    }
}
