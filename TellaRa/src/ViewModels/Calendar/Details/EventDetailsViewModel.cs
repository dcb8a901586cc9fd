/*
 * Backs the calendar event detail screen. The static GetById loads an instance through a shared
 * calendar service manager. The DTO constructor then seeds the repeating date range and the user's
 * participant counts. Many computed properties derive visibility flags, display strings and option
 * lists from that state and from the profile, delegate and permission singletons. The logged-in
 * user's answer status comes from intersecting the user's institution profile ids with recipient,
 * group-home and co-creator ids, and that check gates answering, updating and several warnings. An
 * Accepted answer is validated through ValidatorManager against the two IsTrue properties before
 * any request is sent, and most derived values are recomputed on each read.
 */
using TellaRa.DomainService.Calendar;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels.Calendar.Repeat;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using TellaRa.Configuration;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.RespondEvent;
using TellaRa.Models.Common;
using TellaRa.ServiceManagers;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Web;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using I18NPortable;
using Newtonsoft.Json;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Enums.Notifications;
using TellaRa.Enums;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.ViewModels.Calendar.Resource;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace TellaRa.ViewModels.Calendar.Details
{
    public class EventDetailsViewModel : EventViewModel, IViewModelValidation
    {
        public const int NUMBER_OF_SHOWN_RECIPIENTS = 10;

        /// <summary>
        /// Merges personal invitees and group-home recipients into one flat list of id, adult
        /// count, child count and response, and builds a new list on every read. Invitee entries
        /// carry institution profile ids while group-home entries carry group-home ids, so both
        /// kinds of id share the same Id field. A null source contributes no entries instead of
        /// making the result null.
        /// </summary>
        public List<InviteesWithParticipantCount> InviteesAndOtps
        {
            get
            {
                // The null-coalescing fallback gives Concat below a real sequence even when the
                // invitee list was never set, as with the parameterless constructor.
                var createList = Invitees?.Select(invitee => new InviteesWithParticipantCount
                {
                    Id = invitee.InstProfile.InstitutionProfileId,
                    NumberOfAdultParticipants = invitee.NumberOfAdultParticipants,
                    NumberOfChildParticipants = invitee.NumberOfChildParticipants,
                    ResponseType = invitee.ResponseType
                }) ?? new List<InviteesWithParticipantCount>();

                var otpsList = GroupHomeRecipients?.Select(recipient => new InviteesWithParticipantCount
                {
                    Id = recipient.groupHomeId,
                    NumberOfAdultParticipants = recipient.NumberOfAdultParticipants,
                    NumberOfChildParticipants = recipient.NumberOfChildParticipants,
                    ResponseType = recipient.responseType,
                }) ?? new List<InviteesWithParticipantCount>();

                // Invitees come first and group homes second, so the constructor's FirstOrDefault
                // picks an invitee over a group home that happens to have the same numeric id.
                return createList.Concat(otpsList).ToList();
            }
        }

        /// <summary>
        /// Keeps only Accepted entries. It rebuilds the merged list on each read, so every sum and
        /// count below repeats that work.
        /// </summary>
        public List<InviteesWithParticipantCount> AllAcceptedParticipants =>
            InviteesAndOtps?.Where(invitee =>
                invitee.ResponseType == ResponseType.Accepted)?.ToList()
            ?? new List<InviteesWithParticipantCount>();

        /// <summary>
        /// Adds up the adults across accepted entries: two accepted entries with 2 and 1 adults
        /// give 3. It is zero when no one has accepted.
        /// </summary>
        private int SumOfAllAcceptedAdultParticipants
            => AllAcceptedParticipants?.Sum(invitee => invitee.NumberOfAdultParticipants) ?? 0;

        private int SumOfAllAcceptedChildParticipants
            => AllAcceptedParticipants?.Sum(invitee => invitee.NumberOfChildParticipants) ?? 0;

        /// <summary>
        /// Counts accepted entries, not people. In the example above this gives 2 answers even
        /// though 3 adults attend.
        /// </summary>
        public int SumOfAcceptedAnswers => AllAcceptedParticipants?.Count() ?? 0;

        /// <summary>
        /// Fetches the view model through the shared service manager, passing the selected date in
        /// the API request format, or null for no date. It stamps that date onto the result,
        /// because OccurrenceDateTimeForRequest later reads it to target a single occurrence. It
        /// returns null when the service returns null.
        /// </summary>
        public static async Task<EventDetailsViewModel> GetById(long eventId, DateTime? selectedDate = null)
        {
            var eventDetail = await _calendarServiceManager.GetEventDetailViewModel(eventId, false, DateUtils.GetDateStringFormatForRequestApi(selectedDate));
            if (eventDetail != null)
            {
                eventDetail.SelectedDate = selectedDate;
            }
            return eventDetail;
        }

        /// <summary>
        /// Domain helper used to filter recipient lists, build participant strings and create
        /// recipient label view models. Each instance gets its own.
        /// </summary>
        private readonly EventDetailsDomainService _eventDetailsDomainService = new EventDetailsDomainService();

        /// <summary>
        /// Exposed for IViewModelValidation and created once per instance.
        /// </summary>
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        /// <summary>
        /// Leaves the repeating dates, invitees and participant counts at their defaults. Only the
        /// DTO constructor fills them.
        /// </summary>
        public EventDetailsViewModel()
        {
        }

        /// <summary>
        /// Set only by the DTO constructor, and read solely through InviteesAndOtps.
        /// </summary>
        private List<EventProfile> Invitees { get; set; }

        /// <summary>
        /// Runs the base constructor first and then derives detail-only state from the same DTO.
        /// The order of the steps below matters: counts are reset, then filled from the user's
        /// registration or from a default, and only after that are they copied into the initial
        /// snapshot.
        /// </summary>
        public EventDetailsViewModel(EventDetailsDto ev) : base(ev)
        {
            // All-day events have both repeating dates converted to UTC, while timed events keep
            // them as delivered. The start falls back to the event's own StartDateTime when there
            // is no repeating data or no original start. The end stays null when there is no last
            // occurrence, and RepeatingEndTimeText then shows it as never ending.
            if (ev.AllDay.GetValueOrDefault())
            {
                RepeatingStartDateTime = (ev.Repeating?.OriginalStartDateTime ?? ev.StartDateTime).ToUniversalTime();
                RepeatingEndDateTime = ev.Repeating?.LastOccurrenceDate?.ToUniversalTime();
            }
            else
            {
                RepeatingStartDateTime = ev.Repeating?.OriginalStartDateTime ?? ev.StartDateTime;
                RepeatingEndDateTime = ev.Repeating?.LastOccurrenceDate;
            }

            // CanAnswerForSeries later decides whether a series option appears in the response
            // dropdown when no notification is attached.
            CanAnswerForSeries = ev.CanAnswerForSeries;
            // Resets both registered and editable counts before the branch, so an event that does
            // not request counts keeps its registered counts at zero.
            RegisteredNumberOfAdultParticipants = 0;
            NumberOfAdultParticipants = null;
            RegisteredNumberOfChildParticipants = 0;
            NumberOfChildParticipants = null;
            DoRequestNumberOfParticipants = ev.DoRequestNumberOfParticipants;
            Invitees = ev?.Invitees;

            // When the event asks for head counts, the user's existing entry is looked up by the
            // ProfileManager institution profile id. The registered counts store what is already
            // booked, and become 0 when there is no entry. The editable counts start equal to the
            // registered ones, and are null when there is no entry.
            if (DoRequestNumberOfParticipants)
            {
                var currentInvitee = InviteesAndOtps?.FirstOrDefault(invitee =>
                    invitee?.Id == ProfileManager.Instance.InstitutionProfileId);
                var adultParticipants = currentInvitee?.NumberOfAdultParticipants;
                var childParticipants = currentInvitee?.NumberOfChildParticipants;
                RegisteredNumberOfAdultParticipants = adultParticipants.GetValueOrDefault();
                NumberOfAdultParticipants = adultParticipants;
                RegisteredNumberOfChildParticipants = childParticipants.GetValueOrDefault();
                NumberOfChildParticipants = childParticipants;
            }
            else if (ProfileManager.Instance.IsChild())
            {
                NumberOfAdultParticipants = 0;
                NumberOfChildParticipants = 1;
            }
            else
            {
                NumberOfAdultParticipants = 1;
                NumberOfChildParticipants = 0;
            }

            // Snapshot of the starting counts.
            // AreInitialNumberOfParticipantsValuesAreTheSameAsInViewModel compares later edits
            // against it to detect a change.
            InitialAdultParticipants = NumberOfAdultParticipants;
            InitialChildParticipants = NumberOfChildParticipants;
        }

        /// <summary>
        /// Returns null when the accepted subtitle is disabled, or when every accepted entry
        /// reports zero adults and zero children. Otherwise the domain service formats the answer
        /// count and the two sums, for example 2 answers, 3 adults and 1 child.
        /// </summary>
        public string AcceptedAdultAndChildrenParticipantsCountText
        {
            get
            {
                if (!ShouldShowAcceptedAnswerSubtitle)
                {
                    return null;
                }

                var adults = SumOfAllAcceptedAdultParticipants;
                var children = SumOfAllAcceptedChildParticipants;
                if (adults == 0 && children == 0)
                {
                    return null;
                }

                return _eventDetailsDomainService.GetAcceptedParticipantsString(SumOfAcceptedAnswers, adults, children);
            }
        }

        /// <summary>
        /// Nullable comparison, so null matching null counts as unchanged. Once 0 replaces an
        /// original null, the values differ and the answer counts as changed.
        /// </summary>
        public bool AreInitialNumberOfParticipantsValuesAreTheSameAsInViewModel =>
            InitialAdultParticipants == NumberOfAdultParticipants
            && InitialChildParticipants == NumberOfChildParticipants;

        /// <summary>
        /// The update button is enabled after the counts change, or while accepting is still
        /// allowed. The same value is passed to RespondToSimpleEvent when an answer is sent.
        /// </summary>
        public bool ShouldUpdateButtonBeEnabled =>
            !AreInitialNumberOfParticipantsValuesAreTheSameAsInViewModel || AllowToAccept;

        public int? InitialChildParticipants { get; set; }

        public int? InitialAdultParticipants { get; set; }

        public DateTime RepeatingStartDateTime { get; private set; }

        public DateTime? RepeatingEndDateTime { get; private set; }

        public NotificationCalendarViewModel NotificationViewModel { get; set; }

        public bool? CanAnswerForSeries { get; set; }

        public bool DoRequestNumberOfParticipants { get; set; }

        /// <summary>
        /// Shown only for count-requesting events where accepting is not offered and the deadline
        /// has not passed. The != true check treats a null ProfileManager instance as a
        /// non-employee.
        /// </summary>
        public bool ShowUpdateAnswerButton =>
            DoRequestNumberOfParticipants && !AllowToAccept && !IsDeadlineExceeded
            && ProfileManager.Instance?.IsEmployee() != true;

        /// <summary>
        /// Seats the user already held at load time. The availability check adds them back so that
        /// the user's own booking is not counted against them.
        /// </summary>
        private int RegisteredNumberOfAdultParticipants { get; set; }

        private int RegisteredNumberOfChildParticipants { get; set; }

        public int? NumberOfAdultParticipants { get; set; }

        public int? NumberOfChildParticipants { get; set; }

        /// <summary>
        /// Needs write-message permission, a creator or coorganizer role, a non-repeating event and
        /// at least one awaiting answer. Without a response deadline, reminders stay possible until
        /// the event end, compared ignoring seconds, where -1 means now is still before the end.
        /// With a deadline, they stay possible until the deadline is exceeded.
        /// </summary>
        public override bool ShouldShowSendReminderSection
        {
            get
            {
                if (PermissionManager.Instance.CanWriteMessage()
                    && (IsCreator || IsCoorganizer)
                    && RepeatTypeData is RepeatTypeNever
                    && FullAwaitingList.Length != 0)
                {
                    if (!ResponseDeadline.HasValue)
                    {
                        return DateUtils.CompareDatesIgnoringSeconds(DateTime.Now, EndDate) == -1;
                    }
                    return !IsDeadlineExceeded;
                }
                return false;
            }
        }

        /// <summary>
        /// Priority-1 IsTrue rule: when counts are requested, the total must be above zero. Null
        /// counts are treated as zero, so 0 adults with 0 children, or both left null, fails with
        /// the referenced warning key.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_MUST_SPECIFYING_PARTICIPANT_NUMBER_WARNING", Priority = 1)]
        public bool IsParticipantNumberAlreadySpecifiedValidation
        {
            get
            {
                if (!DoRequestNumberOfParticipants)
                {
                    return true;
                }
                return NumberOfAdultParticipants.GetValueOrDefault() + NumberOfChildParticipants.GetValueOrDefault() > 0;
            }
        }

        /// <summary>
        /// The user's registered seats are credited back before the remaining slots are compared.
        /// Example: 5 free slots, 2 already registered and 6 requested gives 5 - 6 + 2 = 1, which
        /// passes, while 8 requested gives -1 and fails. The check is skipped when counts are not
        /// requested or no maximum exists, and its message comes from the warning text property.
        /// </summary>
        [IsTrue(ErrorMessageGeneratorProperty = "ParticipantNumberSpecifiedIsHigherThanAvailableSpotsWarningText")]
        public bool IsParticipantNumberSpecifiedHigherThanAvailableSpotsValidation
        {
            get
            {
                if (DoRequestNumberOfParticipants && NumberOfAvailableSlots.HasValue)
                {
                    var requestedParticipants = NumberOfAdultParticipants.GetValueOrDefault() + NumberOfChildParticipants.GetValueOrDefault();
                    var registeredParticipants = RegisteredNumberOfAdultParticipants + RegisteredNumberOfChildParticipants;
                    return NumberOfAvailableSlots.Value - requestedParticipants + registeredParticipants >= 0;
                }
                return true;
            }
        }

        /// <summary>
        /// Picker values for both count selectors. A new list is built on every read.
        /// </summary>
        public List<SimpleDropdownPickerModel<int>> GetSpecifyingParticipantNumberOptions =>
            DropdownDataHelpers.CreateRange(0, 20, 1);

        /// <summary>
        /// Only employees get the tentative option, and only while they are allowed to respond at
        /// all.
        /// </summary>
        public bool AllowToTentative => AllowToRespondToEvent && ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Coorganizers may accept even when the event is full. Anyone else needs spots left, which
        /// mirrors how ShouldShowNoSpotsAvailableWarning hides the warning for coorganizers.
        /// </summary>
        public bool AllowToAccept => AllowToRespondToEvent && (!IsNoSpotsAvailable || IsCoorganizer);

        /// <summary>
        /// Requires an open deadline and a current answer of Waiting, Accepted or Tentative. Users
        /// who declined, and the creator, get false through CheckIfCurrentUserInRespondStatus.
        /// </summary>
        public bool AllowToRespondToEvent =>
            !IsDeadlineExceeded && CheckIfCurrentUserInRespondStatus(ResponseType.Waiting, ResponseType.Accepted, ResponseType.Tentative);

        /// <summary>
        /// Besides the base rule, details open when any institution profile id from
        /// GenerateInstProfileIds(false, false) belongs to the recipient id list, as judged by the
        /// base BelongsToInstitutionProfileId.
        /// </summary>
        public override bool AllowToShowDetails =>
            base.AllowToShowDetails
            || ProfileManager.Instance.GenerateInstProfileIds(false, false).Any(institutionProfileId =>
                BelongsToInstitutionProfileId(institutionProfileId,
                    Recipients?.Select(x => x.InstProfile.InstitutionProfileId).ToList()));

        /// <summary>
        /// The count pickers lock after the deadline, and also while the no-spots warning is
        /// visible.
        /// </summary>
        public bool AllowToSpecifyParticipantNumber => !IsDeadlineExceeded && !ShouldShowNoSpotsAvailableWarning;

        /// <summary>
        /// Runs two blocking checks in order. The first stops a communication-blocked profile, and
        /// the second stops events whose personal plus group-home recipients exceed
        /// Conf.NUMBER_OF_MAXIMUM_EVENT_RECIPIENTS. Each check shows an informational dialog,
        /// ignores its result and returns false, and true means editing may start.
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

            if (Recipients.Count + GroupHomeRecipients.Count > Conf.NUMBER_OF_MAXIMUM_EVENT_RECIPIENTS)
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_NORMAL_EVENT_300_RECIPIENTS_WARNING".Translate()
                });
                return false;
            }

            return true;
        }

        public bool ShouldShowMoreOptionsButton => AllowToUpdate || AllowToPartialUpdate;

        /// <summary>
        /// While acting as a delegate, only the delegate's single institution profile id is
        /// checked. Otherwise every institution profile id of the logged-in profile is checked.
        /// </summary>
        private List<long> GetUserInstProfileIdToCheck()
        {
            if (DelegateAccessManager.Instance.CurrentDelegate == null)
            {
                return ProfileManager.Instance.Profile.Institutions.Select(x => x.InstitutionProfileId).ToList();
            }
            return new List<long> { DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId };
        }

        /// <summary>
        /// Returns false at once for the creator. Otherwise it gathers recipient ids whose response
        /// is in types, every group-home id, and co-creator ids, and returns true when any of them
        /// overlaps the user's ids. For example, with types set to Accepted only, no co-creator can
        /// match, because a co-creator also needs Waiting to be among the types.
        /// </summary>
        private bool CheckIfCurrentUserInRespondStatus(params ResponseType[] types)
        {
            var userInstProfileIds = GetUserInstProfileIdToCheck();
            if (userInstProfileIds.Contains(CreatorProfileId))
            {
                return false;
            }

            // Group-home ids are not filtered by response type, so a user whose id matches a group
            // home passes for any requested types.
            var groupHomeIds = GroupHomeRecipients?.Select(x => x.groupHomeId).ToList() ?? new List<long>();
            var recipientIds = Recipients
                .Where(x => types.Contains(x.ResponseType))
                .Select(x => x.InstProfile.InstitutionProfileId)
                .ToList();
            // A co-creator counts only when Waiting was requested and that co-creator's own
            // response is Waiting.
            var coCreatorIds = CoCreators
                .Where(x => types.Contains(x.ResponseType) && x.ResponseType == ResponseType.Waiting)
                .Select(x => x.InstProfile.InstitutionProfileId)
                .ToList();

            // The three id lists are concatenated first, so duplicate ids do not change the Any
            // result.
            return recipientIds.Concat(groupHomeIds).Concat(coCreatorIds).ToList()
                .Intersect(userInstProfileIds)
                .Any();
        }

        /// <summary>
        /// Picks the id that the answer is sent for. It uses the first recipient among the user's
        /// checked ids, or otherwise the co-creator whose ProfileId equals the logged-in ProfileId,
        /// and falls back to -1 when neither exists.
        /// </summary>
        private long GetInstprofileIdForLoggedUser()
        {
            var checkInstProfileId = GetUserInstProfileIdToCheck();
            var profile = Recipients?
                .Where(x => checkInstProfileId.Contains(x.InstProfile.InstitutionProfileId))
                .FirstOrDefault();

            if (profile == null && CoCreators.Any())
            {
                profile = CoCreators.FirstOrDefault(inst =>
                    inst.InstProfile.ProfileId == ProfileManager.Instance.ProfileId);
            }

            return profile?.InstProfile?.InstitutionProfileId ?? -1;
        }

        /// <summary>
        /// A null CreatorRole falls back to the enum default in the comparison. Co-creators appear
        /// only for employee creators with visible details and a non-empty list.
        /// </summary>
        public bool ShouldShowCoCreators =>
            CreatorRole.GetValueOrDefault() == PortalRole.Employee && AllowToShowDetails && CoCreators.Any();

        /// <summary>
        /// Each region flag builds the complete sorted name list just to test its length.
        /// </summary>
        public bool ShowAcceptedRecipientsRegion => FullAcceptedList.Length != 0;

        public bool ShowTentativeRecipientsRegion => FullTentativeList.Length != 0;

        public bool ShowDeclinedRecipientsRegion => FullDeclinedList.Length != 0;

        public bool ShowAwaitingRecipientsRegion => FullAwaitingList.Length != 0;

        /// <summary>
        /// Counts the domain service's filtered list, called with a null third argument, rather
        /// than the raw recipients. ParticipantSectionTitleText uses the same filtered list.
        /// </summary>
        public bool ShouldShowRecipientSection
        {
            get
            {
                var recipients = _eventDetailsDomainService.GetFilteredListSharedWithRecipients(Recipients, GroupHomeRecipients, null);
                return AllowToShowDetails && recipients.Count != 0;
            }
        }

        /// <summary>
        /// Private events show a private marker only to users who are allowed to see details.
        /// </summary>
        public bool ShouldShowPrivateSection => AllowToShowDetails && Private;

        public bool ShouldShowEventDescription => AllowToShowDetails;

        public bool ShouldShowResources => AdditionalResources.Count != 0;

        /// <summary>
        /// Shown only for non-repeating events that the user has not answered yet and that carry
        /// both an old start and an old end.
        /// </summary>
        public bool ShouldShowOldDateTimeSection =>
            RepeatTypeData.RepeatType == RepeatType.Never
            && CheckIfCurrentUserInRespondStatus(ResponseType.Waiting)
            && OldStartDateTime.HasValue
            && OldEndDateTime.HasValue;

        public bool ShouldShowAvailableSlots => AllowToShowDetails && MaximumNumberOfParticipants.HasValue;

        /// <summary>
        /// Hidden for coorganizers and after the deadline, and requires visible details and a full
        /// event for the current user.
        /// </summary>
        public bool ShouldShowNoSpotsAvailableWarning =>
            AllowToShowDetails && !IsDeadlineExceeded && !IsCoorganizer && IsNoSpotsAvailable;

        public bool ShouldShowSpecifyingParticipantNumberSection =>
            DoRequestNumberOfParticipants && !IsDeadlineExceeded && AllowToRespondToEvent;

        /// <summary>
        /// Nullable comparison: when MaximumNumberOfParticipants is null the result is false, so
        /// events without a limit never count as full. It is also true only for users still waiting
        /// or tentative.
        /// </summary>
        private bool IsNoSpotsAvailable =>
            ActualNumberOfParticipants >= MaximumNumberOfParticipants
            && CheckIfCurrentUserInRespondStatus(ResponseType.Waiting, ResponseType.Tentative);

        /// <summary>
        /// Combines the current range, its duration text and an optional old range into formatted
        /// text, using the caller's colour argument.
        /// </summary>
        public string GetHtmlFormattedDateTimeText(EventAndLessonTextUtil.HexColorOfDateTimeFormattedTextArgument textColorArgument)
        {
            var dateTimeText = EventAndLessonTextUtil.GetDateTimeText(StartDate, EndDate);
            var timeSpanText = EventAndLessonTextUtil.GetTimeSpanText(StartDate, EndDate, AllDayEvent);
            var oldDateTimeText = GetOldDateTimeTextIfNeeded();
            return EventAndLessonTextUtil.CreateFormattedDateTimeText(textColorArgument, dateTimeText, timeSpanText, oldDateTimeText);
        }

        /// <summary>
        /// Returns an empty string when the old section is hidden. The .Value reads below rely on
        /// ShouldShowOldDateTimeSection having already required HasValue on both old dates.
        /// </summary>
        private string GetOldDateTimeTextIfNeeded()
        {
            if (!ShouldShowOldDateTimeSection)
            {
                return string.Empty;
            }
            return EventAndLessonTextUtil.GetDateTimeText(OldStartDateTime.Value, OldEndDateTime.Value);
        }

        /// <summary>
        /// Produces the prefix followed by comma-separated display names, filtered by the domain
        /// service with an empty group-home list. It is empty when there are no co-creators.
        /// </summary>
        public string CoCreatorText
        {
            get
            {
                if (CoCreators.Count == 0)
                {
                    return string.Empty;
                }

                var names = _eventDetailsDomainService
                    .GetFilteredListSharedWithRecipients(CoCreators, new List<InvitedGroupHome>(), null)
                    .Select(x => x.DisplayName);
                return CoCreatorPrefix + " " + string.Join(", ", names);
            }
        }

        /// <summary>
        /// Layout: pattern text, a period, then the start prefix with start day, and the end prefix
        /// with end day or the never-ends text.
        /// </summary>
        public string RepeatingText => RepeatingPatternText + ". " + RepeatingStartAndEndTimeText;

        private string RepeatingPatternText => RepeatingPatternHelper.GetRepeatingPatternText(RepeatTypeData, false);

        private string RepeatingStartAndEndTimeText =>
            $"{RepeatingStartDatePrefix} {DateUtils.GetDayIncludeShortenedWeekDayAndMonth(RepeatingStartDateTime)} {RepeatingEndDatePrefix} {RepeatingEndTimeText}";

        /// <summary>
        /// A null end date shows the never-ends text instead of a day.
        /// </summary>
        private string RepeatingEndTimeText =>
            RepeatingEndDateTime.HasValue
                ? DateUtils.GetDayIncludeShortenedWeekDayAndMonth(RepeatingEndDateTime.Value)
                : EVENT_NEVER_ENDS;

        /// <summary>
        /// Regular locations are the primary resource plus any additional locations with a non-zero
        /// Id. Entries with Id 0 are handled separately as free-text locations.
        /// </summary>
        private List<ResourceViewModel> Locations =>
            CollectionUtils.ToSingleElementList(PrimaryResource).Where(location => location.Id != 0)
                .Concat(AdditionalLocations.Where(location => location.Id != 0).ToList())?
                .ToList()
            ?? new List<ResourceViewModel>();

        private List<ResourceViewModel> FreeTextLocations =>
            AdditionalLocations.Where(location => location.Id == 0).ToList();

        public bool ShouldShowLocationText => !string.IsNullOrEmpty(FullLocationText);

        public string FullLocationText =>
            Locations.Count == 0
                ? string.Empty
                : string.Join(", ", Locations.Select(x => x.ToString()));

        /// <summary>
        /// Lowercases the title and the location names together. The free-text and resource
        /// variants below keep their case.
        /// </summary>
        public string AccessibilityFullLocationText =>
            StringUtils.IsNullOrEmpty(FullLocationText)
                ? string.Empty
                : (LOCATION_TITLE + " " + FullLocationText).ToLower();

        public bool ShouldShowFreeTextLocation => !StringUtils.IsNullOrEmpty(FreeTextLocationText);

        public string FreeTextLocationText =>
            FreeTextLocations.Count == 0
                ? string.Empty
                : string.Join(", ", FreeTextLocations.Select(x => x.ToString()));

        public string AccessibilityFreeTextLocation =>
            StringUtils.IsNullOrEmpty(FreeTextLocationText)
                ? string.Empty
                : FREE_TEXT_LOCATION_TITLE + " " + FreeTextLocationText;

        public string ResourceText =>
            !ShouldShowResources
                ? string.Empty
                : string.Join(", ", AdditionalResources.Select(x => x.ToString()));

        public string AccessibilityResourceText =>
            StringUtils.IsNullOrEmpty(ResourceText)
                ? string.Empty
                : RESOURCE_TITLE + " " + ResourceText;

        public DateTime? SelectedDate { get; private set; }

        /// <summary>
        /// CREATOR_TITLE already ends in a space, so no separator is added here.
        /// </summary>
        public string AuthorFullString => CREATOR_TITLE + CreatorAulaName;

        /// <summary>
        /// Falls back to today's date when no deadline exists. ShouldShowResponseDeadline controls
        /// whether the string is shown at all.
        /// </summary>
        public string DeadlineDateString =>
            DEADLINE_TITLE + " " + DateUtils.GetDayIncludeShortenedWeekDayAndMonth(ResponseDeadline ?? DateTime.Now);

        /// <summary>
        /// Renders as the uppercase title followed by the count in parentheses, for example
        /// PARTICIPANT (4), using the filtered recipient count.
        /// </summary>
        public string ParticipantSectionTitleText
        {
            get
            {
                var recipients = _eventDetailsDomainService.GetFilteredListSharedWithRecipients(Recipients, GroupHomeRecipients, null);
                return $"{ParticipantSectionTitle} ({recipients.Count})";
            }
        }

        public bool ShouldShowResponseDeadline => ResponseDeadline.HasValue;

        /// <summary>
        /// Singular or plural wording for the current counts comes from the domain service. The
        /// accessibility strings below put it after the numeric value.
        /// </summary>
        public string ParentsFormString => EventDetailsDomainService.GetAdultsString(NumberOfAdultParticipants);

        public string ChildrenFormString => EventDetailsDomainService.GetChildrenString(NumberOfChildParticipants);

        public string SelectParentsAccessibilityString =>
            $"{SPECIFYING_ADULTS_PARTICIPANT_NUMBER_TITLE.ToLower()} - {NumberOfAdultParticipants.GetValueOrDefault()} {ParentsFormString}";

        public string SelectChildrenAccessibilityString =>
            $"{SPECIFYING_CHILDREN_PARTICIPANT_NUMBER_TITLE.ToLower()} - {NumberOfChildParticipants.GetValueOrDefault()} {ChildrenFormString}";

        /// <summary>
        /// Recipients are sorted by full name and then followed by group homes sorted by name, so
        /// the result is two separately sorted blocks. Null names sort and show as empty strings.
        /// </summary>
        public string[] FullOrderedReceiverList
        {
            get
            {
                var groupHomes = GroupHomeRecipients?
                    .OrderBy(x => x.groupHomeName ?? string.Empty)
                    .Select(x => x.groupHomeName ?? string.Empty)
                    .ToArray() ?? new string[0];
                var recipients = Recipients?
                    .OrderBy(x => x.InstProfile?.FullName ?? string.Empty)
                    .Select(x => x.InstProfile?.FullName ?? string.Empty)
                    .ToArray() ?? new string[0];
                return recipients.Concat(groupHomes).ToArray();
            }
        }

        public string[] FullCoCreatorList =>
            CoCreators?
                .OrderBy(x => x.InstProfile?.FullName ?? string.Empty)
                .Select(x => x.InstProfile?.FullName ?? string.Empty)
                .ToArray() ?? new string[0];

        public string[] FullAcceptedList => GetFullListByResponseType(ResponseType.Accepted);

        public string[] FullAwaitingList => GetFullListByResponseType(ResponseType.Waiting);

        public string[] FullDeclinedList => GetFullListByResponseType(ResponseType.Declined);

        public string[] FullTentativeList => GetFullListByResponseType(ResponseType.Tentative);

        /// <summary>
        /// Uses the same two-block ordering as FullOrderedReceiverList, restricted to one response
        /// type. Null sources yield no names.
        /// </summary>
        private string[] GetFullListByResponseType(ResponseType responseType)
        {
            var groupHomes = GroupHomeRecipients?
                .Where(x => x.responseType == responseType)
                .OrderBy(x => x.groupHomeName ?? string.Empty)
                .Select(x => x.groupHomeName ?? string.Empty)
                .ToArray() ?? Array.Empty<string>();
            var recipients = Recipients?
                .Where(x => x.ResponseType == responseType)
                .OrderBy(x => x.InstProfile?.FullName ?? string.Empty)
                .Select(x => x.InstProfile?.FullName ?? string.Empty)
                .ToArray() ?? Array.Empty<string>();
            return recipients.Concat(groupHomes).ToArray();
        }

        /// <summary>
        /// True only when a full update is denied but a partial update is allowed.
        /// </summary>
        public bool CanUpdatePartially => !AllowToUpdate && AllowToPartialUpdate;

        /// <summary>
        /// Shows the extra warning only in the partial-update case and returns false when the user
        /// does not confirm. In every other case it returns true without a dialog.
        /// </summary>
        public async Task<bool> ShouldContinueDeletingIfUpdatingPartially()
        {
            if (CanUpdatePartially && !await BaseEventViewModel.ShowDeleteEventOrMeetingOfOthersWarning())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Falls back to false through the null-conditional call.
        /// AcceptedAdultAndChildrenParticipantsCountText returns null whenever this is false.
        /// </summary>
        public bool ShouldShowAcceptedAnswerSubtitle =>
            _eventDetailsDomainService?.ShouldShowAnswerSubtitle(DoRequestNumberOfParticipants, ResponseType.Accepted) ?? false;

        /// <summary>
        /// Builds the label model for one response filter through the domain service, sets the
        /// uppercase page title and attaches GetRecipientDisplayText. Each read creates a fresh
        /// model and a fresh handler subscription.
        /// </summary>
        private RecipientLabelViewModel GenerateCommonRecipientLabelViewModel(ResponseType? filterResponseType = null)
        {
            var labelViewModel = _eventDetailsDomainService.GetRecipientLabelViewModelForAdultAndChildParticipants(
                Recipients, GroupHomeRecipients, DoRequestNumberOfParticipants, filterResponseType);
            labelViewModel.RecipientsViewPageTitle = "MESSAGE_RECIPIENT_PAGE_TITLE".Translate().ToUpper();
            labelViewModel.GetRecipientDisplayText += GetRecipientDisplayText;
            return labelViewModel;
        }

        /// <summary>
        /// For profile rows, it looks for a recipient with the row's institution profile id and
        /// then for a group home whose id equals that value. It returns an empty string when
        /// neither matches, and otherwise appends the friendly response in parentheses when that
        /// text is non-empty. Other row types show ResultText unchanged.
        /// </summary>
        private string GetRecipientDisplayText(ISearchRecipientCellData recipientCellData)
        {
            if (recipientCellData is ProfileRecipientViewModel profile)
            {
                EventProfile eventProfile = null;
                InvitedGroupHome groupHome = null;

                if (Recipients.Count > 0)
                {
                    eventProfile = Recipients.FirstOrDefault(x =>
                        x.InstProfile.InstitutionProfileId == profile.InstitutionProfileId);
                }

                if (eventProfile == null)
                {
                    groupHome = GroupHomeRecipients.FirstOrDefault(x =>
                        x.groupHomeId == profile.InstitutionProfileId);
                }

                if (eventProfile == null && groupHome == null)
                {
                    return "";
                }

                // A matching recipient takes precedence. The group home's response is used only
                // when no recipient matched.
                var responseText = (eventProfile != null ? ResponseTypeHelpers.ToFriendlyString(eventProfile.ResponseType) : null)
                    ?? (groupHome != null ? ResponseTypeHelpers.ToFriendlyString(groupHome.responseType) : null);
                responseText = string.IsNullOrEmpty(responseText) ? string.Empty : " (" + responseText + ")";
                return profile.ResultText + responseText;
            }

            return recipientCellData.ResultText;
        }

        /// <summary>
        /// Overview text is the not-answered title followed by the awaiting count, for example
        /// title (3).
        /// </summary>
        public RecipientLabelViewModel RecipientLabelViewModelForAwaiting
        {
            get
            {
                var labelViewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Waiting);
                labelViewModel.GetOverviewDisplayTextWithoutHtml += _ =>
                    GetTextModelForParticipantList(NotYetAnswerInviteeTitleText, FullAwaitingList.Length);
                return labelViewModel;
            }
        }

        public RecipientLabelViewModel RecipientLabelViewModelForAccepted
        {
            get
            {
                var labelViewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Accepted);
                // Prefers the adult and child summary when it exists. Otherwise it falls back to
                // the plain count of accepted names.
                labelViewModel.GetOverviewDisplayTextWithoutHtml += _ =>
                    !StringUtils.IsNullOrEmpty(AcceptedAdultAndChildrenParticipantsCountText)
                        ? new RecipientLabelViewModelTextResultModel(
                            AcceptedInviteeTitleText + " (" + AcceptedAdultAndChildrenParticipantsCountText + ")",
                            Array.Empty<string>())
                        : GetTextModelForParticipantList(AcceptedInviteeTitleText, FullAcceptedList.Length);
                return labelViewModel;
            }
        }

        public RecipientLabelViewModel RecipientLabelViewModelForDeclined
        {
            get
            {
                var labelViewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Declined);
                labelViewModel.GetOverviewDisplayTextWithoutHtml += _ =>
                    GetTextModelForParticipantList(DeclinedInviteeTitleText, FullDeclinedList.Length);
                return labelViewModel;
            }
        }

        public RecipientLabelViewModel RecipientLabelViewModelForTentative
        {
            get
            {
                var labelViewModel = GenerateCommonRecipientLabelViewModel(ResponseType.Tentative);
                labelViewModel.GetOverviewDisplayTextWithoutHtml += _ =>
                    GetTextModelForParticipantList(TentativeInviteeTitleText, FullTentativeList.Length);
                return labelViewModel;
            }
        }

        /// <summary>
        /// Shared formatter for title plus count, returned with an empty secondary list.
        /// </summary>
        private static RecipientLabelViewModelTextResultModel GetTextModelForParticipantList(string participantsTypeTitle, int participantsCount)
            => new RecipientLabelViewModelTextResultModel($"{participantsTypeTitle} ({participantsCount})", Array.Empty<string>());

        /// <summary>
        /// Full details show the real description, partial details show the private-event
        /// placeholder, and everything else shows an empty string.
        /// </summary>
        public string EventDescription
        {
            get
            {
                if (AllowToShowDetails)
                {
                    return Description;
                }
                return AllowToShowPartialDetails ? PrivateTitleText : string.Empty;
            }
        }

        /// <summary>
        /// Each static text is translated on every read rather than cached. Several are then upper-
        /// or lower-cased for their display spot.
        /// </summary>
        public static string PageTitle => "POST_DETAIL_TITLE".Translate().ToUpper();
        public static string AcceptedInviteeTitleText => "CALENDAR_RESPONSE_PARTICIPATE_TITLE".Translate();
        private static string NotYetAnswerInviteeTitleText => "CALENDAR_MISSING_RESPOND_TITLE".Translate();
        public static string DeclinedInviteeTitleText => "CALENDAR_RESPONSE_NOT_PARTICIPATE_TITLE".Translate();
        public static string PrivateTitleText => "CALENDAR_PRIVATE_EVENT_TEXT".Translate();
        public static string EditTitleText => "FOLDERS_EDIT_BUTTON".Translate();
        public static string DeleteTitleText => "DELETE".Translate();
        public static string AcceptButtonText => "CALENDAR_ACCEPT_EVENT_BUTTON".Translate().ToUpper();
        public static string TentativeButtonText => "CALENDAR_MAYBE_EVENT_BUTTON".Translate().ToUpper();
        public static string DeclineButtonText => "CALENDAR_REJECT_EVENT_BUTTON".Translate().ToUpper();
        public static string TentativeInviteeTitleText => "CALENDAR_RESPONSE_TENTATIVE".Translate();
        public static string RepeatingStartDatePrefix => "CALENDAR_REPEATING_START_DATE_PREFIX".Translate();
        public static string RepeatingEndDatePrefix => "CALENDAR_REPEATING_END_DATE_PREFIX".Translate();
        public static string EVENT_NEVER_ENDS => "CALENDAR_TITLE_NEVER_REPEAT".Translate().ToLower();
        public static string AVAILABLE_SLOTS_TITLE => "CALENDAR_AVAILABLE_SPOTS_TITLE".Translate();
        public static string NO_AVAILABLE_WARNING_TEXT => "CALENDAR_NO_PLACES".Translate();
        public static string LOCATION_TITLE => "CALENDAR_CREATE_EVENT_LOCATION_LABEL".Translate() + ":";
        public static string FREE_TEXT_LOCATION_TITLE => "CALENDAR_FREE_TEXT_LOCATION_TXT".Translate() + ":";
        public static string RESOURCE_TITLE => "CALENDAR_TOOLBAR_RESOURCE_TYPES".Translate() + ":";
        public static string CREATOR_TITLE => "CALENDAR_LABEL_EVENT_CREATOR".Translate() + " ";
        public static string DEADLINE_TITLE => "CALENDAR_DEADLINE_VIEW_LABEL_TITLE".Translate() + " ";
        private static string REPEATING_EVENT_FOR_OCCURRENCE => "CALENDAR_REPEATING_EVENT_FOR_OCCURRENCE_TEXT".Translate();
        private static string REPEATING_EVENT_FOR_SERIES => "CALENDAR_REPEATING_EVENT_FOR_SERIES_TEXT".Translate();
        public static string SPECIFYING_ADULTS_PARTICIPANT_NUMBER_TITLE => "CALENDAR_SPECIFYING_PARTICIPANT_NUMBER_ADULTS".Translate().ToUpper();
        public static string SPECIFYING_CHILDREN_PARTICIPANT_NUMBER_TITLE => "CALENDAR_SPECIFYING_PARTICIPANT_NUMBER_CHILDREN".Translate().ToUpper();
        public static string UPDATE_ANSWER => "CALENDAR_UPDATE_ANSWER".Translate().ToUpper();
        public static string SendReminderButtonText => "CALENDAR_SEND_REMINDER_BUTTON_TEXT".Translate();
        public static string SendReminderTooltipButtonText => "CALENDAR_SEND_EVENT_REMINDER_TOOLTIP_BUTTON_TEXT".Translate();
        private static string CoCreatorPrefix => "CALENDAR_CO_CREATOR_PREFIX".Translate();
        private static string ParticipantSectionTitle => "CALENDAR_PARTICIPANT".Translate().ToUpper();
        public static string CloseMoreMenuAccessibility => "ACCESS_CLOSE_MORE_MENU".Translate();
        public static string ResponseText => "ANSWER".Translate();
        public static string ResponseToOccurrenceText => "CALENDAR_RESPOND_TO_OCCURRENCE_TEXT".Translate();
        public static string ResponseToSeriesText => "CALENDAR_RESPOND_TO_SERIES_TEXT".Translate();

        /// <summary>
        /// The description depends on the repeating data: one occurrence of a series, a whole
        /// repeating event, or a plain event. Tapping outside dismisses the box.
        /// </summary>
        public ConfirmBoxTexts DeleteEventAlertText
        {
            get
            {
                var confirmBoxTexts = new ConfirmBoxTexts
                {
                    OKBtnTxt = "BUTTON_YES".Translate().ToUpper(),
                    CancelBtnTxt = "MESSAGE_BUTTON_CANCEL".Translate(),
                    Title = "WARNING_MODAL".Translate()
                };

                confirmBoxTexts.Description = RepeatTypeData is RepeatTypeOccurence repeatingData
                    ? repeatingData.IsOneOccurrenceOfSeries
                        ? "CALENDAR_DELETE_SINGLE_OCCURRENCE_OF_REPEATING_EVENT_WARNING".Translate()
                        : "CALENDAR_DELETE_REPEATING_EVENT_WARNING".Translate()
                    : "CALENDAR_ALERT_DELETE_EVENT_TEXT".Translate();
                confirmBoxTexts.ShouldDismissOnOutsideClick = true;
                return confirmBoxTexts;
            }
        }

        /// <summary>
        /// Lifted arithmetic: the result is null when either operand is null. A maximum of 10 and 7
        /// actual participants gives 3.
        /// </summary>
        private long? NumberOfAvailableSlots => MaximumNumberOfParticipants - ActualNumberOfParticipants;

        /// <summary>
        /// Shows free slots over the maximum, then the title, all lowercased, for example 3/10
        /// followed by the title. A missing value leaves its side empty, and the whole text is
        /// empty when details are hidden.
        /// </summary>
        public string AvailableSlotsText
        {
            get
            {
                if (!AllowToShowDetails)
                {
                    return string.Empty;
                }
                return $"{NumberOfAvailableSlots?.ToString() ?? string.Empty}/{MaximumNumberOfParticipants?.ToString() ?? string.Empty} {AVAILABLE_SLOTS_TITLE}".ToLower();
            }
        }

        /// <summary>
        /// Inserts the free slot count into the translated template. It is empty when no limit
        /// exists, which matches the availability validation skipping that case.
        /// </summary>
        public string ParticipantNumberSpecifiedIsHigherThanAvailableSpotsWarningText =>
            !NumberOfAvailableSlots.HasValue
                ? string.Empty
                : string.Format("CALENDAR_PARTICIPANT_NUMBER_SPECIFIED_IS_GREATER_THAN_AVAILABLE_SPOTS_WARNING".Translate(), NumberOfAvailableSlots.Value);

        /// <summary>
        /// Both Edit and Delete are offered, or none at all.
        /// </summary>
        public List<SimpleDropdownPickerModel<SimpleDropdownOption>> GetMoreOptions()
        {
            if (ShouldShowMoreOptionsButton)
            {
                return new List<SimpleDropdownPickerModel<SimpleDropdownOption>>
                {
                    new SimpleDropdownPickerModel<SimpleDropdownOption>(SimpleDropdownOption.Edit, EditTitleText),
                    new SimpleDropdownPickerModel<SimpleDropdownOption>(SimpleDropdownOption.Delete, DeleteTitleText)
                };
            }
            return new List<SimpleDropdownPickerModel<SimpleDropdownOption>>();
        }

        /// <summary>
        /// The first-time sections apply to users still waiting, split into single and repeating
        /// events.
        /// </summary>
        public bool ShouldShowFirstTimeResponseSingleEventSection => IsFirstTimeResponseEvent && !IsRepeatingEvent;

        public bool ShouldShowFirstTimeResponseRepeatingEventSection => IsFirstTimeResponseEvent && IsRepeatingEvent;

        /// <summary>
        /// Offered to users who may respond and have already answered, meaning their status is not
        /// Waiting.
        /// </summary>
        public bool ShouldShowUpdateResponseSection =>
            AllowToRespondToEvent && !CheckIfCurrentUserInRespondStatus(ResponseType.Waiting);

        private bool IsFirstTimeResponseEvent =>
            AllowToRespondToEvent && CheckIfCurrentUserInRespondStatus(ResponseType.Waiting);

        /// <summary>
        /// Accept and Tentative are added only when allowed, while Decline is always present and
        /// always last.
        /// </summary>
        public List<StaticOptionItem<ResponseType>> GetResponseSingleEventOptions()
        {
            var options = new List<StaticOptionItem<ResponseType>>();
            if (AllowToAccept)
            {
                options.Add(new StaticOptionItem<ResponseType>(ResponseType.Accepted, StringUtils.ToUpperFirstCharacter(AcceptButtonText)));
            }
            if (AllowToTentative)
            {
                options.Add(new StaticOptionItem<ResponseType>(ResponseType.Tentative, StringUtils.ToUpperFirstCharacter(TentativeButtonText)));
            }
            options.Add(new StaticOptionItem<ResponseType>(ResponseType.Declined, StringUtils.ToUpperFirstCharacter(DeclineButtonText)));
            return options;
        }

        /// <summary>
        /// Accept and decline use occurrence-specific or series-specific format templates, and the
        /// tentative label is the same for both.
        /// </summary>
        public List<StaticOptionItem<ResponseType>> GetFirstTimeResponseRepeatingEventOptions(bool isForOccurrence)
        {
            var options = new List<StaticOptionItem<ResponseType>>();
            if (AllowToAccept)
            {
                var acceptText = StringUtils.ToUpperFirstCharacter(string.Format(
                    isForOccurrence
                        ? "CALENDAR_ACCEPT_THIS_OCCURRENCE_FORMAT".Translate()
                        : "CALENDAR_ACCEPT_THIS_SERIES_FORMAT".Translate(),
                    AcceptButtonText));
                options.Add(new StaticOptionItem<ResponseType>(ResponseType.Accepted, acceptText));
            }
            if (AllowToTentative)
            {
                options.Add(new StaticOptionItem<ResponseType>(ResponseType.Tentative, StringUtils.ToUpperFirstCharacter(TentativeButtonText)));
            }
            var declineText = StringUtils.ToUpperFirstCharacter(string.Format(
                isForOccurrence
                    ? "CALENDAR_DECLINE_THIS_OCCURRENCE_FORMAT".Translate()
                    : "CALENDAR_DECLINE_THIS_SERIES_FORMAT".Translate(),
                DeclineButtonText));
            options.Add(new StaticOptionItem<ResponseType>(ResponseType.Declined, declineText));
            return options;
        }

        public bool IsAlreadyResponseAccepted => CheckIfCurrentUserInRespondStatus(ResponseType.Accepted);

        public bool IsAlreadyResponseTentative => CheckIfCurrentUserInRespondStatus(ResponseType.Tentative);

        /// <summary>
        /// Returns an empty list for non-repeating events. Otherwise it builds the response variant
        /// or the edit and delete action variant.
        /// </summary>
        private List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetRepeatingEventDropdownOptions(string forSeriesText, string forSingleOccurrenceText, bool isForResponse = false)
        {
            if (!IsRepeatingEvent)
            {
                return new List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>>();
            }
            return isForResponse
                ? GetRepeatingEventResponseDropdownOptions(forSeriesText, forSingleOccurrenceText)
                : GetRepeatingEventActionDropdownOptions(forSeriesText, forSingleOccurrenceText);
        }

        /// <summary>
        /// Action lists always list the single occurrence first and the whole series second.
        /// </summary>
        private List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetRepeatingEventActionDropdownOptions(string forSeriesText, string forSingleOccurrenceText)
        {
            return new List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>>
            {
                new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSingleOccurrence, forSingleOccurrenceText),
                new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSeries, forSeriesText)
            };
        }

        /// <summary>
        /// When opened from a notification, exactly one option appears: the series option when the
        /// notification has no occurrence time, and the occurrence option otherwise. Without a
        /// notification, the series option depends on CanAnswerForSeries and the occurrence option
        /// is always added.
        /// </summary>
        private List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetRepeatingEventResponseDropdownOptions(string forSeriesText, string forSingleOccurrenceText)
        {
            var options = new List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>>();
            if (NotificationViewModel != null)
            {
                if (!NotificationViewModel.OccurrenceDateTime.HasValue)
                {
                    options.Add(new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSeries, forSeriesText));
                }
                else
                {
                    options.Add(new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSingleOccurrence, forSingleOccurrenceText));
                }
            }
            else
            {
                if (CanAnswerForSeries.GetValueOrDefault())
                {
                    options.Add(new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSeries, forSeriesText));
                }
                options.Add(new SimpleDropdownPickerModel<RepeatingEventDropdownEnum>(RepeatingEventDropdownEnum.ForSingleOccurrence, forSingleOccurrenceText));
            }
            return options;
        }

        public List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetEditDropdownOptions()
            => GetEditAndDeleteDropdownOptions(SimpleDropdownOption.Edit);

        public List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetDeleteDropdownOptions()
            => GetEditAndDeleteDropdownOptions(SimpleDropdownOption.Delete);

        /// <summary>
        /// Each label is the action word followed by the series or occurrence phrase, with only the
        /// first character forced to upper case.
        /// </summary>
        public List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetEditAndDeleteDropdownOptions(SimpleDropdownOption action)
        {
            var actionText = action == SimpleDropdownOption.Edit ? EditTitleText : DeleteTitleText;
            return GetRepeatingEventDropdownOptions(
                StringUtils.ToUpperFirstCharacter(actionText + " " + REPEATING_EVENT_FOR_SERIES),
                StringUtils.ToUpperFirstCharacter(actionText + " " + REPEATING_EVENT_FOR_OCCURRENCE),
                false);
        }

        /// <summary>
        /// Unlisted response types get empty action text, so their labels start with the phrase
        /// alone. The picker models are then converted to option items.
        /// </summary>
        public List<StaticOptionItem<RepeatingEventDropdownEnum>> GetUpdateResponseRepeatingEventOptions(ResponseType responseType)
        {
            var responseText = responseType switch
            {
                ResponseType.Accepted => AcceptButtonText,
                ResponseType.Tentative => TentativeButtonText,
                ResponseType.Declined => DeclineButtonText,
                _ => string.Empty
            };

            return GetRepeatingEventDropdownOptions(
                    StringUtils.ToUpperFirstCharacter(responseText + " " + REPEATING_EVENT_FOR_SERIES),
                    StringUtils.ToUpperFirstCharacter(responseText + " " + REPEATING_EVENT_FOR_OCCURRENCE),
                    true)
                .Select(x => SimpleDropdownPickerModelHelper.ToOptionItem(x))
                .ToList();
        }

        /// <summary>
        /// Builds the response dropdown with the bare series and occurrence phrases, without any
        /// action word.
        /// </summary>
        public List<SimpleDropdownPickerModel<RepeatingEventDropdownEnum>> GetResponseDropdownOptionsByResponseType(ResponseType responseType)
            => GetRepeatingEventDropdownOptions(REPEATING_EVENT_FOR_SERIES, REPEATING_EVENT_FOR_OCCURRENCE, true);

        public bool IsRepeatingEvent => RepeatTypeData is RepeatTypeOccurence;

        /// <summary>
        /// Returns this same instance for non-repeating events. For repeating ones it reloads: a
        /// single occurrence is loaded at selectedDate, and a series is loaded without a date. The
        /// IsOneOccurrenceOfSeries flag is then copied onto the fresh instance, and the result is
        /// null when the reload fails.
        /// </summary>
        public async Task<EventDetailsViewModel> GetEventDetailWhenGoToEditForm(DateTime? selectedDate)
        {
            if (!IsRepeatingEvent)
            {
                return this;
            }

            var repeatingData = RepeatTypeData as RepeatTypeOccurence;
            var eventDetail = await GetById(EventId, repeatingData.IsOneOccurrenceOfSeries ? selectedDate : null);
            if (eventDetail != null)
            {
                (eventDetail.RepeatTypeData as RepeatTypeOccurence).IsOneOccurrenceOfSeries = repeatingData.IsOneOccurrenceOfSeries;
            }
            return eventDetail;
        }

        /// <summary>
        /// OccurrenceDateTimeForRequest carries a date only for a single occurrence. Otherwise it
        /// is null.
        /// </summary>
        public async Task<bool> SendDelete()
        {
            return await _calendarServiceManager.DeleteEvent(EventId, OccurrenceDateTimeForRequest);
        }

        /// <summary>
        /// With an attached notification, it deletes every listed calendar notification for the
        /// same event id, refreshes the calendar notifications and returns the delete result.
        /// Without one, it only refreshes and returns true. The refresh is awaited in both paths
        /// before returning.
        /// </summary>
        public async Task<bool> SendDeleteNotification(List<NotificationCalendarViewModel> notificationList)
        {
            if (NotificationViewModel != null)
            {
                var parameters = notificationList
                    .Where(x => x.EventId == NotificationViewModel.EventId)
                    .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                    .ToArray();
                AulaServiceResponse<bool> response = await ServiceLocator.Current.GetInstance<NotificationServiceManager>()
                    .DeleteNotifications(parameters, NotificationArea.Calendar, NotificationType.Alert);
                await NotificationDataManager.Instance.GetCalendarViewModel(new NotificationTableViewFilter());
                return response.Success;
            }

            await NotificationDataManager.Instance.GetCalendarViewModel(new NotificationTableViewFilter());
            return true;
        }

        /// <summary>
        /// Only Accepted answers are validated first. A failure returns false together with a flag
        /// that tells over-capacity apart from other validation failures. Otherwise the request is
        /// built from the current counts and the service's pair is returned.
        /// </summary>
        public async Task<(bool, bool)> RespondToDetailedEvent(ResponseType respondType)
        {
            if (respondType == ResponseType.Accepted)
            {
                var validationResult = await ValidatorManager.Validate(this, true, true, null);
                if (!validationResult.Success)
                {
                    return (false, !IsParticipantNumberSpecifiedHigherThanAvailableSpotsValidation);
                }
            }

            var request = new RespondSimpleEventRequest
            {
                EventId = EventId,
                ResponseType = respondType,
                InstitutionProfileId = GetInstprofileIdForLoggedUser(),
                OccurrenceDateTime = OccurrenceDateTimeForRequest,
                NumberOfAdultParticipants = NumberOfAdultParticipants,
                NumberOfChildParticipants = NumberOfChildParticipants
            };

            // When the notification refers to a related child, that child's institution profile id
            // is sent as the invited profile.
            if (NotificationViewModel?.RelatedChildInstitutionProfileId != null)
            {
                request.InvitedInstProfileId = NotificationViewModel.RelatedChildInstitutionProfileId;
            }

            return await _calendarServiceManager.RespondToSimpleEvent(request, ShouldUpdateButtonBeEnabled);
        }

        /// <summary>
        /// Returns the date string only for a single occurrence of a series, taken from
        /// SelectedDate as set by GetById. Series and non-repeating events get null.
        /// </summary>
        private string OccurrenceDateTimeForRequest
        {
            get
            {
                if (!(RepeatTypeData is RepeatTypeOccurence repeatingData) || !repeatingData.IsOneOccurrenceOfSeries)
                {
                    return null;
                }
                return DateUtils.GetDateStringFormatForRequestApi(SelectedDate);
            }
        }

        /// <summary>
        /// Shows DeleteEventAlertText and returns the dialog's boolean result.
        /// </summary>
        public async Task<bool> ShouldContinueDeleteEvent()
        {
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(DeleteEventAlertText);
        }

        /// <summary>
        /// Uses StripHtmlConfirmBoxText from the base class and returns the user's choice.
        /// </summary>
        public async Task<bool> ShouldRemoveFormatToContinueEditEvent()
        {
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(StripHtmlConfirmBoxText);
        }

        /// <summary>
        /// A single static manager is shared by all instances and by the static GetById.
        /// </summary>
        private static CalendarServiceManager _calendarServiceManager = new CalendarServiceManager();
    }
}
