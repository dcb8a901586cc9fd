/*
 * Holds the state of the form for creating or editing a calendar event, checks it through
 * validation attributes and turns it into a create or edit request. The parameterless constructor
 * seeds a new event from the current time and institution; the other copies a loaded event,
 * including its repeat pattern, recipients, co-creators and resources. Send runs a fixed chain:
 * warning prompts, an optional data reload, light validation, co-creator and blocked-channel
 * checks, heavy validation, attendee conflict checks for employees and the series overwrite
 * prompt. It ends in a retried request. Each attempt rebuilds the request from the current fields,
 * so anything a conflict handler removes is left out of the next attempt. ExtraLocations,
 * Resources and PrimaryLocation feed the autocomplete queries, the clearing prompt, conflict
 * handling and the request builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.Calendar;
using TellaRa.DTOs.Calendar;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Exceptions.API;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Calendar.CreateEvent.SimpleEvent;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Common;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Models.Search;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Models.Web;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.BlockedCommunication;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.Calendar.Repeat;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.ViewModels.common.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.Views.Calendar;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.ViewModels.Calendar.EventEditForm
{
    /// <summary>
    /// The boolean properties marked with IsTrue and the properties marked with Required are
    /// checked when Send calls ValidatorManager.Validate on this instance. A false or missing value
    /// is reported through its translation key, or through the generator property named in the
    /// attribute.
    /// </summary>
    public class EventEditFormViewModel : BaseViewModel, IEditFormWithFileViewModel<IMetaDataFileViewModel>, ICheckBlockCommuncationViewModel, IViewModelValidation
    {
        public const int DefaultDurationOfNewEvent = 60;
        /// <summary>
        /// Used as the minute interval that new start times are rounded up to, not as a length. The
        /// one-hour length of a new event comes from the separate AddHours(1) calls.
        /// </summary>
        public const int DurationForNewEvent = 30;
        public const int MaxFreeTextLength = 255;
        /// <summary>
        /// Inclusive bounds for the participant limit check: both 1 and 2000 pass.
        /// </summary>
        private const int MinParticipantsForWarning = 1;
        private const int MaxParticipantsForWarning = 2000;

        /// <summary>
        /// Null for a new event. When editing it holds the loaded event, and Send replaces it with
        /// the result of ReloadData, so participant counts read afterwards come from the reloaded
        /// copy.
        /// </summary>
        private EventViewModel _eventViewModel;
        /// <summary>
        /// Optional hook assigned by the form's owner. When present, Send awaits it before
        /// validation and keeps the returned event.
        /// </summary>
        public Func<Task<EventDetailsViewModel>> ReloadData;
        /// <summary>
        /// Invoked after a successful save of a repeating occurrence or series, with midnight of
        /// the event's start day.
        /// </summary>
        public Action<DateTime> UpdateCurrentSelectedDate;
        private DateTime? _responseDeadline;
        private InstitutionViewModel _institution;
        private DateTime _endDateTime;
        private RepeatTypeData _repeatType;
        /// <summary>
        /// Starts empty for new events. The edit constructor replaces it with the loaded event's
        /// invited groups, and AddExistingGroupsToRecipients reads it on every request build.
        /// </summary>
        private readonly List<EventGroupWithRolesDTO> _existingGroups = new();
        private ICalendarServiceManager _calendarServiceManager;
        private IBlockedCommunicationHelper _blockedCommunicationHelper;

        /// <summary>
        /// Assigned only by the edit constructor; it stays false on a new form.
        /// </summary>
        public readonly bool AllowToShowPartialDetails;

        /// <summary>
        /// Holds both bookable locations and the free-text location, which is marked by id 0.
        /// SecondaryLocations and FreeTextLocation split the two.
        /// </summary>
        public List<ResourceViewModel> ExtraLocations { get; set; } = new();
        public List<ResourceViewModel> Resources { get; set; } = new();
        /// <summary>
        /// DateTime.MinValue places no lower limit on the start date unless a caller raises it.
        /// </summary>
        public DateTime MinimumStartDate = DateTime.MinValue;
        
        /// <summary>
        /// Starts true and turns false only when a send returns retry code 31. Send sets it back to
        /// true before it validates again.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_CANNOT_MOVE_OCCURRENCE_TO_BEFORE_FIRST_OCCURRENCE_WARNING")]
        public bool IsOccurrenceAfterFirstOccurrenceOfRepeatingEventValidation { get; private set; } = true;
        
        /// <summary>
        /// Same life cycle as the flag above, but driven by retry code 32.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_CANNOT_MOVE_OCCURRENCE_TO_AFTER_LAST_OCCURRENCE_WARNING")]
        public bool IsOccurrenceBeforeLastOccurrenceOfRepeatingEventValidation { get; private set; } = true;
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Turned off by SetGroup once a group from the group dashboard is attached.
        /// </summary>
        public bool AllowToSelectForRecipient { get; private set; } = true;
        public ControlValidationManager ControlValidationManager { get; } = new();

        /// <summary>
        /// Builds a blank form for a new event. EventId stays null, so IsEditing is false for the
        /// form's whole life.
        /// </summary>
        public EventEditFormViewModel(ICalendarServiceManager calendarServiceManager = null, IBlockedCommunicationHelper blockedCommunicationHelper = null)
        {
            // Runs first so the service fields exist before anything else in the constructor can
            // need them.
            InitCommon(calendarServiceManager, blockedCommunicationHelper);
            Type = new EventTypeViewModel(EventType.Event);
            Recipients = new List<ISearchRecipientCellData>();
            CoCreators = new List<ISearchRecipientCellData>();
            OriginalCoCreators = new List<ISearchRecipientCellData>();
            Attachments = new List<AulaFileResultViewModel>();
            // A delegate's institution takes priority; otherwise the institution selected in the
            // top bar is used.
            Institution = !string.IsNullOrEmpty(DelegateAccessManager.Instance.CurrentDelegate?.InstitutionCode) ? ProfileManager.Instance.Profile.GetInstituionViewModel(DelegateAccessManager.Instance.CurrentDelegate.InstitutionCode) : TopBarUtils.DefaultInstitutionBasedOnTopBar();
            // Must be assigned before EndDateTime, because the EndDateTime setter reads RepeatType
            // to decide how to store the value.
            RepeatType = new RepeatTypeNever();
            // New events start at the next 30-minute boundary after now and last one hour, for
            // example 14:10 gives 14:30 to 15:30.
            StartDateTime = DateUtils.RoundUpToMinuteInterval(DateTime.Now, DurationForNewEvent);
            EndDateTime = StartDateTime.AddHours(1);
            // New events ask for a response by default, which also turns on the attendee conflict
            // check in CheckConflicts.
            ResponseRequired = true;
            // Inside a group dashboard the chosen group is added as a recipient that cannot be
            // removed, and recipient selection is turned off.
            if (GroupManager.Instance.IsInGroupDashboard)
            {
                SetGroup();
            }
        }

        /// <summary>
        /// Loads an existing event for editing. Order matters here: RepeatType is set before
        /// SetStartDateTimeAndEndDateTime, because that method and the EndDateTime setter branch on
        /// it. EventId is set before SetGroup, so SetGroup sees IsEditing as true.
        /// </summary>
        public EventEditFormViewModel(EventDetailsViewModel eventViewModel, ICalendarServiceManager calendarServiceManager = null, IBlockedCommunicationHelper blockedCommunicationHelper = null)
        {
            InitCommon(calendarServiceManager, blockedCommunicationHelper);
            _eventViewModel = eventViewModel;
            RepeatType = _eventViewModel.RepeatTypeData;
            EventId = _eventViewModel.EventId;
            // Picks the start and end from the series, from today's time for an all-day event, or
            // from the stored times, depending on the loaded pattern.
            SetStartDateTimeAndEndDateTime(eventViewModel);
            PrimaryLocation = _eventViewModel.PrimaryResource;
            ExtraLocations = _eventViewModel.AdditionalLocations.ToList();
            Resources = _eventViewModel.AdditionalResources.ToList();
            // Built first so these entries can also be appended to Recipients on the next line.
            GroupHomeRecipients = _eventViewModel.GroupHomeRecipients.Select(RecipientViewModel.CreateFrom).Cast<ISearchRecipientCellData>().ToList();
            // Profile recipients come first and group-home entries follow, so every group-home
            // recipient is also in Recipients.
            Recipients = _eventViewModel.Recipients.Select(x => RecipientViewModel.CreateFrom(x.InstProfile)).Concat(GroupHomeRecipients).ToList();
            // Existing invited groups are kept apart so they can be re-added to the recipients
            // before sending.
            _existingGroups = _eventViewModel.InviteeGroups;
            CoCreators = _eventViewModel.CoCreators.Select(x => RecipientViewModel.CreateFrom(x.InstProfile)).Cast<ISearchRecipientCellData>().ToList();
            // A second list built from the same source, separate from CoCreators, so edits to
            // CoCreators leave it as loaded. AnyCoCreatorsRemoved compares the two lists.
            OriginalCoCreators = _eventViewModel.CoCreators.Select(x => RecipientViewModel.CreateFrom(x.InstProfile)).Cast<ISearchRecipientCellData>().ToList();
            Institution = ProfileManager.Instance.Profile.GetInstituionViewModel(_eventViewModel.InstitutionCode);
            AllDay = _eventViewModel.AllDayEvent;
            // The editor works on plain text. BindCommonDataForCreateEventRequestDto later sends
            // it back through FormatNewLine.
            Description = HtmlUtils.StripHtml(_eventViewModel.Description); 
            Title = _eventViewModel.Title;
            // A stored limit of 25 becomes the text "25" and turns LimitPlaces on. A missing limit
            // leaves the text null and LimitPlaces off.
            MaximumNumberOfParticipants = _eventViewModel.MaximumNumberOfParticipants?.ToString();
            LimitPlaces = MaximumNumberOfParticipants != null;
            Type = new EventTypeViewModel(_eventViewModel.Type);
            Private = _eventViewModel.Private;
            ResponseRequired = _eventViewModel.ResponseRequired;
            Attachments = _eventViewModel.Attachments;
            // Adding to the institution calendar shows as on only when the event is not hidden
            // from the creator's own calendar.
            AddToInstitutionCalendar = _eventViewModel is { HideInOwnCalendar: false, AddedToInstitutionCalendar: true };
            HideInOwnCalendar = _eventViewModel.HideInOwnCalendar;
            // The flag must be set before ResponseDeadline, because that setter stores null while
            // the flag is off, which would drop the loaded deadline.
            IsResponseDeadlineEnabled = _eventViewModel.ResponseDeadline.HasValue;
            ResponseDeadline = _eventViewModel.ResponseDeadline;
            DoRequestNumberOfParticipants = eventViewModel.DoRequestNumberOfParticipants;
            
            // In a group dashboard the recipients of an edited event are locked so none can be
            // removed.
            if (GroupManager.Instance.IsInGroupDashboard)
            {
                SetGroup();
                // Runs after SetGroup, so the group recipient is locked as well. It requires every
                // recipient to be a RecipientViewModel.
                DisableRemovingRecipients();
            }

            CreatorProfileId = _eventViewModel.CreatorProfileId;
            AllowToShowPartialDetails = _eventViewModel.AllowToShowPartialDetails;
            CreatorRole = _eventViewModel.CreatorRole;
            // Snapshots are taken after the start and end are resolved, so IsEventTimesChanged
            // compares against the values the form opened with.
            OriginalStartDate = StartDateTime;
            OriginalEndDate = EndDateTime;
            // Used as the occurrence date when a single occurrence of a series is sent.
            SelectedDateTime = eventViewModel.SelectedDate;

            // A cloned copy of the loaded pattern is kept so IsRepeatingPatternChanged can detect
            // edits made to RepeatType.
            if (RepeatType is RepeatTypeOccurence repeatTypeOccurence)
            {
                OriginalRepeatType = (RepeatTypeOccurence)repeatTypeOccurence.Clone();
            }
        }

        /// <summary>
        /// Chooses the initial start and end. The series branch needs both original times to be
        /// present. The all-day branch keeps the event's date and takes today's clock time rounded
        /// up: for an event on 3 May opened at 09:40, it gives 3 May 10:00 to 11:00.
        /// </summary>
        private void SetStartDateTimeAndEndDateTime(EventDetailsViewModel eventViewModel)
        {
            // A whole series is edited from the series' original first start and end rather than
            // from the occurrence the user opened.
            if (eventViewModel != null && RepeatType is RepeatTypeOccurence { IsOneOccurrenceOfSeries: false } repeatTypeOccurence)
            {
                // Reads the pattern's stored first start and end.
                StartDateTime = repeatTypeOccurence.OriginalStartDateTime.Value;
                EndDateTime = repeatTypeOccurence.OriginalEndDateTime.Value;
            }
            else if (eventViewModel.AllDayEvent)
            {
                StartDateTime = DateUtils.RoundUpToMinuteInterval(DateUtils.SetTime(eventViewModel.StartDate, DateTime.Now.Hour,
                    DateTime.Now.Minute, DateTime.Now.Second), DurationForNewEvent);
                EndDateTime = StartDateTime.AddHours(1);
            }
            else
            {
                // Reads the field rather than the parameter; the constructor assigns the field
                // before calling this method.
                StartDateTime = _eventViewModel.StartDate;
                EndDateTime = _eventViewModel.EndDate;
            }
        }
        
        /// <summary>
        /// Locks every current recipient. Cast throws if any entry is not a RecipientViewModel, so
        /// this runs only after Recipients is filled from the loaded event.
        /// </summary>
        private void DisableRemovingRecipients()
        {
            foreach (var recipient in Recipients.Cast<RecipientViewModel>())
            {
                recipient.Removable = false;
            }
        }
        
        /// <summary>
        /// A null argument falls back to a newly created default service. Both constructors call
        /// this before any other work.
        /// </summary>
        private void InitCommon(ICalendarServiceManager calendarServiceManager, 
            IBlockedCommunicationHelper blockedCommunicationHelper)
        {
            _calendarServiceManager = calendarServiceManager ?? new CalendarServiceManager();
            _blockedCommunicationHelper = blockedCommunicationHelper ?? new BlockedCommunicationHelper(new MessageServiceManager());
        }
        
        /// <summary>
        /// Set only when the loaded pattern is a RepeatTypeOccurence; otherwise null, including on
        /// every new form.
        /// </summary>
        private RepeatTypeData OriginalRepeatType { get; }
        
        /// <summary>
        /// On a new form CreatorProfileId is null, so this is false. Properties that combine it
        /// with IsEditing therefore rely only on the permission checks.
        /// </summary>
        private bool IsCreator => ProfileManager.Instance.ProfileId == CreatorProfileId;
        public bool IsEditing => EventId != null;
        private long? CreatorProfileId { get; }

        /// <summary>
        /// ExtraLocations is not counted. A form with only extra locations gives false, so
        /// CheckIfResourceNeedClear returns true without asking.
        /// </summary>
        public bool IfThereIsAnyResource => PrimaryLocation != null || Resources.Any();

        public bool IsClearResourcesPromptShowing { get; private set; }
        private long? EventId { get; }

        public bool ShouldDisableInstitutionPicker => IsEditing;
        /// <summary>
        /// Creators and new forms may change the institution calendar option; other editors may
        /// not.
        /// </summary>
        public bool ShouldEnableAddToInstitutionCalendar => !IsEditing || IsCreator;
        public bool AddToInstitutionCalendar { get; set; }
        public bool LimitPlaces { get; set; }
        public bool HideInOwnCalendar { get; set; }
        public bool IsResponseDeadlineEnabled { get; set; }
        /// <summary>
        /// The deadline is stored only while the deadline option is enabled; any value set while it
        /// is off becomes null, so enable the option before assigning a deadline.
        /// </summary>
        public DateTime? ResponseDeadline
        {
            get => _responseDeadline;
            set => _responseDeadline = IsResponseDeadlineEnabled ? value : null;
        }
        /// <summary>
        /// With no deadline the picker shows five minutes past midnight today.
        /// </summary>
        public DateTime ResponseDeadlineForView => ResponseDeadline ?? DateTime.Now.Date.AddMinutes(5);
        public static DateTime ResponseDeadlineMinimumDate => DateTime.Today;
        public ResourceViewModel PrimaryLocation { get; set; }
        /// <summary>
        /// Id 0 marks a free-text location; it never counts as a bookable secondary location.
        /// </summary>
        public List<ResourceViewModel> SecondaryLocations => ExtraLocations
            .Where(location => location.Id != 0).ToList();
        /// <summary>
        /// Returns the first id-0 entry in ExtraLocations, or null when there is none.
        /// </summary>
        public ResourceViewModel FreeTextLocation => ExtraLocations.FirstOrDefault(location => location.Id == 0);
        /// <summary>
        /// Primary and extra locations are copied into a new list so adding PrimaryLocation does
        /// not change ExtraLocations.
        /// </summary>
        private bool IsAnyResourcesPartiallyAvailable
        {
            get
            {
                var extraLocations = ExtraLocations.ToList();
                if (PrimaryLocation != null)
                {
                    extraLocations.Add(PrimaryLocation);
                }
                if (!extraLocations.Any(x => x.IsPartiallyAvailable))
                {
                    return Resources.Any(x => x.IsPartiallyAvailable);
                }
                return true;
            }
        }
        
        private PortalRole? CreatorRole { get; }

        /// <summary>
        /// Relies on List.Contains and so on ResourceViewModel's equality. When no primary location
        /// is set, this passes unless ExtraLocations holds a null entry.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_DUPLICATE_LOCATION_ERROR_WARNING")]
        public bool IsNotDuplicateLocation => !ExtraLocations.Contains(PrimaryLocation);

        [IsTrue(ErrorMessageKey = "CALENDAR_END_DATE_REPEATING_NOT_EARLIER_THAN_START_DATE_EVENT")]
        public bool IsRepeatingEventEndDateAfterStartDateValidation
        {
            get
            {
                // Editing a single occurrence never fails this check; only new events and whole
                // series are compared to the series end date.
                if (IsEditing && IsEditingSeriesOfRepeatingEvent == false)
                {
                    return true;
                }

                if (RepeatType is not RepeatTypeOccurence repeatTypeOccurence)
                {
                    return true;
                }
                if (repeatTypeOccurence.OccurenceEndDate == null)
                {
                    return true;
                }

                // The comparison is strict: a series ending on 20 June with a start on 1 June
                // passes, and an end equal to the start fails.
                return repeatTypeOccurence.OccurenceEndDate.Value > StartDateTime;
            }
        }
        
        public List<ISearchRecipientCellData> CoCreators { get; set; }
        private List<ISearchRecipientCellData> OriginalCoCreators { get; }
        public List<ISearchRecipientCellData> Recipients { get; set; }
        public List<ISearchRecipientCellData> BCCRecipients { get; set; }
        private List<ISearchRecipientCellData> GroupHomeRecipients { get; }
        /// <summary>
        /// Send and the request builder read the unblocked lists only after the blocked-channel
        /// check has run.
        /// </summary>
        public List<ISearchRecipientCellData> UnblockedRecipients { get; set; }
        public List<ISearchRecipientCellData> UnblockedBCCRecipients { get; set; }
        public List<ISearchRecipientCellData> AdditionalRecipients { get; set; }
        public List<ISearchRecipientCellData> UnblockedAdditionalRecipients { get; set; }
        
        public long SenderInstId => Institution.InstitutionProfileId;
        /// <summary>
        /// 300 recipients gives false and 301 gives true. SetRecipientData switches between
        /// appending and replacing on this value.
        /// </summary>
        public bool IsMoreThan300Recipients => Recipients.Count > 300;

        /// <summary>
        /// The setter announces the new institution code through InstitutionMessagingCenter, so
        /// listeners hear of every assignment, including the ones made by the constructors.
        /// </summary>
        [Required(ErrorMessageKey = "CALENDAR_ALERT_CHOOSE_INSTITUTION")]
        public InstitutionViewModel Institution
        {
            get => _institution;
            set
            {
                _institution = value;
                InstitutionMessagingCenter.NotifyInstitutionChanged(this, value.InstitutionCode);
            }
        }

        /// <summary>
        /// Writes the backing field directly, sends the same notification as the setter, then
        /// empties the resource and location selections and raises
        /// OnUpdateUIToResetResourcesFields.
        /// </summary>
        public void SetInstitutionAndClearAllResources(InstitutionViewModel value)
        {
            _institution = value;
            InstitutionMessagingCenter.NotifyInstitutionChanged(this, value.InstitutionCode);
            ClearAllResources();
        }

        public bool AllDay { get; set; }

        [IsTrue(ErrorMessageKey = "CALENDAR_END_DATE_INVALID")]
        public bool IsEndDateValid => this.RepeatType.RepeatType != TellaRa.Enums.Calendar.RepeatType.Never || EndDateTime > StartDateTime;

        [IsTrue(ErrorMessageKey = "CALENDAR_DEADLINE_TOO_LATE")]
        public bool DeadlineTimeIsBeforeEarliestTimeSlot => !IsResponseDeadlineEnabled || ResponseDeadline <= StartDateTime;

        [IsTrue(ErrorMessageKey = "CALENDAR_PARTICIPANT_NUMBER_NOT_BETWEEN_1_AND_2000_WARNING")]
        public bool IsMaximumNumberOfParticipantsBetween1And2000
        {
            get
            {
                if (!LimitPlaces)
                {
                    return true;
                }

                if (!long.TryParse(MaximumNumberOfParticipants, out var maximumNumberOfParticipants))
                {
                    return false;
                }

                // For example 0 or 2001 fail, 1 and 2000 pass; text that does not parse as a
                // number also fails.
                return maximumNumberOfParticipants is >= MinParticipantsForWarning and <= MaxParticipantsForWarning;
            }
        }

        /// <summary>
        /// Only applied while editing with a limit. The limit must not fall below the participant
        /// count, which is the server's count when it exists or else the number of accepted
        /// recipients. With a limit of 10 and 12 participants this fails, and the message reports
        /// 12.
        /// </summary>
        [IsTrue(ErrorMessageGeneratorProperty = nameof(CalendarIncorrectNumberOfPlaces))]
        public bool IsCorrectNumberOfPlaces
        {
            get
            {
                if (!LimitPlaces || !IsEditing)
                {
                    return true;
                }
                // An empty limit while LimitPlaces is on fails here, on top of the range check.
                if (string.IsNullOrEmpty(MaximumNumberOfParticipants))
                {
                    return false;
                }

                var isMaximumNumberOfParticipantsValid = long.TryParse(MaximumNumberOfParticipants, out var maximumNumberOfParticipants);
                // Uses the server figure when available; otherwise it counts Accepted responses on
                // the loaded recipients, and 0 when none are loaded.
                var actualNumberOfParticipants =
                    ActualNumberOfParticipants ?? _eventViewModel?.Recipients?.Count(recipient => recipient.ResponseType == ResponseType.Accepted) ?? 0;

                // With no server count, text that does not parse is not rejected here; the range
                // check reports it instead.
                if (ActualNumberOfParticipants == null && !isMaximumNumberOfParticipantsValid)
                {
                    return true;
                }
                // With no server count, a valid limit below the accepted count fails. For example,
                // 3 accepted against a limit of 2.
                if (ActualNumberOfParticipants == null && isMaximumNumberOfParticipantsValid && actualNumberOfParticipants > maximumNumberOfParticipants)
                {
                    return false;
                }

                if (isMaximumNumberOfParticipantsValid)
                {
                    // When the server gives a count, text that does not parse reaches the final
                    // return and fails.
                    return maximumNumberOfParticipants >= (ActualNumberOfParticipants ?? actualNumberOfParticipants);
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same participant count formula as the check above, passed as the only format
        /// argument of the translated message.
        /// </summary>
        public string CalendarIncorrectNumberOfPlaces
        {
            get
            {
                var message = "CALENDAR_INCORRECT_NUMBER_OF_PLACES".Translate();
                var actualNumberOfParticipants =
                    ActualNumberOfParticipants ?? _eventViewModel?.Recipients?.Count(recipient => recipient.ResponseType == ResponseType.Accepted) ?? 0;
                return string.Format(message, actualNumberOfParticipants);
            }
        }

        private long? ActualNumberOfParticipants => _eventViewModel?.ActualNumberOfParticipants;

        /// <summary>
        /// Kept as the raw text from the input field. The validators and the request builder parse
        /// it separately.
        /// </summary>
        public string MaximumNumberOfParticipants { get; set; }
        private DateTime OriginalStartDate { get; }
        private DateTime OriginalEndDate { get; }
        /// <summary>
        /// Null on a new form. It is only read when building a request for a single occurrence.
        /// </summary>
        private DateTime? SelectedDateTime { get; }

        public DateTime EndDateTime
        {
            get => _endDateTime;
            set
            {
                // For a repeating event the end keeps the chosen time but takes its date from the
                // series end date, for example end date 30 June with 15:00 gives 30 June 15:00,
                // seconds dropped.
                if (RepeatType is RepeatTypeOccurence repeatTypeOccurence && RepeatType.RepeatType != TellaRa.Enums.Calendar.RepeatType.Never)
                {
                    if (repeatTypeOccurence.OccurenceEndDate != null)
                    {
                        _endDateTime = new DateTime(repeatTypeOccurence.OccurenceEndDate.Value.Year,
                            repeatTypeOccurence.OccurenceEndDate.Value.Month,
                            repeatTypeOccurence.OccurenceEndDate.Value.Day, value.Hour,
                            value.Minute, 0, value.Kind);

                        return;
                    }
                    // An occurrence pattern with no end date stores the value unchanged.
                    _endDateTime = value;
                    return;
                }

                _endDateTime = value;
            }
        }

        /// <summary>
        /// A plain property. Changing it does not move EndDateTime, so callers adjust both.
        /// </summary>
        public DateTime StartDateTime { get; set; }

        /// <summary>
        /// Only meaningful when editing. On a new form the originals keep DateTime's default value,
        /// and this is read only for series edits.
        /// </summary>
        private bool IsEventTimesChanged => OriginalStartDate != StartDateTime || OriginalEndDate != EndDateTime;

        /// <summary>
        /// Chooses one of four translated texts based on whether the form edits an existing event
        /// and whether it repeats.
        /// </summary>
        public string PastEventWarningText
        {
            get
            {
                if (!IsEditing)
                {
                    return RepeatType is RepeatTypeNever
                        ? "CALENDAR_CREATE_SIMPLE_PAST_EVENT_WARNING".Translate()
                        : "CALENDAR_CREATE_REPEATING_EVENT_WARNING".Translate();
                }

                return RepeatType is RepeatTypeNever
                    ? "CALENDAR_EDIT_SIMPLE_PAST_EVENT_WARNING".Translate()
                    : "CALENDAR_EDIT_REPEATING_EVENT_WARNING".Translate();
            }
        }

        /// <summary>
        /// Passes the current time, so the answer can change while the form stays open.
        /// </summary>
        public bool ShouldShowPastEventWarning =>
            EventEditFormDomainService.IsFirstOccurenceEndTimeInThePast(StartDateTime, RepeatType, EndDateTime, AllDay, DateTime.Now);

        [Required(ErrorMessageKey = "CALENDAR_CREATE_EVENT_SUBJECT_MISSING")]
        public string Title { get; set; }

        [Required(ErrorMessageKey = "CALENDAR_CREATE_EVENT_TYPE_IS_MISSING_MESSAGE")]
        public EventTypeViewModel Type { get; set; }
        public bool Private { get; set; }
        public bool ResponseRequired { get; set; }
        public bool DoRequestNumberOfParticipants { get; set; }
        /// <summary>
        /// Raised by ClearAllResources so the view can empty its resource and location inputs.
        /// </summary>
        public event Action OnUpdateUIToResetResourcesFields;

        public RepeatTypeData RepeatType
        {
            get => _repeatType;
            // The pattern is cloned on both set and compare paths so outside edits to the passed
            // object cannot change this form's state.
            set => _repeatType = value?.Clone() as RepeatTypeData;
        }
        /// <summary>
        /// A single occurrence and a whole series are told apart by the pattern's
        /// IsOneOccurrenceOfSeries flag, and only while editing.
        /// </summary>
        public bool IsEditingOccurrenceOfRepeatingEvent => IsEditing && RepeatType is RepeatTypeOccurence { IsOneOccurrenceOfSeries: true };
        private bool IsEditingSeriesOfRepeatingEvent => IsEditing && RepeatType is RepeatTypeOccurence { IsOneOccurrenceOfSeries: false };
        /// <summary>
        /// Compares the current pattern with the snapshot taken at load. It is read only when a
        /// series is being edited.
        /// </summary>
        private bool IsRepeatingPatternChanged => !RepeatType.Equals(OriginalRepeatType);
        public bool ShouldAddNeverRepeatingPattern => !IsEditingSeriesOfRepeatingEvent;

        /// <summary>
        /// A delegate's institution profile is used first; otherwise the profile of the selected
        /// institution.
        /// </summary>
        private long CreatorInstitutionProfileId =>
            DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId ?? Institution.InstitutionProfileId;

        /// <summary>
        /// Keeps only the logged-in user's institutions where a normal event may be booked for the
        /// currently chosen group, or with no group when none is chosen.
        /// </summary>
        public List<InstitutionViewModel> InstitutionProfilesThatCanBookNormalEvents =>
            Utils.GetInstitutionViewModelsForLoggedInUser()
                .Where(x =>
                    PermissionManager.Instance.CanBookNormalEvent(GroupManager.Instance.ChoosingGroup?.Id,
                        x.InstitutionCode)).ToList();

        public List<AulaFileResultViewModel> Attachments { get; set; }
        public List<IMetaDataFileViewModel> UploadFiles { get; set; }
        public long AttachmentInstProfileId => Institution.InstitutionProfileId;
        /// <summary>
        /// Both group helpers pass the groups already invited on the loaded event, so the domain
        /// service can compare them with the current selection.
        /// </summary>
        public bool ShouldShowInvitedGroupsText(IEnumerable<IControlWithText> selectedData)
            => EventEditFormDomainService.ShouldShowInvitedGroupsAndSubGroupsText(_existingGroups, selectedData);

        public string GetInvitedGroupsName(IEnumerable<IControlWithText> selectedData) =>
            EventEditFormDomainService.GetInvitedGroupsAndSubGroupsName(_existingGroups, selectedData);

        /// <summary>
        /// Fire-and-forget: the caller cannot await this and the user's answer is discarded.
        /// </summary>
        public static async void MoreThan300RecipientsWarning()
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "CALENDAR_EDIT_NORMAL_EVENT_300_RECIPIENTS_WARNING".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
            });
        }

        /// <summary>
        /// Runs the whole save flow. Declining a warning prompt returns without any delegate
        /// callback. Failed validation, a blocked-channel stop, a declined conflict prompt or a
        /// failed upload call OnUpdateFailed. A completed send calls OnUpdateSuccessfully.
        /// </summary>
        public async Task Send(ISendEventRequestProcessingDelegate processingDelegate)
        {
            // Both occurrence-position flags are reset before validating, so a rejection from an
            // earlier send does not keep blocking this one.
            IsOccurrenceBeforeLastOccurrenceOfRepeatingEventValidation = true;
            IsOccurrenceAfterFirstOccurrenceOfRepeatingEventValidation = true;
            // Hides the keyboard before any dialog is shown.
            ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();
            // Editing someone else's event that allows partial updates first needs the user to
            // confirm the warning.
            if (AllowToPartialUpdate && !await BaseEventViewModel.ShowEditEventOrMeetingOfOthersWarning())
            {
                return;
            }
            // The partial-availability prompt is shown only when at least one selected location or
            // resource reports partial availability.
            if (IsAnyResourcesPartiallyAvailable && await ShowSelectedResourcesAreOnlyPartiallyAvailableWarning() == false)
            {
                return;
            }
            // The event is reloaded before validation so the participant-count checks compare
            // against the latest accepted responses rather than the figures loaded when the form
            // opened.
            if (ReloadData != null)
            {
                _eventViewModel = await ReloadData();
            }

            var validationResult = await ValidatorManager.Validate(this);
            if (!validationResult.Success)
            {
                // With several failures the generic validation text is kept. With exactly one, its
                // first message replaces the description, and the generic text stays if no message
                // exists.
                var config = Utils.GetValidationsWarning();
                // Here simplify the message to uni-description
                if (validationResult.Results?.Count == 1)
                {
                    config.Description = validationResult.Results?.FirstOrDefault()?.Message?.FirstOrDefault() ?? config.Description;
                }

                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(config);
                processingDelegate.OnUpdateFailed();

                return;
            }

            // The dialog text depends on whether every co-creator was removed or only some.
            if (AnyCoCreatorsRemoved())
            {
                var result = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts()
                {
                    Description = CoCreators.Count == 0
                        ? "CALENDAR_EVENT_REMOVE_ALL_COCREATORS_TOAST".Translate()
                        : "CALENDAR_EVENT_REMOVE_COCREATOR_TOAST".Translate(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    IsHtmlText = true,
                    OKBtnTxt = "BUTTON_YES".Translate()
                });
                if (!result)
                {
                    return;
                }
            }

            // Only an explicit true continues; false and null both stop the send.
            var containBlockedChannels = await CheckRecipientsForBlockedChannels();
            if (containBlockedChannels != true)
            {
                processingDelegate.OnUpdateFailed();
                return;
            }

            // The heavy validation runs after the blocked-channel check, so it is never reached
            // when blocked contacts stop the send.
            validationResult = await ValidatorManager.ValidateHeavyProcess(this);
            if (!validationResult.Success)
            {
                var config = Utils.GetValidationsWarning(validationResult);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(config);
                processingDelegate.OnUpdateFailed();
                return;
            }

            // Only employees check invitees for conflicting events.
            if (ProfileManager.Instance.IsEmployee())
            {
                // Conflicts are checked only for unblocked invitees that are not OTP or group-home
                // entries; a missing institution profile id is sent as -1.
                var result = await CheckConflicts(
                    UnblockedRecipients.OfType<ProfileRecipientViewModel>().Where(x => !IsInviteeOtp(x))
                        .Select(x => x.InstitutionProfileId ?? -1).ToArray());
                
                // A false answer comes from the user declining the conflict list. CheckConflicts
                // returns true in every case without conflicts.
                if (result == false)
                {
                    processingDelegate.OnUpdateFailed();
                    return;
                }
            }

            // Changing times or the pattern of a whole series overwrites changes already made to
            // single occurrences, so the user must confirm first.
            if (IsEditingSeriesOfRepeatingEvent && (IsEventTimesChanged || IsRepeatingPatternChanged))
            {
                var shouldUpdateRepeatEvent = await ShowChangesToRepeatingEventSeriesOverwriteChangesAllSingleOccurrencesWarning();
                if (!shouldUpdateRepeatEvent)
                {
                    return;
                }
            }

            // The request is rebuilt and resent on every resource conflict for as long as the
            // delegate's handler asks to retry; the -1 count is passed on to the helper unchanged,
            // so the loop ends only when the handler declines or a send completes without that
            // exception.
            await RetryHelper.RetryOnException<ApiFailWithDetailsException<CalendarResourceConflict>>(-1, Async, async ex =>
            {
                return await processingDelegate.ShouldRetryOnResourcesConflictedHandled(ex.DetailsData);
            }, true);

            // Each retry regenerates the whole request, so recipients, resources and attachments
            // removed by the conflict handler are left out of the next attempt.
            async Task Async()
            {
                // A null request means an attachment upload failed. OnUpdateFailed has already
                // been called, so this attempt just stops.
                var request = await GenerateCreateEventRequest(processingDelegate);
                if (request == null)
                {
                    return;
                }

                var (success, retryCode) = await _calendarServiceManager.SendEventRequest(request);
                if (success)
                {
                    // After saving a repeating event the calendar is moved to the start day of the
                    // edited event so the changed occurrence is visible.
                    if (IsEditingOccurrenceOfRepeatingEvent || IsEditingSeriesOfRepeatingEvent)
                    {
                        // GetStartOfDate reduces the start to its day, for example 12 March 14:30
                        // becomes 12 March 00:00.
                        var currentDate = DateUtils.GetStartOfDate(this.StartDateTime);
                        UpdateCurrentSelectedDate?.Invoke(currentDate);
                    }

                    processingDelegate.OnUpdateSuccessfully();
                    return;
                }
                // A failed send without a retry code ends the attempt with no callback to the
                // delegate.
                if (retryCode == null)
                {
                    return;
                }

                // The server reports position conflicts through retry codes: 32 flags the
                // occurrence as moved past the last occurrence, 31 as moved before the first;
                // re-running validation then surfaces the matching message instead of sending
                // again.
                IsOccurrenceBeforeLastOccurrenceOfRepeatingEventValidation = retryCode.Value != 32;
                IsOccurrenceAfterFirstOccurrenceOfRepeatingEventValidation = retryCode.Value != 31;
                await ValidatorManager.Validate(this);
            }
        }

        /// <summary>
        /// OTP inboxes, OTP roles and group-home entries count as OTP invitees and are left out of
        /// conflict checks.
        /// </summary>
        private bool IsInviteeOtp(ProfileRecipientViewModel invitee)
            => invitee.OtpInboxId != null ||
               invitee.PortalRole == PortalRole.Otp ||
               invitee is GroupHomeRecipientViewModel;

        /// <summary>
        /// Chooses the simple or repeating request builder from the pattern. A
        /// PushAttachmentException raised while building is turned into an OnUpdateFailed call and
        /// a null result.
        /// </summary>
        private async Task<CreateSimpleEventRequest> GenerateCreateEventRequest(
            ISendEventRequestProcessingDelegate processingDelegate)
        {
            try
            {
                return RepeatType.RepeatType == TellaRa.Enums.Calendar.RepeatType.Never
                    ? await ToCreateSimpleEventRequest(processingDelegate)
                    : await ToCreateRepeatingEventRequest(processingDelegate);
            }
            catch (PushAttachmentException)
            {
                processingDelegate.OnUpdateFailed();
                return null;
            }
        }

        /// <summary>
        /// Co-creators are matched by profile id; entries that are not profile recipients would
        /// throw here.
        /// </summary>
        private bool AnyCoCreatorsRemoved()
        {
            // Any original co-creator whose profile id is missing from the current list counts as
            // removed. Adding co-creators alone never triggers the prompt.
            return OriginalCoCreators.Any(origCoCreator =>
                               !CoCreators.Any(newCoCreators => (newCoCreators as ProfileRecipientViewModel).ProfileId ==
                                                               (origCoCreator as ProfileRecipientViewModel).ProfileId));
        }

        /// <summary>
        /// Returns the helper's nullable answer unchanged. Send goes on only when the answer is
        /// true.
        /// </summary>
        private async Task<bool?> CheckRecipientsForBlockedChannels()
        {
            // Sets whether guardian subgroups include OTP before the blocked-channel check runs
            // over the recipients.
            RecipientRoleGroupingViewModel.SetShouldIncludeOtpInGuardianSubgroups(Recipients);
            return await _blockedCommunicationHelper.CheckRecipientsForBlockedChannels(this, Recipients, null, false,
                false);
        }

        /// <summary>
        /// Returns true when no check is needed or no conflicts are found. Otherwise it returns the
        /// user's answer to a dialog that lists the conflicting invitees by name.
        /// </summary>
        private async Task<bool> CheckConflicts(long[] instProfileIds)
        {
            // When no response is required, conflicts with invitees' other events are not checked.
            if (!ResponseRequired)
            {
                return true;
            }

            // The conflict query uses the form's current start, end and all-day values, not the
            // stored ones.
            var input = new CheckEventConflictInput
            {
                Start = StartDateTime, End = EndDateTime, AllDay = AllDay,
                InstitutionProfileIds = instProfileIds?.ToArray()
            };
            // When editing, the event itself is excluded so it does not conflict with its own
            // stored times.
            if (IsEditing)
            {
                input.ExcludeEventId = EventId;
            }
            var result = await _calendarServiceManager.CheckConflictEventForAttendees(input);
            // A failed or empty conflict lookup lets the send continue.
            if (result is not { Success: true, Data: not null } || !result.Data.Any())
            {
                return true;
            }


            var confirmBoxConfig = new ConfirmBoxTexts
            {
                OKBtnTxt = "YES".Translate().ToUpper(),
                Title = "CALENDAR_WARNING_CONLICT_EVENT_TITLE".Translate(),
                Description = BuildConflictsContentString(result.Data),
                CancelBtnTxt = "CALENDAR_BUTTON_CANCEL".Translate()
            };

            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(confirmBoxConfig);
        }

        /// <summary>
        /// All-day events are sent with date-only strings; timed events use local date-time strings
        /// for both ends.
        /// </summary>
        private async Task<CreateSimpleEventRequest> ToCreateSimpleEventRequest(
            IUploadingFileProcessingDelegate processingDelegate)
        {
            var model = new CreateSimpleEventRequest();
            // Common data is bound first, which includes uploading attachments, before the times
            // are filled in.
            await BindCommonDataForCreateEventRequestDto(model, processingDelegate);

            if (AllDay)
            {
                model.StartDateTime = DateUtils.GetDateStringFormatForRequestApi(StartDateTime);
                model.EndDateTime = DateUtils.GetDateStringFormatForRequestApi(EndDateTime);
            }
            else
            {
                model.StartDateTime = DateUtils.GetDateTimeLocalStringFormatForRequestApi(StartDateTime);
                model.EndDateTime = DateUtils.GetDateTimeLocalStringFormatForRequestApi(EndDateTime);
            }
            
            model.DoRequestNumberOfParticipants = DoRequestNumberOfParticipants;

            return model;
        }

        /// <summary>
        /// Builds a repeating request. The times are written after the pattern binding, so they
        /// take precedence over anything that binding writes to those fields.
        /// </summary>
        private async Task<CreateRepeatingEventRequest> ToCreateRepeatingEventRequest(
            IUploadingFileProcessingDelegate processingDelegate)
        {
            var model = new CreateRepeatingEventRequest();

            await BindCommonDataForCreateEventRequestDto(model, processingDelegate);

            if (RepeatType is RepeatTypeOccurence repeatTypeOccurence)
            {
                repeatTypeOccurence.BindDataForCreateEventDto(model);
                if (repeatTypeOccurence.IsOneOccurrenceOfSeries)
                {
                    // A single occurrence is identified by the date the user opened it on.
                    model.OccurrenceDateTime = DateUtils.GetDateStringFormatForRequestApi(SelectedDateTime);
                }
            }

            // For repeating events end carries the series end date, so the request's end is built
            // from the start date with the end time; all-day requests send the start date for
            // both.
            if (AllDay)
            {
                model.StartDateTime = model.EndDateTime = DateUtils.GetDateStringFormatForRequestApi(StartDateTime);
            }
            else
            {
                model.StartDateTime = DateUtils.GetDateTimeLocalStringFormatForRequestApi(StartDateTime);
                // For example, a start of 2 Sep 09:00 with EndDateTime on 30 Sep at 10:00 sends 2
                // Sep 10:00 as the end, with seconds dropped.
                model.EndDateTime = DateUtils.GetDateTimeLocalStringFormatForRequestApi(new DateTime(StartDateTime.Year, StartDateTime.Month, StartDateTime.Day, EndDateTime.Hour,
                    EndDateTime.Minute, 0, EndDateTime.Kind));
            }

            return model;
        }

        /// <summary>
        /// Fills the fields shared by both request types from the current form state. It runs on
        /// every attempt, including retries after a resource conflict.
        /// </summary>
        private async Task BindCommonDataForCreateEventRequestDto(CreateSimpleEventRequest request,
            IUploadingFileProcessingDelegate processingDelegate)
        {
            // This adds existing invited groups into Recipients itself, so repeated sends can rely
            // on the contains checks to avoid duplicates.
            AddExistingGroupsToRecipients();
            var listToProcess = await
                _blockedCommunicationHelper.GetUnblockedGroupRecipientsForBlockedChannels(this);
            // An empty list is passed as the existing groups, so the invitee groups come only from
            // the unblocked groups the helper returned.
            var inviteeGroups =
                EventEditFormDomainService.GetInviteeGroupsForRequest(new List<EventGroupWithRolesDTO>(),
                    listToProcess);
            var invitedOtpInboxIds = UnblockedRecipients.OfType<ProfileRecipientViewModel>()
                .Where(x => x.UserRelationType == UserRelationType.Otp)
                .Select(x => x.OtpInboxId ?? -1).ToList();
            // Free-text locations are left out through SecondaryLocations and null entries are
            // dropped. What remains is sent as resource ids.
            var additionalResourceIds = SecondaryLocations.Concat(Resources).Where(resource => resource != null)
                .Select(x => x.Id).ToArray();
            request.AdditionalResourceText = FreeTextLocation?.Text ?? string.Empty;
            request.InvitedOtpInboxIds = invitedOtpInboxIds;
            // Recipients without an institution profile id map to -1 and are then dropped. For
            // example, ids 5, missing and 9 are sent as [5, 9].
            request.InviteeIds = UnblockedRecipients.OfType<ProfileRecipientViewModel>()
                .Select(recipient => recipient.InstitutionProfileId ?? -1).Where(institutionProfileId =>
                    institutionProfileId != -1).ToArray();
            request.CoOrganizerIds = CoCreators.OfType<ProfileRecipientViewModel>()
                .Select(coOrganizer => coOrganizer.InstitutionProfileId ?? -1).Where(institutionProfileId =>
                    institutionProfileId != -1).ToArray();
            request.EventTypeEnum = Type.Type;
            request.Title = Title;
            // A number that fails to parse is sent as 0.
            if (!string.IsNullOrEmpty(MaximumNumberOfParticipants))
            {
                long.TryParse(MaximumNumberOfParticipants, out var maximumNumberOfParticipants);
                request.MaximumNumberOfParticipants = maximumNumberOfParticipants;
            }
            request.AllDay = AllDay;
            request.Private = Private;
            request.ResponseRequired = ResponseRequired;
            request.EventId = EventId;
            // A delegate's institution profile is sent as the sender when one is active.
            request.FromInstProfileId = CreatorInstitutionProfileId;
            request.InviteeGroups = inviteeGroups;
            request.Description = Description?.FormatNewLine() ?? string.Empty;
            request.AdditionalResourceIds = additionalResourceIds;
            // Hiding from the creator's own calendar forces the event into the institution
            // calendar.
            request.AddToInstitutionCalendar = HideInOwnCalendar || AddToInstitutionCalendar;
            request.HideInOwnCalendar = HideInOwnCalendar;
            // The deadline is sent as a date only, and only when responses are required and the
            // option is on.
            request.ResponseDeadline = ResponseRequired && IsResponseDeadlineEnabled ? DateUtils.GetDateStringFormatForRequestApi(ResponseDeadline) : null;
            if (PrimaryLocation != null)
            {
                // A primary location with id 0 is free text and is sent by name, not by id.
                if (PrimaryLocation.Id == 0)
                {
                    request.PrimaryResourceText = PrimaryLocation.Name;
                }
                else
                {
                    request.PrimaryResourceId = PrimaryLocation.Id;
                }
            }
            // Attachments are uploaded last, after all other fields are bound. A
            // PushAttachmentException raised here reaches the catch in GenerateCreateEventRequest.
            request.AttachmentIds = await Utils.UploadFilesV2(this,processingDelegate: processingDelegate);
        }

        /// <summary>
        /// Puts the groups already invited on the event back into Recipients. The contains checks
        /// run against lists taken once, before the loop starts.
        /// </summary>
        private void AddExistingGroupsToRecipients()
        {
            var groups = Recipients.OfType<GroupRecipientViewModel>().ToList();
            var roleGroups = Recipients.OfType<RecipientRoleGroupingViewModel>().ToList();
            _existingGroups.ForEach(groupWithRolesDto =>
            {
                var groupDto = groupWithRolesDto.Group;
                // A group invited with three roles is sent as the whole group; otherwise one
                // role-group recipient is added per invited role.
                if (groupWithRolesDto.InvitedPortalRoles.Count == 3)
                {
                    var contains = groups.Any(x => x.GroupId == groupDto.Id && x.InstitutionCode == groupDto.InstitutionCode);
                    // A whole-group recipient is added only if none with the same group id and
                    // institution code is already present.
                    if (groups.Count == 0 || !contains)
                    {
                        Recipients.Add(new GroupRecipientViewModel(groupDto.Id, groupDto.Name, groupDto.InstitutionCode, string.Empty, null, null, true));
                    }
                }
                else
                {
                    groupWithRolesDto.InvitedPortalRoles.ForEach(role =>
                    {
                        // A role recipient is added only if none with the same group, institution
                        // and portal role is already present.
                        var contains = roleGroups.Any(x => x.GroupId == groupDto.Id && x.InstitutionCode == groupDto.InstitutionCode && x.PortalRole == role.ToPortalRoleEnum());
                        if (roleGroups.Count == 0 || !contains)
                        {
                            Recipients.Add(new RecipientRoleGroupingViewModel(groupDto.Id, groupDto.Name,
                                role.ToPortalRoleEnum().GetValueOrDefault(), groupDto.InstitutionCode, string.Empty, null, true));
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Does nothing when no group is chosen. Otherwise recipient selection is turned off, both
        /// on create and on edit.
        /// </summary>
        private void SetGroup()
        {
            var choosingGroup = GroupManager.Instance.ChoosingGroup;
            if (choosingGroup == null) return;
            // The current group is added as a fixed recipient only on new events; on edit it is
            // already among the recipients.
            if (!IsEditing)
            {
                var groupRecipient = RecipientViewModel.CreateFrom(choosingGroup);
                groupRecipient.Removable = false;
                Recipients.Add(groupRecipient);
            }
            AllowToSelectForRecipient = false;
        }

        public static async Task ShowInstitutionAndPrivateWarning()
        {
            ConfirmBoxTexts config = new ConfirmBoxTexts { ShowConfirmBox = true, Description = AddToInstitutionAndPrivateWarningText };
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(config);
        }

        /// <summary>
        /// Returns a new list on each call, always these four types in this order.
        /// </summary>
        public static List<EventTypeViewModel> GetEventType()
        {
            return new List<EventTypeViewModel>
            {
                new(EventType.Event),
                new(EventType.Excursion),
                new(EventType.Holiday),
                new(EventType.Other)
            };
        }

        public bool AllowToShowEditRepeatingEventWarning => IsEditing && RepeatType is RepeatTypeOccurence;
        public static bool AllowToBookExtraResources => true;
        public static bool AllowToChooseType => ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Institution choice is offered only when the shared utility allows the editor and no
        /// delegate is active.
        /// </summary>
        public bool AllowToChooseInstitution => this.Utils.ShouldShowInstitutionEditor && DelegateAccessManager.Instance.CurrentDelegate == null;

        /// <summary>
        /// Editing someone else's event depends only on the creator's role. Otherwise it depends on
        /// the co-creator permission.
        /// </summary>
        public bool AllowToSelectForCoCreators
        {
            get
            {
                // Another person's event allows co-creators only when its creator is an employee.
                if (IsEditing && !IsCreator)
                {
                    return CreatorRole == PortalRole.Employee;
                }
                return PermissionManager.Instance.CanAddCoCreator();
            }
        }

        public bool AllowToPartialUpdate => _eventViewModel?.AllowToPartialUpdate ?? false;
        /// <summary>
        /// A pattern can be chosen on a new event or when editing a whole series, but not for a
        /// single occurrence or a plain edited event.
        /// </summary>
        public bool AllowToChooseRepeatingPattern => !IsEditing || IsEditingSeriesOfRepeatingEvent;
        public bool AllowToAddToInstitution => ProfileManager.Instance.IsEmployee() && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_IN_INSTITUTION_CALENDAR, Institution.InstitutionCode);
        /// <summary>
        /// Hiding from one's own calendar requires every right needed for adding to the institution
        /// calendar plus a second institution permission.
        /// </summary>
        public bool AllowToHideInOwnCalendar => AllowToAddToInstitution && PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_ONLY_IN_INSTITUTION_CALENDAR, Institution.InstitutionCode);
        public bool AllowToInviteOther => !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;
        /// <summary>
        /// Only employees may change the deadline, and only while a response is required.
        /// </summary>
        public bool AllowToChangeDeadline => ResponseRequired && ProfileManager.Instance.IsEmployee();
        /// <summary>
        /// Available to employees and guardians, and only for events that do not repeat.
        /// </summary>
        public bool AllowToShowNumberOfParticipantsRequired => (ProfileManager.Instance.IsEmployee() || ProfileManager.Instance.IsGuardian()) && RepeatType is RepeatTypeNever;
        public bool AllowToEditNumberOfParticipantsRequired => !IsEditing;
        public bool AllowToShowMaximumNumberOfParticipants => RepeatType is RepeatTypeNever;

        public string PageTitle => !IsEditing
            ? "CALENDAR_TITLE_CREATE_EVENT".Translate().ToUpper()
            : "CALENDAR_TITLE_EDIT_EVENT".Translate().ToUpper();

        /// <summary>
        /// Returns an empty string for new events and for edited events that do not repeat.
        /// </summary>
        public string RepeatingEventWarningText
        {
            get
            {
                if (IsEditingOccurrenceOfRepeatingEvent)
                {
                    return "CALENDAR_EDIT_OCCURRENCE_IN_EVENT_SERIES_WARNING".Translate();
                }
                
                if (IsEditingSeriesOfRepeatingEvent)
                {
                    return "CALENDAR_EDIT_WHOLE_EVENT_SERIES_WARNING".Translate();
                }
                
                return string.Empty;
            }
        }

        /// <summary>
        /// These labels are translated again on every read, so they follow the current language.
        /// </summary>
        public static string SubjectTitleText => "CALENDAR_CREATE_EVENT_SUBJECT_TITLE".Translate().ToUpper();
        public static string SubjectPlaceHolder => "CALENDAR_ADD_SUBJECT".Translate();
        public static string PlacesPlaceholder => "CALENDAR_CREATE_EVENT_PLACES_PLACEHOLDER".Translate();
        public static string RecipientTitleText => "CALENDAR_CREATE_EVENT_TO_LABEL".Translate().ToUpper();
        public static string CoCreatorTitleText => "CALENDAR_CREATE_EVENT_CO_CREATOR_PLURAL_LABEL".Translate().ToUpper();
        public static string LimitParticipantsTitleText => "CALENDAR_CREATE_EVENT_LIMIT_PARTICIPANTS".Translate().ToUpper();
        public static string RecipientPlaceHolderText => "CALENDAR_CREATE_EVENT_SEARCH_RECIPIENT_PLACEHOLDER".Translate();
        public static string TypeTitleText => "CALENDAR_CREATE_EVENT_TYPE_TITLE".Translate().ToUpper();
        public static string AllDayTitleText => "CALENDAR_LABEL_EVENT_ALL_DAY".Translate().ToUpper();
        public static string StartDateTitleText => "CALENDAR_CREATE_EVENT_STARTS_LABEL".Translate().ToUpper();
        public static string EndDateTitleText => "CALENDAR_CREATE_EVENT_ENDS_LABEL".Translate().ToUpper();
        public static string LocationLabelText => "CALENDAR_CREATE_EVENT_LOCATION_LABEL".Translate().ToUpper();
        public static string ResourceLabelText => "CALENDAR_TOOLBAR_RESOURCE_TYPES".Translate().ToUpper();
        public static string LocationPlaceHolderText => "CALENDAR_LABEL_EVENT_PLACEHOLDER_PLACE".Translate();
        public static string ExtraLocationLabel => "CALENDAR_CREATE_EVENT_EXTRA_LOCATION".Translate().ToUpper();
        public static string ExtraLocationPlaceHolderText => "CALENDAR_LABEL_EVENT_EXTRA_ROOM_PLACEHOLDER".Translate();
        public static string ResourcePlaceHolderText => "CALENDAR_LABEL_EVENT_RESOURCES_PLACEHOLDER_EXAMPLE".Translate();
        public static string ResourcePlaceHolderTextShort => "CALENDAR_LABEL_EVENT_RESOURCES_PLACEHOLDER_EXAMPLE_SHORT".Translate();
        public static string DescriptionTitleText => "CALENDAR_LABEL_EVENT_DESCRIPTION".Translate().ToUpper();
        public static string DescriptionEditorPlaceHolderText => "MESSAGE_TYPING_PLACEHOLDER".Translate();
        private static string AddToInstitutionAndPrivateWarningText => "CALENDAR_ADD_TO_INSTITUTION_AND_PRIVATE_WARNING".Translate();
        public static string DeadlineTitleLabel => "CALENDAR_DEADLINE_TITLE".Translate().ToUpper();
        public static string DeadlineLabelText => "CALENDAR_DEADLINE_LABEL_TEXT".Translate().ToUpper();
        public static string PrivateText => "CALENDAR_LABEL_EVENT_PRIVATE".Translate().ToUpper();
        public static string NumberOfParticipantsRequired => "CALENDAR_NUMBER_OF_PARTICIPANTS_REQUIRED_TITLE".Translate().ToUpper();
        public static string LocationTooltip => "CALENDAR_CREATE_EVENT_LOCATION_HELP".Translate();
        public static string FreetextTooltip => "CALENDAR_CREATE_EVENT_EXTRA_LOCATION_HELP".Translate();
        public static string SettingsLabel => "CALENDAR_SETTINGS_EVENT_LABEL".Translate().ToUpper();
        public static string AssociatedInstitutionTitleText => "CALENDAR_CREATE_EVENT_ASSOCIATED_INSTITUTION_LABEL".Translate().ToUpper();
        public static string PrivateTitleText => "CALENDAR_LABEL_EVENT_PRIVATE".Translate().ToUpper();
        public static string SendNotificationTitleText => "CALENDAR_LABEL_EVENT_SEND_NOTIFICATION".Translate().ToUpper();
        public static string SendNotificationTooltipText => "CALENDAR_LABEL_EVENT_SEND_NOTIFICATION_HELP".Translate();
        public static string RepeatTypeTitleText => "CALENDAR_LABEL_EVENT_REPEAT".Translate().ToUpper();
        /// <summary>
        /// The two cancel texts are joined with a line break.
        /// </summary>
        public static string CancelInfoText => "CALENDAR_CANCEL_INFO".Translate() + "\n" +
                                               "CALENDAR_CANCEL_INFO_2".Translate();

        /// <summary>
        /// Names ending in lowercase s get an apostrophe, others an S, for the possessive in the
        /// title.
        /// </summary>
        public string AddToInstitutionText => string.Format("CALENDAR_ADD_TO_INSTITUTION_TITLE".Translate().ToUpper(),
            Institution.Name.ToUpper(), Institution.Name.Last() == 's' ? "'" : "S");

        /// <summary>
        /// Uses the same ending rule as AddToInstitutionText: "Oaks" gives "OAKS" with an
        /// apostrophe and "Hill" gives "HILL" with an S. The check reads the name before it is
        /// upper-cased.
        /// </summary>
        public string OnlyOnInstitutionText => string.Format("CALENDAR_ADD_ONLY_TO_INSTITUTION_TITLE".Translate().ToUpper(),
            Institution.Name.ToUpper(), Institution.Name.Last() == 's' ? "'" : "S");

        public static string InvitedGroupsText => "CALENDAR_EVENT_DETAIL_INVITED_GROUPS".Translate() + ": ";

        public string SaveButtonText => !IsEditing
            ? "ACCESS_ADD_BUTTON".Translate().ToLower()
            : "CALENDAR_BUTTON_SAVE".Translate().ToLower();

        public string GetRepeatingPatternText(bool hasUserSelectedEndDate)
        {
            return RepeatingPatternHelper.GetRepeatingPatternText(RepeatType, hasUserSelectedEndDate);
        }

        /// <summary>
        /// A new form is always editable. When editing, a required response cannot be switched off,
        /// but an optional one can be switched on.
        /// </summary>
        public bool ResponseRequiredIsEditable => !IsEditing || !ResponseRequired;

        /// <summary>
        /// Lists one "first last" name per line between the two translated texts.
        /// </summary>
        private static string BuildConflictsContentString(List<ConflictEventItem> conflictItems)
        {
            var itemsText = string.Join("\n", conflictItems.Select(x => $"{x.FirstName} {x.LastName}").ToArray());
            return $"{"CALENDAR_ALERT_CONFLICTING_INVITEES".Translate()} " +
                   $"\n\n{itemsText}\n " +
                   $"\n\n {"CALENDAR_ALERT_EVENT_CONFLICTING_CONFIRM".Translate()}";
        }

        /// <summary>
        /// Returns an empty string for an empty list. Otherwise it appends one formatted line per
        /// partially available resource with no separator, for example a room free on 3 of 5
        /// occurrences.
        /// </summary>
        public static string GetResourcePartiallyAvailableInfoText(List<ResourceViewModel> resources)
        {
            if (resources.Count == 0)
            {
                return string.Empty;
            }

            var finalText = new System.Text.StringBuilder();
            resources.Where(x => x.IsPartiallyAvailable).ToList().ForEach(resource =>
            {
                finalText.AppendFormat("RESOURCE_IS_AVAILABLE_FOR_NUMBER_OF_TIMES_TEXT_FORMAT".Translate(), resource.Name,
                    resource.NumberOfAvailableOccurrences, resource.NumberOfOccurrences);
               
            });
            return finalText.ToString();
        }

        public bool ShouldUpdateStartDateToFirstOccurrenceFromRepeatWeeklyPattern
            => EventEditFormDomainService.ShouldUpdateStartDateToFirstOccurrenceFromRepeatWeeklyPattern(
                RepeatType as RepeatTypeWeekly, StartDateTime);

        public DateTime GetStartDateOfFirstOccurrenceFromRepeatWeeklyPattern()
            => EventEditFormDomainService.GetStartDateOfFirstOccurrenceFromRepeatWeeklyPattern(
                RepeatType as RepeatTypeWeekly, StartDateTime);

        private static async Task<bool> ShowChangesToRepeatingEventSeriesOverwriteChangesAllSingleOccurrencesWarning()
        {
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_CHANGES_TO_SERIES_OVERWRITE_CHANGES_TO_OCCURRENCES_WARNING".Translate(),
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                });
        }

        /// <summary>
        /// Returns false without asking while the prompt is already open, so repeated triggers do
        /// not stack dialogs.
        /// </summary>
        public async Task<bool> CheckIfResourceNeedClear()
        {
            if (IsClearResourcesPromptShowing)
            {
                return false;
            }

            if (!IfThereIsAnyResource)
            {
                return true;
            }

            // The completion source carries the dialog's answer out of the main-thread callback to
            // the caller.
            var tcs = new TaskCompletionSource<bool>();

            // The dialog runs on the main thread; the result is passed back through the completion
            // source.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // The flag is set and cleared on the main thread around the dialog. A second call
                // while it is set returns false at once.
                IsClearResourcesPromptShowing = true;

                if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
                {
                    Description = "CALENDAR_RESOURCES_WILL_BE_CLEAR_WARNING".Translate(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
                }))
                {
                    ClearAllResources();
                    tcs.SetResult(true);
                }
                else
                {
                    tcs.SetResult(false);
                }

                IsClearResourcesPromptShowing = false;
            });

            return await tcs.Task;
        }

        /// <summary>
        /// Empties Resources and PrimaryLocation and removes the bookable extra locations, then
        /// tells the view to reset its inputs.
        /// </summary>
        public void ClearAllResources()
        {
            Resources.Clear();
            PrimaryLocation = null;
            ClearSecondaryLocations();

            OnUpdateUIToResetResourcesFields?.Invoke();
        }

        private void ClearSecondaryLocations()
        {
            // Free-text locations (id 0) survive clearing because they are not bookable resources.
            ExtraLocations.RemoveAll(location => location.Id != 0);
        }

        public async Task<IEnumerable<IAutoCompleteGroupData<ResourceViewModel>>> GetLocationData(string text,
            CancellationToken ctoken)
        {
            return await ResourceViewModel.GetLocationAutoCompleteData(
                CreateResourceOrLocationAutoCompleteParams(text), ctoken);
        }

        public async Task<IEnumerable<IAutoCompleteGroupData<ResourceViewModel>>> GetResourceData(string text,
            CancellationToken ctoken)
        {
            return await ResourceViewModel.GetResourceAutoCompleteData(
                CreateResourceOrLocationAutoCompleteParams(text), ctoken);
        }

        /// <summary>
        /// Availability lookups include the event's times, its all-day flag, the sender's
        /// institution profile and, when editing, the event id. The repeat pattern adds its own
        /// data through BindTo.
        /// </summary>
        private GetCalendarResourcesParameters CreateResourceOrLocationAutoCompleteParams(string text)
        {
            var forAddingAndEditingEvent = new GetCalendarResourcesParameters(text, CreatorInstitutionProfileId, Institution.InstitutionCode, EventId)
            {
                Start = StartDateTime,
                End = EndDateTime,
                AllDay = AllDay
            };

            RepeatType?.BindTo(forAddingAndEditingEvent);
            return forAddingAndEditingEvent;
        }

        /// <summary>
        /// Searches every portal role across institutions. A document type given by the caller
        /// replaces the default set.
        /// </summary>
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetRecipientData(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            var parameters = new SearchRecipientParameters(text, true)
            {
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Event,
                ScopeEmployeesToInstitution = false,
                InstCode = Institution.InstitutionCode,
                FilterDelegate = new SearchRecipientsFilterDelegate(false),
                PortalRoles = SearchRecipientParameters.SearchRecipientPortalRoleEnum.All
            };
            parameters.DocTypes = docType ?? parameters.DocTypes;

            var result = await new SearchServiceManager().SearchForRecipients(parameters, ctoken);
            // Result groups are sorted employees first, then children, then guardians, then every
            // other role.
            var orderingData = new OrderingProfileData((groupsData) =>
                groupsData.OrderBy((IGrouping<PortalRole, SearchResultProfileItemFindRecipients> x) =>
                {
                    return x.Key switch
                    {
                        PortalRole.Employee => 1,
                        PortalRole.Child => 2,
                        PortalRole.Guardian => 3,
                        _ => 4
                    };
                }).AsEnumerable());

            return RecipientViewModel.GroupDataFromResult<ProfileRecipientViewModel, GroupRecipientViewModel>(
                result.Data,
                parameters.FilterDelegate, null, null, orderingData);
        }

        /// <summary>
        /// Co-creator search is limited to employee profiles within the selected institution. The
        /// creator's profile id and whether a delegate is active are passed to the filter.
        /// </summary>
        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetCoCreatorData(string text,
            CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            var parameters = new SearchRecipientParameters(text, true)
            {
                FromModule = SearchRecipientParameters.SearchRecipientModuleEnum.Event,
                ScopeEmployeesToInstitution = true,
                InstCode = Institution.InstitutionCode,
                FilterDelegate = new SearchRecipientsFilterDelegate(DelegateAccessManager.Instance.CurrentDelegate == null, new List<long?>{CreatorProfileId}),
                PortalRoles = SearchRecipientParameters.SearchRecipientPortalRoleEnum.Employee,
                DocTypes = SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile
            };

            var result = await new SearchServiceManager().SearchForRecipients(parameters, ctoken);

            var orderingData = new OrderingProfileData((groupsData) =>
                groupsData.OrderBy((IGrouping<PortalRole, SearchResultProfileItemFindRecipients> x) =>
                {
                    return x.Key switch
                    {
                        PortalRole.Employee => 1,
                        PortalRole.Child => 2,
                        PortalRole.Guardian => 3,
                        _ => 4
                    };
                }).AsEnumerable());
            
            return RecipientViewModel.GroupDataFromResult<ProfileRecipientViewModel, GroupRecipientViewModel>(
                result.Data,
                parameters.FilterDelegate, null, null, orderingData);
        }

        private static async Task<bool> ShowSelectedResourcesAreOnlyPartiallyAvailableWarning()
        {
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    Description = "SELECTED_RESOURCES_ARE_ONLY_PARTIALLY_AVAILABLE_WARNING".Translate(),
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    IsHtmlText = true
                });
        }

        /// <summary>
        /// Returns false when the user declines, leaving all selections unchanged.
        /// </summary>
        public async Task<bool> HandleResourceConflict(CalendarResourceConflict conflictData)
        {
            // Collects the conflicting items from Resources, ExtraLocations and PrimaryLocation
            // and names them in one dialog. For ids [4, 7] with 4 in Resources and 7 in
            // ExtraLocations, the message lists both names separated by a comma.
            var conflictResourceIds = conflictData.UnavailableResourceIds;
            var conflictResources = new List<ResourceViewModel>();
            var conflictResourcesToBeDeleted = Resources.Where(r => conflictResourceIds.Contains(r.Id)).ToArray();
            conflictResources.AddRange(conflictResourcesToBeDeleted);

            var extraLocationConflicts = ExtraLocations.Where(el => conflictResourceIds.Contains(el.Id)).ToArray();
            conflictResources.AddRange(extraLocationConflicts);

            ResourceViewModel conflictPrimaryLocation = null;
            if (PrimaryLocation != null && conflictResourceIds.Contains(PrimaryLocation.Id))
            {
                conflictPrimaryLocation = PrimaryLocation;
                conflictResources.Add(PrimaryLocation);
            }

            var resourceNames = string.Join(", ", conflictResources.Select(x => x.Name));
            var result = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    Description = string.Format("CALENDAR_RESOURCE_CONFLICT_ERROR_FOR_EVENT".Translate(), resourceNames),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle
                });
            if (!result)
            {
                return result;
            }

            // Removes every collected item from Resources; items that came from the locations are
            // not found there.
            foreach (var l in conflictResources)
            {
                Resources.Remove(l);
            }

            // Removes the conflicting extra locations, including any with id 0 whose id was
            // listed.
            foreach (var el in extraLocationConflicts)
            {
                ExtraLocations.Remove(el);
            }

            if (conflictPrimaryLocation != null)
            {
                PrimaryLocation = null;
            }

            return result;
        }

        /// <summary>
        /// With 301 recipients already present, two new entries are appended to give 303. With 20
        /// present, the list is replaced by the new selection.
        /// </summary>
        public void SetRecipientData(IEnumerable<IControlWithText> recipients)
        {
            // Above 300 recipients the new entries are appended rather than replacing the list.
            if (IsMoreThan300Recipients)
            {
                Recipients.AddRange(recipients.Cast<ISearchRecipientCellData>().ToList());
            }
            else
            {
                Recipients = recipients.Cast<ISearchRecipientCellData>().ToList();
            }
        }

        /// <summary>
        /// For partial updates of private events only location and resource fields are used, since
        /// only those can change.
        /// </summary>
        public override int GetHashCode()
        {
            // The wider field set covers every other case, so a change to the title, times,
            // recipients, deadline or resources changes the result.
            return AllowToPartialUpdate && Private ? 
                     Utils.GenerateHashCode(Resources, ExtraLocations, PrimaryLocation) : 
                     Utils.GenerateHashCode(Title, Type, Description, Recipients, StartDateTime, 
                                             EndDateTime, AllDay, HideInOwnCalendar, AddToInstitutionCalendar, ResponseDeadline, Resources, ExtraLocations, PrimaryLocation);
        }
    }
}
