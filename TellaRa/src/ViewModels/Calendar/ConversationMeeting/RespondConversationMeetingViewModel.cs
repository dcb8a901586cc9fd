/*
 * Backs the screen where a school-home, parental or performance meeting is viewed and answered,
 * for one concerning institution profile fixed at construction. Almost every property is computed
 * on each read from the wrapped ConversationMeetingViewModel, that profile id and the
 * ProfileManager, DelegateAccessManager and PermissionManager singletons, so nothing is cached and
 * values follow the wrapped model. Role is derived from AllowToUpdate, AllowToPartialUpdate,
 * employee status and recipient membership, and most visibility flags and the admin timeslot grid
 * branch on it. The async methods build request objects and send them through a new
 * CalendarServiceManager to register, block or remove timeslot answers or delete the meeting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Event;
using static TellaRa.Models.Calendar.Event.EventProfile;
using TellaRa.Models.Calendar.RespondEvent;
using TellaRa.Models.Institutions;
using TellaRa.Models.Common;
using TellaRa.Mapper;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.DomainService.Calendar;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.common;
using TellaRa.Interfaces.Calendar;
using TellaRa.ViewModels.Calendar.CalendarOverview.Landscape;
using IdentityModel;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    /// <summary>
    /// Properties that call GetConcerningProfilesForEvents throw ArgumentException when the wrapped
    /// meeting is not one of the three supported meeting types.
    /// </summary>
    public class RespondConversationMeetingViewModel : BaseViewModel
    {
        /// <summary>
        /// Labels are translated on every read, so they follow the active language; the prefixes
        /// end with a space so a name or count can follow directly.
        /// </summary>
        public static string PageTitle => "POST_DETAIL_TITLE".Translate().ToUpper();
        static string InviteeLabelText => "CALENDAR_PARTICIPANT".Translate();
        static string DeadlineText => "CALENDAR_DEADLINE_VIEW_LABEL_TITLE".Translate();
        public static string LocationText => "CALENDAR_LABEL_MEETING_LOCATION".Translate();
        static string CreatorPrefix => "CALENDAR_LABEL_EVENT_CREATOR".Translate() + " ";
        static string CoCreatorPrefix => "CALENDAR_CO_CREATOR_PREFIX".Translate() + " ";
        static string RegardingChildrenPrefix => "REGARDING_CHILDREN_LABEL".Translate() + " ";
        public static string FileAttachmentLabelText => "LABEL_ATTACHMENTS".Translate();
        static string MoreButtonEditOptionText => "EDIT".Translate();
        public static string MoreButtonDeleteOptionText => "DELETE".Translate();
        public static string ChangeTimeText => "CALENDAR_CHANGE_TIME".Translate().ToUpper();
        public static string DoNoParticipateTextEmployee => "CALENDAR_RESPONSE_NOT_PARTICIPATE_TITLE".Translate().ToUpper();
        public static string DoNotParticipateTextGuardian => "CALENDAR_CONVERSATION_MEETING_DONT_PARTICIPATE".Translate().ToUpper();
        static string AcceptedParticipantLabelText => "CALENDAR_RESPONSE_PARTICIPATE_TITLE".Translate() + " ";
        static string UnansweredParticipantLabelText => "CALENDAR_MISSING_RESPOND_TITLE".Translate() + " ";
        public static string BlockedTimeslotText => "CALENDAR_TIMESLOT_CELL_BLOCKED".Translate();
        public static string BlockedTimeslotTypeText => "CALENDAR_TIMESLOT_TYPE_BLOCKED".Translate().ToUpper();
        public static string NotBookedTimeslotTypeText => "CALENDAR_TIMESLOT_TYPE_NOT_BOOKED".Translate().ToUpper();
        public static string AlreadyBookedTimeslotTypeText => "CALENDAR_TIMESLOT_TYPE_ALREADY_BOOKED".Translate().ToUpper();
        public static string BlockedText => "CALENDAR_TIMESLOT_BLOCKED".Translate();
        public static string RegisterPersonText => "CALENDAR_TIMESLOT_REGISTER_PERSON".Translate();
        public static string ConfirmButtonText => "CALENDAR_BUTTON_SAVE".Translate().ToUpper();
        public static string NotEnoughTimeSlotsForAllParticipantsWarningInfoText => "CALENDAR_NOT_ENOUGH_TIMESLOTS_FOR_ALL_PARTICIPANTS_WARNING_INFO".Translate();
        public static string SendReminderButtonText => "CALENDAR_SEND_REMINDER_BUTTON_TEXT".Translate();
        public static string SendReminderTooltipButtonText => "CALENDAR_SEND_EVENT_REMINDER_TOOLTIP_BUTTON_TEXT".Translate();
        public static string CloseMoreMenuAccessibility => "ACCESS_CLOSE_MORE_MENU".Translate();
        public static string AccessToolbarTitleText => "POST_DETAIL_TITLE".Translate();

        /// <summary>
        /// Starts as an empty model, so the parameterless constructor still leaves something to
        /// read from.
        /// </summary>
        public ConversationMeetingViewModel ConversationMeetingViewModel { get; set; } = new ConversationMeetingViewModel();
        /// <summary>
        /// Used to filter recipient lists and to build the recipient label view models.
        /// </summary>
        readonly EventDetailsDomainService _eventDetailsDomainService = new EventDetailsDomainService();

        /// <summary>
        /// Keeps the empty default model and leaves ConcerningInstProfileId at 0, which
        /// RegisterTimeslot rejects unless a profile id is passed to it.
        /// </summary>
        public RespondConversationMeetingViewModel()
        {
        }

        public RespondConversationMeetingViewModel(ConversationMeetingViewModel conversationMeetingViewModel, long? concerningInstProfileId = null, bool isFromResourceCalendar = false)
        {
            // Must be assigned before the fallback below, because GetLoggedInstProfileId reads
            // InstitutionCode from this model.
            ConversationMeetingViewModel = conversationMeetingViewModel;
            // Without an explicit profile, the meeting is answered for the logged-in or delegate
            // profile; this becomes 0 if the user has no profile in the meeting's institution.
            ConcerningInstProfileId = concerningInstProfileId ?? GetLoggedInstProfileId();
            IsFromResourceCalendar = isFromResourceCalendar;
            // Stamps every timeslot with the concerning profile so timeslot views answer on its
            // behalf.
            ConversationMeetingViewModel.Timeslots.ForEach(x => x.ConcerningInstitutionProfileId = ConcerningInstProfileId);
            // Held in its own settable property, so later assignments change the reminder warning
            // without touching the wrapped model.
            LastReminderDateTime = conversationMeetingViewModel.LastReminderDateTime;
        }

        long EventId => ConversationMeetingViewModel.EventId;

        public DateTime? LastReminderDateTime { get; set; }

        /// <summary>
        /// The "last reminder sent" warning needs both a sent reminder and a visible reminder
        /// section.
        /// </summary>
        public bool ShouldShowLastTimeReminderWasSentWarningInfo => LastReminderDateTime.HasValue && ShouldShowSendReminderSection;

        /// <summary>
        /// Shown only to users who may write messages, are creator or co-organizer, and see at
        /// least one awaiting recipient. GetNumberOfAwaitingRecipientsWhenPickingTimeSlotAsAdmin
        /// returns -1 for non-admins, which the &gt; 0 test also excludes.
        /// </summary>
        public bool ShouldShowSendReminderSection
        {
            get
            {
                if (PermissionManager.Instance.CanWriteMessage())
                {
                    if (ConversationMeetingViewModel.IsCreator || IsCoOrganizer)
                    {
                        if (GetNumberOfAwaitingRecipientsWhenPickingTimeSlotAsAdmin > 0)
                        {
                            // Without a response deadline, reminders stay possible until the
                            // meeting ends, compared with seconds ignored; the section shows only
                            // while that comparison returns -1.
                            if (!ConversationMeetingViewModel.ResponseDeadline.HasValue)
                            {
                                return DateUtils.CompareDatesIgnoringSeconds(DateTime.Now, ConversationMeetingViewModel.EndDateTime) == -1;
                            }
                            
                            // With a deadline, the section disappears once the deadline is
                            // exceeded.
                            return !ConversationMeetingViewModel.IsDeadlineExceeded;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns both Edit and Delete or neither, so the menu is empty for users who may not
        /// change the meeting.
        /// </summary>
        public List<SimpleDropdownPickerModel<SimpleDropdownOption>> GetMoreOptions()
        {
            if (ShouldShowEditAndDeleteButtons)
            {
                return new List<SimpleDropdownPickerModel<SimpleDropdownOption>>
                {
                    new SimpleDropdownPickerModel<SimpleDropdownOption>(SimpleDropdownOption.Edit, MoreButtonEditOptionText),
                    new SimpleDropdownPickerModel<SimpleDropdownOption>(SimpleDropdownOption.Delete, MoreButtonDeleteOptionText)
                };
            }

            return new List<SimpleDropdownPickerModel<SimpleDropdownOption>>();
        }
        
        public string MeetingTitle => ConversationMeetingViewModel.Title;
        /// <summary>
        /// Falls back to today's date when there is no deadline; ShouldShowResponseDeadline hides
        /// the label in that case.
        /// </summary>
        public string DeadlineDateString => DeadlineText + " " + DateUtils.GetDayIncludeShortenedWeekDayAndMonth(ConversationMeetingViewModel.ResponseDeadline ?? DateTime.Now);

        public bool ShouldShowResponseDeadline => ConversationMeetingViewModel.ResponseDeadline != null;
        /// <summary>
        /// Location comes from the timeslot that holds the concerning profile's answer; empty until
        /// that profile has booked one.
        /// </summary>
        public string MeetingLocationString => GetConcerningProfileTimeSlot?.MeetingLocation ?? string.Empty;

        public bool ShouldShowMeetingLocation => HasResponded && !string.IsNullOrEmpty(MeetingLocationString);

        public string MeetingLocationStringAccessibility => !ShouldShowMeetingLocation ? string.Empty : LocationText + " " + MeetingLocationString;

        bool IsSchoolHomeOrParentalOrPerformanceMeeting => ConversationMeetingViewModel.Type == EventType.ParentalMeeting ||
                                                           ConversationMeetingViewModel.Type == EventType.SchoolHomeMeeting ||
                                                           ConversationMeetingViewModel.Type == EventType.PerformanceMeeting;

        public bool ShouldShowNumberParticipantSelectionPage => ProfileManager.Instance.IsEmployee() && IsSchoolHomeOrParentalOrPerformanceMeeting;

        /// <summary>
        /// A null participants-per-slot count compares false, so the multi-participant layout needs
        /// an admin view and more than one seat per slot.
        /// </summary>
        public bool ShouldShowMultipleParticipantsPerTimeSlotItem => (PickTimeslotAsAdmin || ViewAsAdministrator) && ConversationMeetingViewModel.NumberOfParticipantsPerTimeSlot > 1;

        public bool ShouldShowCoCreators => CoCreators.Any();

        public bool ShouldShowFileAttachment => ConversationMeetingViewModel.AttachmentsWithoutMediaFiles.Any();

        /// <summary>
        /// Offered only to someone who has already answered for the concerning profile, cannot edit
        /// the meeting fully or partly, and is still before the deadline.
        /// </summary>
        public bool AllowToChooseDoNotParticipate
        {
            get
            {
                if (!HasResponded ||
                    AllowToUpdate ||
                    ConversationMeetingViewModel.IsDeadlineExceeded ||
                    AllowToPartialUpdate)
                {
                    return false;
                }

                // For performance meetings the concerning profile must be the user's own
                // institution profile, or the delegate's profile while acting as a delegate.
                if (ConversationMeetingViewModel.Type == EventType.PerformanceMeeting)
                {
                    if (DelegateAccessManager.Instance.CurrentDelegate == null)
                    {
                        return ProfileManager.Instance.Profile.Institutions.Select(x => x.InstitutionProfileId).Contains(ConcerningInstProfileId);
                    }

                    return DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId == ConcerningInstProfileId;
                }
                // For other meeting types the concerning profile must be one of the user's
                // children.
                return ProfileManager.Instance.Profile.Children.Select(x => x.InstProfileId).Contains(ConcerningInstProfileId);
            }
        }

        /// <summary>
        /// Set only by the constructor; every lookup of answers, recipients and timeslots for "the
        /// current person" filters on this id.
        /// </summary>
        long ConcerningInstProfileId { get; set; }

        /// <summary>
        /// Administrator combines both admin flags, so a HasFlag check for either flag is true for
        /// it.
        /// </summary>
        [Flags]
        public enum RespondRole
        {
            Self = 1,
            ViewAsAdministrator = 2,
            EditAsAdministrator = 4,
            Administrator = ViewAsAdministrator | EditAsAdministrator
        }

        /// <summary>
        /// Checks run in priority order: full updaters are Administrator, partial updaters
        /// ViewAsAdministrator, then being a recipient gives Self. Example: an employee who is a
        /// recipient gets Self and loses the view flag, while an employee who is not a recipient
        /// gets ViewAsAdministrator. A non-employee who is not a recipient gets no flags at all.
        /// </summary>
        public RespondRole Role
        {
            get
            {
                var role = default(RespondRole);

                if (AllowToUpdate)
                {
                    return RespondRole.Administrator;
                }

                if (AllowToPartialUpdate)
                {
                    return RespondRole.ViewAsAdministrator;
                }

                if (ProfileManager.Instance.IsEmployee())
                {
                    role |= RespondRole.ViewAsAdministrator;
                }

                long instProfileId = ConcerningInstProfileId;
                if (ConversationMeetingViewModel.Recipients.Any(re => re.InstProfile.InstitutionProfileId == instProfileId))
                {
                    return RespondRole.Self;
                }
                return role;
            }
        }
        public bool ViewAsAdministrator => Role.HasFlag(RespondRole.ViewAsAdministrator);

        public bool PickTimeslotAsSelf => Role.HasFlag(RespondRole.Self);

        /// <summary>
        /// Only the full Administrator role carries EditAsAdministrator, so this is true only when
        /// AllowToUpdate holds.
        /// </summary>
        public bool PickTimeslotAsAdmin => Role.HasFlag(RespondRole.EditAsAdministrator);

        /// <summary>
        /// True for partial updaters and for employees who are not recipients.
        /// </summary>
        public bool CanOnlyViewAndNotEditAsAdmin => ViewAsAdministrator && !PickTimeslotAsAdmin;

        /// <summary>
        /// The employee wording is used only when an employee answers for themselves; everyone else
        /// gets the guardian wording.
        /// </summary>
        public string RemoveTimeSlotRegistrationButtonText => PickTimeslotAsSelf && ProfileManager.Instance.IsEmployee()
            ? DoNoParticipateTextEmployee
            : DoNotParticipateTextGuardian;

        public string InviteeText
        {
            get
            {
                // Group-home recipients are included before filtering, so the count covers both
                // kinds of invitee.
                var recipients = _eventDetailsDomainService.GetFilteredListSharedWithRecipients(ConversationMeetingViewModel.Recipients, ConversationMeetingViewModel.GroupHomeRecipients);
                return $"{InviteeLabelText.ToUpper()} ({recipients.Count})";
            }
        }

        public string CreatorText => CreatorPrefix + ConversationMeetingViewModel.CreatorAulaName;

        public string CoCreatorText
        {
            get
            {
                if (CoCreators.Count == 0)
                {
                    return string.Empty;
                }

                // An empty group-home list is passed so that only the co-creators themselves are
                // filtered and named.
                var names = _eventDetailsDomainService.GetFilteredListSharedWithRecipients(ConversationMeetingViewModel.CoCreators, new List<InvitedGroupHome>()).Select(x => x.DisplayName);
                return CoCreatorPrefix + string.Join(", ", names);
            }
        }

        /// <summary>
        /// Single throws unless RegardingChildren holds exactly one entry, so this should be read
        /// only when that holds.
        /// </summary>
        public string RegardingChildrenText => RegardingChildrenPrefix + RegardingChildren.Single();

        [JsonIgnore]
        List<string> RegardingChildren
        {
            get
            {
                if (ViewAsAdministrator || ConversationMeetingViewModel.Type == EventType.PerformanceMeeting)
                {
                    return new List<string>();
                }

                return ConcerningRecipientsProfileDetailsList.DistinctByCustom(x => x.InstitutionProfileId).Select(x => $"{x.FullName} ({x.Metadata})").ToList();
            }
        }

        public string StripHtmlWarningText => "CONFIRM_MESSAGE_REMOVED_STYLE_MEETING".Translate() + Environment.NewLine + "CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate();

        /// <summary>
        /// Built from the single concerning recipient and always drawn with the child role; Single
        /// throws when there is not exactly one match.
        /// </summary>
        public ImageViewModel RegardingChildrenImageViewModel
        {
            get
            {
                var child = ConcerningRecipientsProfileDetailsList.Select(child => child).Single();

                var imageViewModel = new ImageViewModel();
                imageViewModel.InitUser(
                    child.ProfileId,
                    PortalRole.Child,
                    child.FullName,
                    child.ShortName,
                    new DownloadFileFromAulaArguments
                    {
                        Url = child.ProfilePictureUrl
                    },
                    child.InstitutionProfileId
                );

                return imageViewModel;
            }
        }

        /// <summary>
        /// The same request removes either a block or an answer; without a concerning profile id
        /// the request field is left null.
        /// </summary>
        public async Task<bool> DeleteBlockingOrResponseToTimeSlot(long timeslotId, int timeSlotIndexId, int? concerningInstitutionProfileId = null)
        {
            var param = new DeleteTimeslotRequest
            {
                EventId = EventId,
                TimeSlotId = timeslotId,
                TimeSlotIndex = timeSlotIndexId,
                ConcerningInstitutionProfileId = concerningInstitutionProfileId
            };

            var calendarService = new CalendarServiceManager();
            return await calendarService.DeleteBlockingOrResponseToTimeSlot(param);
        }

        List<EventProfileDetails> CoCreators => ConversationMeetingViewModel.CoCreators.Select(x => x.InstProfile).ToList();

        /// <summary>
        /// Scans answers across all timeslots and takes the first one given for the concerning
        /// profile.
        /// </summary>
        TimeSlotAnswer AnswerFromConcerningInstProfileId => ConversationMeetingViewModel.Timeslots.SelectMany(ts => ts.Answers)
            .FirstOrDefault(ts => ts.ConcerningProfile?.InstitutionProfileId == ConcerningInstProfileId);

        List<EventProfileDetails> ConcerningRecipientsProfileDetailsList => ConversationMeetingViewModel.Recipients
            .Where(x => x.InstProfile.InstitutionProfileId == ConcerningInstProfileId)
            .Select(x => x.InstProfile).ToList();

        /// <summary>
        /// Split by response state so the booked/not-booked picker lists can be built for a
        /// non-admin user.
        /// </summary>
        List<EventProfileDetails> AwaitingConcerningRecipientsProfileDetailsList => ConversationMeetingViewModel.Recipients
            .Where(x => x.ResponseType == ResponseType.Waiting)
            .Where(x => x.InstProfile.InstitutionProfileId == ConcerningInstProfileId)
            .Select(x => x.InstProfile).ToList();

        List<EventProfileDetails> NotAwaitingConcerningRecipientsProfileDetailsList => ConversationMeetingViewModel.Recipients
            .Where(x => x.ResponseType != ResponseType.Waiting)
            .Where(x => x.InstProfile.InstitutionProfileId == ConcerningInstProfileId)
            .Select(x => x.InstProfile).ToList();
        
        /// <summary>
        /// Accepted recipients sorted by name come first, then accepted group homes sorted by name;
        /// missing names become empty strings so sorting never sees null.
        /// </summary>
        List<string> AcceptedRespondList
        {
            get
            {
                var groupHomeNames = ConversationMeetingViewModel.GroupHomeRecipients
                    .Where(x => x.responseType == ResponseType.Accepted)
                    .OrderBy(x => x.groupHomeName ?? string.Empty)
                    .Select(x => x.groupHomeName ?? string.Empty)
                    .ToList() ?? new List<string>();

                return (ConversationMeetingViewModel.Recipients
                        .Where(x => x.ResponseType == ResponseType.Accepted)
                        .OrderBy(x => x.InstProfile?.FullName ?? string.Empty)
                        .Select(x => x.InstProfile?.FullName ?? string.Empty)
                        .ToList() ?? new List<string>())
                    .Concat(groupHomeNames)
                    .ToList();
            }
        }

        /// <summary>
        /// Same layout as the accepted list, but for recipients and group homes still waiting for
        /// an answer.
        /// </summary>
        List<string> MissingRespondList
        {
            get
            {
                var groupHomeNames = ConversationMeetingViewModel.GroupHomeRecipients
                    .Where(x => x.responseType == ResponseType.Waiting)
                    .OrderBy(x => x.groupHomeName ?? string.Empty)
                    .Select(x => x.groupHomeName ?? string.Empty)
                    .ToList() ?? new List<string>();

                return (ConversationMeetingViewModel.Recipients
                        .Where(x => x.ResponseType == ResponseType.Waiting)
                        .OrderBy(x => x.InstProfile?.FullName ?? string.Empty)
                        .Select(x => x.InstProfile?.FullName ?? string.Empty)
                        .ToList() ?? new List<string>())
                    .Concat(groupHomeNames)
                    .ToList();
            }
        }

        /// <summary>
        /// Builds a belong-to entry for the concerning profile alone, takes the meeting's related
        /// timeslots for it, filters them with a default filter and keeps one per timeslot Id.
        /// Nothing is cached, so each read repeats this work.
        /// </summary>
        List<TimeslotInDate> RelatingTimeSlots
        {
            get
            {
                var belongTo = new EventBelongToViewModel(new ProfileLandscapeEntityViewModel(ConcerningInstProfileId, new List<long> { ConcerningInstProfileId }, null));
                var relatedTimeSlots = ConversationMeetingViewModel.GetRelatedTimeSlots(new[] { belongTo });
                return ConversationMeetingViewModel.FilterTimeslotsToRelatedProfileOnly(
                    relatedTimeSlots,
                    new CalendarFilterViewModel(),
                    new[] { belongTo }).DistinctByCustom(x => x.Id).ToList();
            }
        }

        TimeslotInDate SelectedTimeSlot => RelatingTimeSlots.FirstOrDefault();

        /// <summary>
        /// Empty when no timeslot relates to the concerning profile; otherwise shows the weekday
        /// and date, a bullet, then the start and end times of the first related timeslot.
        /// </summary>
        public string MeetingDateTimeString
        {
            get
            {
                string dateTime = string.Empty;
                if (RelatingTimeSlots.Count == 0)
                {
                    return dateTime;
                }
                dateTime += $"{DateUtils.GetDayIncludeWeekDayMonthAndYear(SelectedTimeSlot.StartTime).CapitalizeFirstCharacter()}  {StringUtils.BulletPointChar}  " +
                            $"Kl. {DateUtils.GetTime(SelectedTimeSlot.StartTime)} - {DateUtils.GetTime(SelectedTimeSlot.EndTime)}";
                return dateTime;
            }
        }
        /// <summary>
        /// Shows the first related timeslot's length in parentheses, or empty when none exists.
        /// </summary>
        public string MeetingDurationString
        {
            get
            {
                if (SelectedTimeSlot == null)
                {
                    return string.Empty;
                }
                return $"({(SelectedTimeSlot.EndTime - SelectedTimeSlot.StartTime).ToReadableString()})";
            }
        }

        [JsonIgnore]
        List<EventProfileDetails> NotRespondProfiles => GetConcerningProfilesForEvents(NotAnsweredProfiles.Select(x => x.InstProfile)).ToList();

        IEnumerable<EventProfile> NotAnsweredProfiles => ConversationMeetingViewModel.Recipients.Where(recipient => recipient.ResponseType == ResponseType.Waiting).ToList();

        /// <summary>
        /// Counts waiting recipients plus waiting group homes turned into profiles, keeping only
        /// those IsActualAnsweringProfile accepts; returns -1 for anyone who is not a full
        /// administrator.
        /// </summary>
        public int GetNumberOfAwaitingRecipientsWhenPickingTimeSlotAsAdmin
        {
            get
            {
                if (PickTimeslotAsAdmin)
                {
                    return ConversationMeetingViewModel.Recipients
                        .Where(r => r.ResponseType == ResponseType.Waiting)
                        .Select(x => x.InstProfile)
                        .Concat(GetInvitedGroupHomeProfileForEvents(ConversationMeetingViewModel.GroupHomeRecipients.Where(x => x.responseType == ResponseType.Waiting)))
                        .Count(IsActualAnsweringProfile);
                }

                return -1;
            }
        }

        /// <summary>
        /// Decides whether a profile is the one expected to book a time. Non-admins count only the
        /// concerning profile or one of their own profiles.
        /// </summary>
        bool IsActualAnsweringProfile(EventProfileDetails profile)
        {
            var portalRole = PortalRoleHelpers.ToPortalRoleEnum(profile.Role);
            if(!PickTimeslotAsAdmin)
            {
                return profile.InstitutionProfileId == ConcerningInstProfileId ||
                       ProfileManager.Instance.Profile.InstitutionProfileIds.Any(id => id == profile.InstitutionProfileId);
            }
            
            // For admins, school-home and parental meetings are answered by guardians or Otp
            // profiles, which includes group homes because they are mapped with the Otp role;
            // performance meetings are answered by employees; any other type counts nobody.
            switch (ConversationMeetingViewModel.Type)
            {
                case EventType.SchoolHomeMeeting:
                case EventType.ParentalMeeting:
                    return portalRole == PortalRole.Guardian || portalRole == PortalRole.Otp;
                case EventType.PerformanceMeeting:
                    return portalRole == PortalRole.Employee;
            }

            return false;
        }

        [JsonIgnore]
        public Dictionary<TimeslotResponseType, List<EventProfileDetails>> GetConcerningProfilesIncludingBlocked
        {
            get
            {
                var dic = new Dictionary<TimeslotResponseType, List<EventProfileDetails>>();

                var awaitingTimeslotEnumerable = (PickTimeslotAsAdmin
                    ? ConversationMeetingViewModel.Recipients.Where(r => r.ResponseType == ResponseType.Waiting).Select(x => x.InstProfile)
                    : AwaitingConcerningRecipientsProfileDetailsList).ToList();

                var nonAwaitingTimeslotEnumerable = (PickTimeslotAsAdmin
                    ? ConversationMeetingViewModel.Recipients.Where(r => r.ResponseType != ResponseType.Waiting).Select(x => x.InstProfile)
                    : NotAwaitingConcerningRecipientsProfileDetailsList).ToList();
                
                var notBookedTimeslots = GetConcerningProfilesForEvents(awaitingTimeslotEnumerable);
                var bookedTimeslots = GetConcerningProfilesForEvents(nonAwaitingTimeslotEnumerable);

                if (AllowToUpdate)
                {
                    // Only full updaters get a Blocked choice, represented by a placeholder
                    // profile with id 0 and a translated label.
                    dic[TimeslotResponseType.Blocked] = new EventProfileDetails { FullName = "CALENDAR_TIMESLOT_BLOCKED".Translate(), InstitutionProfileId = 0 }.ToSingleElementList();
                }

                dic[TimeslotResponseType.NotBooked] = notBookedTimeslots.Any() ? notBookedTimeslots.ToList() : new List<EventProfileDetails>();
                dic[TimeslotResponseType.AlreadyBooked] = bookedTimeslots.Any() ? bookedTimeslots.ToList() : new List<EventProfileDetails>();
                return dic;
            }
        }

        /// <summary>
        /// Narrows profiles to those who answer for this meeting type. Administrators keep children
        /// (school-home, parental) or employees (performance). Others keep the concerning profile,
        /// or any of their own profiles if it is absent; with concerning id 99 not present and the
        /// user owning 57, [42, 57] becomes [57].
        /// </summary>
        IEnumerable<EventProfileDetails> GetConcerningProfilesForEvents(IEnumerable<EventProfileDetails> profiles)
        {
            switch (ConversationMeetingViewModel.Type)
            {
                case EventType.SchoolHomeMeeting:
                case EventType.ParentalMeeting:
                    // The equality test matches only the full Administrator role, not partial or
                    // view-only roles.
                    if (Role == RespondRole.Administrator)
                    {
                        profiles = profiles.Where(x => AutoMapperConfig.AulaMapper.Map<PortalRole>(x.Role) == PortalRole.Child).ToList();
                    }
                    else
                    {
                        var list = profiles.Where(x => x.InstitutionProfileId == ConcerningInstProfileId).ToList();
                        // When the concerning profile is not in the list, the user's own
                        // institution profiles are used instead.
                        if (list == null || !list.Any())
                        {
                            list = profiles.Where(x => ProfileManager.Instance.Profile.InstitutionProfileIds.Any(y => y == x.InstitutionProfileId)).ToList();
                        }

                        profiles = list;
                    }

                    break;

                case EventType.PerformanceMeeting:
                    if (Role == RespondRole.Administrator)
                    {
                        profiles = profiles.Where(x => AutoMapperConfig.AulaMapper.Map<PortalRole>(x.Role) == PortalRole.Employee).ToList();
                    }
                    else
                    {
                        var list = profiles.Where(x => AutoMapperConfig.AulaMapper.Map<PortalRole>(x.Role) == PortalRole.Employee && x.InstitutionProfileId == ConcerningInstProfileId).ToList();
                        if (!list.Any())
                        {
                            list = profiles.Where(x => AutoMapperConfig.AulaMapper.Map<PortalRole>(x.Role) == PortalRole.Employee && ProfileManager.Instance.Profile.InstitutionProfileIds.Any(y => y == x.InstitutionProfileId)).ToList();
                        }

                        profiles = list;
                    }

                    break;

                default:
                    // Any other event type stops the calculation, so every caller of this method
                    // needs a supported meeting type.
                    throw new ArgumentException("This view model doesn't support this type of event: " + ConversationMeetingViewModel.Type);
            }

            return profiles;
        }

        /// <summary>
        /// Turns group homes into profile entries whose id is the group home id, with the Otp role
        /// and metadata naming the child they concern. Employees see all of them, guardians those
        /// for their own children, a child only those about itself, and other roles none.
        /// </summary>
        IEnumerable<EventProfileDetails> GetInvitedGroupHomeProfileForEvents(IEnumerable<InvitedGroupHome> groupHomes)
        {
            switch (ProfileManager.Instance.PortalRole)
            {
                case PortalRole.Employee:
                    return groupHomes.Select(groupHome => new EventProfileDetails
                    {
                        InstitutionProfileId = groupHome.groupHomeId,
                        FullName = groupHome.groupHomeName,
                        Metadata = $"{groupHome.regardingChildDisplayName} {groupHome.regardingChildMetaData}",
                        Role = PortalRole.Otp.ToPortalRoleString()
                    }).ToList();
                case PortalRole.Guardian:
                    return groupHomes.Where(guardianGroupHomes => ProfileManager.Instance.ChildrenIdList.Contains(guardianGroupHomes.regardingChildId)).Select(groupHome => new EventProfileDetails
                    {
                        InstitutionProfileId = groupHome.groupHomeId,
                        FullName = groupHome.groupHomeName,
                        Metadata = $"{groupHome.regardingChildDisplayName} {groupHome.regardingChildMetaData}",
                        Role = PortalRole.Otp.ToPortalRoleString()
                    }).ToList();
                case PortalRole.Child:
                    return groupHomes.Where(childGroupHomes => ProfileManager.Instance.InstitutionProfileId == childGroupHomes.regardingChildId).Select(groupHome => new EventProfileDetails
                    {
                        InstitutionProfileId = groupHome.groupHomeId,
                        FullName = groupHome.groupHomeName,
                        Metadata = $"{groupHome.regardingChildDisplayName} {groupHome.regardingChildMetaData}",
                        Role = PortalRole.Otp.ToPortalRoleString()
                    }).ToList();
                default:
                    return new List<EventProfileDetails>();
            }
        }

        public string FullDescriptionText => ConversationMeetingViewModel.Description;

        /// <summary>
        /// Each call returns its own label view model, filtered by the given response type and with
        /// the display-text handler attached.
        /// </summary>
        RecipientLabelViewModel GenerateCommonRecipientLabelViewModel(ResponseType? filterResponseType = null)
        {
            var recipientLabelViewModel = _eventDetailsDomainService.GetRecipientLabelViewModelForAdultAndChildParticipants(ConversationMeetingViewModel.Recipients, ConversationMeetingViewModel.GroupHomeRecipients, false, filterResponseType);
            recipientLabelViewModel.RecipientsViewPageTitle = "MESSAGE_RECIPIENT_PAGE_TITLE".Translate().ToUpper();
            recipientLabelViewModel.GetRecipientDisplayText += GetRecipientDisplayText;

            return recipientLabelViewModel;
        }

        /// <summary>
        /// Profile cells are shown only when they match a recipient or invited group home by id;
        /// otherwise an empty string is returned. Other cell types keep their own text.
        /// </summary>
        string GetRecipientDisplayText(ISearchRecipientCellData recipientCellData)
        {
            if (recipientCellData is ProfileRecipientViewModel profile)
            {
                EventProfile loggedInProfile = null;
                InvitedGroupHome invitedGroupHome = null;

                if (ConversationMeetingViewModel.Recipients.Count > 0)
                {
                    loggedInProfile = ConversationMeetingViewModel.Recipients.FirstOrDefault(x => x.InstProfile.InstitutionProfileId == profile.InstitutionProfileId);
                }

                // Group homes are checked only when no recipient matched, because both are matched
                // against the same id value.
                if (loggedInProfile == null)
                {
                    invitedGroupHome = ConversationMeetingViewModel.GroupHomeRecipients.FirstOrDefault(x => x.groupHomeId == profile.InstitutionProfileId);
                }

                if (loggedInProfile == null && invitedGroupHome == null)
                {
                    return string.Empty;
                }

                return profile.ResultText ?? "";
            }

            return recipientCellData.ResultText;
        }

        public bool ShouldShowAcceptedParticipantsSection => AcceptedRespondList.Count > 0;

        public bool ShouldShowUnansweredParticipantsSection => MissingRespondList.Count > 0;

        /// <summary>
        /// The overview text becomes the accepted label followed by the count, such as "label (3)"
        /// for three accepted, or empty when no one has accepted.
        /// </summary>
        public RecipientLabelViewModel RecipientLabelViewModelForAcceptedResponse
        {
            get
            {
                var viewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Accepted);
                viewModel.GetOverviewDisplayTextWithoutHtml += _ => AcceptedRespondList.Count > 0 ? new RecipientLabelViewModelTextResultModel($"{AcceptedParticipantLabelText}({AcceptedRespondList.Count})") 
                                                                                                    : new RecipientLabelViewModelTextResultModel(string.Empty);

                return viewModel;
            }
        }

        /// <summary>
        /// Same as the accepted label, but counts recipients and group homes still waiting for an
        /// answer.
        /// </summary>
        public RecipientLabelViewModel RecipientLabelViewModelForMissingResponse
        {
            get
            {
                var viewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Waiting);
                viewModel.GetOverviewDisplayTextWithoutHtml += _ => MissingRespondList.Count > 0 ? new RecipientLabelViewModelTextResultModel($"{UnansweredParticipantLabelText}({MissingRespondList.Count})")
                                                                                                  : new RecipientLabelViewModelTextResultModel(string.Empty);

                return viewModel;
            }
        }

        bool CanUpdateResponseToEvent => ConversationMeetingViewModel.CanUpdateResponseToEvent;

        /// <summary>
        /// Comparing with true turns the null result from a missing model into false.
        /// </summary>
        public bool HasResponded => ConversationMeetingViewModel?.Timeslots.Any(ts => ts.Answers.Any(
            an => ConcerningInstProfileId == an.ConcerningProfile?.InstitutionProfileId)) == true;

        /// <summary>
        /// Scans timeslots in the same order as GetConcerningProfileTimeSlot, so
        /// DeleteTimeSlotOfMeeting gets the id and index of the same answer.
        /// </summary>
        int? GetConcerningProfileTimeSlotIndex
        {
            get
            {
                foreach (var ts in ConversationMeetingViewModel.Timeslots)
                {
                    var index = ts.Answers.FirstOrDefault(anw => ConcerningInstProfileId == anw.ConcerningProfile?.InstitutionProfileId)?.SelectedTimeSlotIndex;
                    if (index.HasValue)
                    {
                        return index;
                    }
                }

                return null;
            }
        }

        long? GetConcerningProfileTimeSlotId => GetConcerningProfileTimeSlot?.Id;

        TimeslotViewModel GetConcerningProfileTimeSlot => ConversationMeetingViewModel.Timeslots.FirstOrDefault(x => x.Answers.Any(anw => ConcerningInstProfileId == anw.ConcerningProfile?.InstitutionProfileId));

        /// <summary>
        /// Empty unless the user views as administrator. Each timeslot becomes one list holding,
        /// per index, a header item followed by its attendants, padded with empty answers up to the
        /// seats per slot. Example: two seats and one answer gives header, answer, empty answer.
        /// </summary>
        public List<List<TimeSlotItem>> TimeSlotsItemsForPickingAsAdmin
        {
            get
            {
                if (!ViewAsAdministrator)
                {
                    return new List<List<TimeSlotItem>>();
                }

                return ConversationMeetingViewModel.Timeslots.Select(timeslot =>
                {
                    var timeslotAndAttendance = new Dictionary<TimeslotViewModel.TimeSlotIndexViewModel, List<TimeSlotAnswer>>();
                    timeslot.TimeslotIndexes.ForEach(index =>
                    {
                        // add answers for the given slot index
                        var attendants = timeslot.Answers.Where(answer => answer.SelectedTimeSlotIndex == index.Index).ToList();

                        // Those rare situations that there are profiles in different institutions with the same Institution Profile Id should be filtered by the comparer.
                        attendants = attendants.Distinct(new AnswerForPickingAsAdminComparer()).ToList();

                        // If finally there are not enough attendants, an empty profile will be added as placeholders
                        if (attendants.Count < timeslot.NumberOfParticipantsPerTimeSlot)
                        {
                            // Repeat reuses one empty answer instance for every placeholder of
                            // this index; a null seat count compares false and adds no
                            // placeholders.
                            attendants.AddRange(Enumerable.Repeat(TimeSlotAnswer.CreateEmptyAnswer(index), timeslot.NumberOfParticipantsPerTimeSlot - attendants.Count));
                        }

                        timeslotAndAttendance[index] = attendants;
                    });

                    // This rearranges the data in a way that each slot including its index and attendants is one array of many on the outter array
                    // This is done to offer the possibility to jump to timeslots by scrolling the list to certain indices and to make the collection grouping by slots with visible headers.
                    return timeslotAndAttendance.SelectMany(pair => new List<TimeSlotItem>
                    {
                        new TimeSlotItem
                        {
                            // A header item carries only the index, and attendant items carry only
                            // the answer, so the view tells them apart by which one is set.
                            TimeSlotIndex = pair.Key,
                        }
                    }.Concat(pair.Value.Select(answer => new TimeSlotItem
                    {
                        TimeSlotAnswer = answer
                    }))).ToList();
                }).ToList();
            }
        }

        /// <summary>
        /// Sorted copy for display; the wrapped list keeps its own order.
        /// </summary>
        public List<TimeslotViewModel> OrderedTimeSlotsListByStartDate => ConversationMeetingViewModel.Timeslots.OrderBy(timeslot => timeslot.StartDate).ToList();

        public bool AllowToUpdate
        {
            get
            {
                // Any admin may also update when the meeting is hidden in the owner's calendar and
                // they hold the institution-calendar event right for the meeting's institution.
                bool canAnyAdminUpdate = ConversationMeetingViewModel.HideInOwnCalendar && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_ONLY_IN_INSTITUTION_CALENDAR, ConversationMeetingViewModel.InstitutionCode);
                return ConversationMeetingViewModel.IsCreator || canAnyAdminUpdate || IsCoOrganizer;
            }
        }

        /// <summary>
        /// Partial updaters see the buttons only when the screen concerns the creator, a co-creator
        /// or a resource calendar.
        /// </summary>
        public bool ShouldShowEditAndDeleteButtons => AllowToUpdate || (ConversationMeetingViewModel.AllowToPartialUpdate && IsFromCalendarOfCreatorOrCoCreatorOrResource);
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the last part reads: may update a response and has
        /// not yet answered.
        /// </summary>
        public bool ShouldShowEditTimes => IsEditTimesMode || IsFromCalendarOfCreatorOrCoCreatorOrResource || CanUpdateResponseToEvent && !HasResponded;
        
        public bool ShouldChangeTimeLayoutBeHiddenForNotEditTimesMode => !(ShouldShowEditAndDeleteButtons || CanUpdateResponseToEvent);

        /// <summary>
        /// True when the concerning profile is the creator or a co-creator, or the screen was
        /// opened from a resource calendar.
        /// </summary>
        bool IsFromCalendarOfCreatorOrCoCreatorOrResource => ConcerningInstProfileId == ConversationMeetingViewModel.CreatorInstProfileId ||
                                                             CoCreators.Any(institutionProfile => ConcerningInstProfileId == institutionProfile.InstitutionProfileId) ||
                                                             IsFromResourceCalendar;

        /// <summary>
        /// Excludes full updaters, so at most one of AllowToUpdate and AllowToPartialUpdate is
        /// true.
        /// </summary>
        public bool AllowToPartialUpdate => !AllowToUpdate && ConversationMeetingViewModel.AllowToPartialUpdate && IsFromCalendarOfCreatorOrCoCreatorOrResource;

        public bool IsEditTimesMode { get; set; }

        bool IsFromResourceCalendar { get; set; }

        bool IsCoOrganizer => ConversationMeetingViewModel.IsCoOrganizer;

        /// <summary>
        /// Children never see the regarding line, and it is hidden when RegardingChildren is empty,
        /// which covers admin viewers and performance meetings.
        /// </summary>
        public bool AllowShowRegarding
        {
            get
            {
                return !ProfileManager.Instance.IsChild() && RegardingChildren.Count != 0;
            }
        }

        /// <summary>
        /// False for updaters and admin viewers. Otherwise true when the concerning profile is not
        /// among the non-responders, for example after booking a time.
        /// </summary>
        public bool AllowShowEventDateOccur
        {
            get
            {
                if (AllowToUpdate || ViewAsAdministrator)
                {
                    return false;
                }

                return NotRespondProfiles.All(x => x.InstitutionProfileId != ConcerningInstProfileId);
            }
        }

        /// <summary>
        /// Children never get the picker, admin viewers and users who may update their response
        /// always do, and everyone else gets it only while the booked date is not shown.
        /// </summary>
        public bool AllowToShowTimeslotPicker
        {
            get
            {
                // do not show when Early Childhood institution profile id is logged in
                if (ProfileManager.Instance.IsChild())
                {
                    return false;
                }

                // Always show for employee and Admin
                if (ViewAsAdministrator)
                {
                    return true;
                }

                if (CanUpdateResponseToEvent)
                {
                    return true;
                }

                return !AllowShowEventDateOccur;
            }
        }

        /// <summary>
        /// Non-responders are computed before the role checks, so an unsupported meeting type
        /// throws here for every user. Administrators may pick while anyone is waiting, others only
        /// while the concerning profile is.
        /// </summary>
        public bool CanPickATimeslot
        {
            get
            {
                bool recipientHasNotAnsweredTheMeeting;
                if (Role == RespondRole.Administrator)
                {
                    recipientHasNotAnsweredTheMeeting = NotRespondProfiles.Any();
                }
                else
                {
                    recipientHasNotAnsweredTheMeeting = NotRespondProfiles.Any(x => x.InstitutionProfileId == ConcerningInstProfileId);
                }

                if (AllowToUpdate)
                {
                    return true;
                }

                if (CanUpdateResponseToEvent)
                {
                    return true;
                }

                return recipientHasNotAnsweredTheMeeting;
            }
        }

        /// <summary>
        /// Only guardians are warned, and only for parental and school-home meetings, where
        /// children are the ones who need seats.
        /// </summary>
        public bool ShouldShowNotEnoughTimeSlotsForAllWarningInfo
        {
            get
            {
                if (ProfileManager.Instance.IsGuardian())
                {
                    if (ConversationMeetingViewModel.Type == EventType.ParentalMeeting ||
                        ConversationMeetingViewModel.Type == EventType.SchoolHomeMeeting)
                    {
                        return !IsEnoughTimeSlotsForRecipientsByRole(PortalRole.Child);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Seats are the number of timeslot indexes times the seats per slot, with 1 when unset.
        /// Example: 3 timeslots with 4 indexes each give 12 seats, so 13 child recipients are not
        /// enough.
        /// </summary>
        bool IsEnoughTimeSlotsForRecipientsByRole(PortalRole role)
        {
            var numberOfTimeslotsAvailableByNumberOfParticipantsPerTimeslot = NumberOfTimeSlots * ConversationMeetingViewModel.NumberOfParticipantsPerTimeSlot.GetValueOrDefault(1);
            var numberOfRecipients = GetNumberOfRecipientsByRole(role);
            return numberOfTimeslotsAvailableByNumberOfParticipantsPerTimeslot >= numberOfRecipients;
        }

        int GetNumberOfRecipientsByRole(PortalRole role)
        {
            return ConversationMeetingViewModel.Recipients.Count(x => x.InstProfile.Role.ToPortalRoleEnum() == role);
        }

        int NumberOfTimeSlots => ConversationMeetingViewModel.Timeslots.Sum(ts => ts.TimeslotIndexes.Count);

        /// <summary>
        /// Empty until a reminder has been sent; otherwise the date is inserted into the translated
        /// text.
        /// </summary>
        public string LastTimeReminderWasSentWaringInfoText =>
            !LastReminderDateTime.HasValue
                ? string.Empty
                : string.Format("CALENDAR_LAST_TIME_REMINDER_WAS_SENT_WARNING_INFO".Translate(), DateUtils.GetLongDateWithDatePrefix(LastReminderDateTime.Value));

        /// <summary>
        /// The second translation is inserted into the first one's placeholder, and the result is
        /// shown as HTML.
        /// </summary>
        public static ConfirmBoxTexts DoNotParticipateConfirmBox => new ConfirmBoxTexts
        {
            Title = "CALENDAR_PARENTAL_MUS_WARNING_TITLE".Translate(),
            Description = string.Format("CALENDAR_PARENTAL_MUS_WARNING_DONT_PARTICIPATE_DESCRIPTION".Translate(), "CALENDAR_PARENTAL_MUS_WARNING_DONT_PARTICIPATE_DESCRIPTION_BOLD_SUBTEXT".Translate()),
            OKBtnTxt = "CALENDAR_PARENTAL_MUS_WARNING_OK_BTN".Translate(),
            CancelBtnTxt = "CALENDAR_PARENTAL_MUS_WARNING_CANCEL_BTN".Translate(),
            IsHtmlText = true,
            ShowCloseButton = true
        };

        /// <summary>
        /// The request is sent by the logged-in or delegate profile, for the given profile or else
        /// the concerning one, and marked as on-behalf-of when a delegate is active.
        /// </summary>
        public async Task<bool> RegisterTimeslot(long timeslotId, TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndexViewModel, long? forInstitutionProfileId = null)
        {
            var serviceManager = new CalendarServiceManager();

            RespondTimeslotEventRequest parameters = new RespondTimeslotEventRequest
            {
                EventId = EventId,
                TimeSlotId = timeslotId,
                TimeSlotIndex = timeSlotIndexViewModel.Index,
                InstitutionProfileId = GetLoggedInstProfileId(),
                OnBehalfOf = DelegateAccessManager.Instance.CurrentDelegate != null,
                ConcerningInstProfileId = forInstitutionProfileId ?? ConcerningInstProfileId
            };

            // An id of 0 means no concerning profile could be found, so the error is logged and
            // nothing is sent.
            if (parameters.ConcerningInstProfileId == 0)
            {
                LogUtils.LogMessageForReport("RespondConversationMeetingViewModel-RegisterTimeslot: Can't identify concerningInstProfileId when creating timeslot", LogLevel.Error, null, null);
                return false;
            }

            // If that profile already holds an answer, the existing booking is edited rather than
            // a new answer sent.
            if (ConversationMeetingViewModel.Timeslots.Any(
                   ts => ts.Answers.Any(an => parameters.ConcerningInstProfileId == an.ConcerningProfile?.InstitutionProfileId)))
            {
                var confirmationAnswer = true;
                // Users who cannot update the meeting must confirm replacing their booking, with
                // the new slot's date and times in the message; declining returns false and sends
                // nothing because && stops first.
                if (AllowToUpdate == false)
                {
                    confirmationAnswer = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                    {
                        Title = "CALENDAR_PARENTAL_MUS_WARNING_TITLE".Translate(),
                        Description = string.Format("CALENDAR_PARENTAL_MUS_WARNING_DESCRIPTION".Translate(),
                            DateUtils.GetDate(timeSlotIndexViewModel.StartTime),
                            timeSlotIndexViewModel.StartTime.ToString("HH:mm"),
                            timeSlotIndexViewModel.EndTime.ToString("HH:mm")),
                        OKBtnTxt = "CALENDAR_PARENTAL_MUS_WARNING_OK_BTN".Translate(),
                        CancelBtnTxt = "CALENDAR_PARENTAL_MUS_WARNING_CANCEL_BTN".Translate()
                    });
                }
                
                return confirmationAnswer && await serviceManager.EditTimeslotEvent(parameters);
            }

            return await serviceManager.RespondTimeslotEvent(parameters);
        }

        /// <summary>
        /// Blocks one index of a timeslot, with no profile attached to the request.
        /// </summary>
        public async Task<bool> RegisterBlockedTimeslot(long timeslotId, int timeslotIndex)
        {
            var serviceManager = new CalendarServiceManager();

            var parameters = new BlockTimeSlotRequest
            {
                EventId = EventId,
                TimeSlotId = timeslotId,
                TimeSlotIndex = timeslotIndex
            };

            return await serviceManager.BlockTimeslot(parameters);
        }

        /// <summary>
        /// A delegate's profile takes precedence; otherwise it uses the user's profile in the
        /// meeting's institution, or 0 when the user has none there.
        /// </summary>
        long GetLoggedInstProfileId()
        {
            if (DelegateAccessManager.Instance.CurrentDelegate == null)
            {
                var institutionCode = ConversationMeetingViewModel.InstitutionCode;
                var userInstitution = ProfileManager.Instance.Profile.Institutions.FirstOrDefault(x => x.InstitutionCode == institutionCode);
                return userInstitution?.InstitutionProfileId ?? 0;
            }

            return DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId;
        }

        public async Task<bool> DeleteMeeting()
        {
            var serviceManager = new CalendarServiceManager();
            // The second argument is passed as null.
            return await serviceManager.DeleteEvent(EventId, null);
        }

        /// <summary>
        /// Returns false without a request when the concerning profile has no answer; the id is
        /// passed as the request's int? field.
        /// </summary>
        public async Task<bool> DeleteTimeSlotOfMeeting()
        {
            var timeslotId = GetConcerningProfileTimeSlotId;
            var timeSlotIndex = GetConcerningProfileTimeSlotIndex;
            if (!timeslotId.HasValue || !timeSlotIndex.HasValue)
            {
                return false;
            }

            return await DeleteBlockingOrResponseToTimeSlot(timeslotId.Value, timeSlotIndex.Value, (int?)ConcerningInstProfileId);
        }

        /// <summary>
        /// Only the description and cancel text are set; the other fields keep their default
        /// values.
        /// </summary>
        public ConfirmBoxTexts GetDeleteMeetingConfirmBoxText()
        {
            return new ConfirmBoxTexts
            {
                Description = "CALENDAR_DELETE_EVENT_WARNING".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            };
        }

        /// <summary>
        /// Only partial updaters are warned before deleting someone else's meeting; declining the
        /// warning returns false.
        /// </summary>
        public async Task<bool> ShouldContinueDeletingIfUpdatingPartially()
        {
            if (AllowToPartialUpdate)
            {
                if (!await BaseEventViewModel.ShowDeleteEventOrMeetingOfOthersWarning())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// One row of the admin timeslot grid: either a header carrying an index, or an attendant
        /// row carrying an answer.
        /// </summary>
        public struct TimeSlotItem
        {
            public TimeslotViewModel.TimeSlotIndexViewModel TimeSlotIndex { get; set; }
            public TimeSlotAnswer TimeSlotAnswer { get; set; }
        }
    }
}
