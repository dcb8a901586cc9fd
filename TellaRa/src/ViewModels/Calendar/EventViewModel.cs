/*
 * Wraps a calendar event DTO for display and editing. The constructors copy a simple or detailed
 * event into flat properties, split structured resources into locations and other resources, and
 * turn free-text resources into resource view models. Times are converted to universal time for
 * all-day events and kept as sent otherwise, and the time texts, date checks and timeslot
 * calculations all read those StartDate/EndDate values. Permission properties combine creator,
 * co-organizer, delegate, institution rights and group membership to decide what may be shown or
 * updated. Moving an event to new times passes confirmation dialogs, a fresh details fetch and an
 * editability check before an edit form is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.Calendar;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Common;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.ViewModels.Calendar.Repeat;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.ViewModels.common;
using TellaRa.Utils;
using TellaRa.Utils.BlockedCommunication;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.ServiceManagers.Interfaces;

namespace TellaRa.ViewModels.Calendar
{
    public class EventViewModel : BaseEventViewModel
    {
        public EventViewModel()
        {
        }

        /// <summary>
        /// The simple DTO has no structured additional resources, so AdditionalResources keeps its
        /// empty initializer and only a free-text resource, if any, becomes a location.
        /// </summary>
        public EventViewModel(EventSimpleDto ev) : base(ev)
        {
            InitCommon(ev);
            EventDto = ev;
            if (!string.IsNullOrEmpty(ev.AdditionalResourceText)) {
                AdditionalLocations.Add(ResourceViewModel.ConvertFreeTextToViewModel(ev.AdditionalResourceText));
            }
        }

        /// <summary>
        /// LastReminderDateTime is set only by this constructor; with the simple constructor it
        /// stays null, which hides the reminder warning text.
        /// </summary>
        public EventViewModel(EventDetailsDto ev) : base(ev)
        {
            InitCommon(ev);
            EventDto = ev;
            if (ev.AdditionalResources != null) {
                // Entries whose category type is Location go to AdditionalLocations and every
                // other entry goes to AdditionalResources, so each resource lands in exactly one
                // list; a null collection yields two empty lists.
                AdditionalLocations = ev.AdditionalResources.Where(x => x.Category.ResourceType == ResourceType.Location)
                    .Select(x => new ResourceViewModel(x)).ToList();
                AdditionalResources = ev.AdditionalResources.Where(x => x.Category.ResourceType != ResourceType.Location)
                    .Select(x => new ResourceViewModel(x)).ToList();
            } else {
                AdditionalLocations = new List<ResourceViewModel>();
                AdditionalResources = new List<ResourceViewModel>();
            }
            // Add free text additional resource to viewmodel
            if (!string.IsNullOrEmpty(ev.AdditionalResourceText)) {
                // The free-text entry is appended after the structured locations, so it always
                // comes last in the list.
                AdditionalLocations.Add(ResourceViewModel.ConvertFreeTextToViewModel(ev.AdditionalResourceText));
            }
            LastReminderDateTime = ev.LastReminderDateTime;
        }
        public List<ResourceViewModel> AdditionalLocations { get; set; } = new List<ResourceViewModel>();
        public List<ResourceViewModel> AdditionalResources { get; set; } = new List<ResourceViewModel>();

        /// <summary>
        /// Shared by both DTO constructors. Nullable flags default to false, and PrimaryResource
        /// prefers the structured resource over free text, ending up null when neither is present.
        /// </summary>
        private void InitCommon(EventBaseClass ev)
        {
            AllDayEvent = ev.AllDay ?? false;
            OldAllDay = ev.OldAllDay ?? false;

            PrimaryResource = ev.PrimaryResource != null
                ? new ResourceViewModel(ev.PrimaryResource)
                : !string.IsNullOrEmpty(ev.PrimaryResourceText)
                    ? ResourceViewModel.ConvertFreeTextToViewModel(ev.PrimaryResourceText)
                    : null;

            Private = ev.Private ?? false;
            ResponseRequired = ev.ResponseRequired ?? false;
            RepeatTypeData = RepeatTypeDataFactory.CreateRepeatTypeData(ev);
            MaximumNumberOfParticipants = ev.MaximumNumberOfParticipants;
            ActualNumberOfParticipants = ev.ActualNumberOfParticipants;
            
            // For all-day events the start and end are converted with ToUniversalTime; timed
            // events keep their values exactly as the DTO holds them.
            if (AllDayEvent)
            {
                StartDate = ev.StartDateTime.ToUniversalTime();
                EndDate = ev.EndDateTime.ToUniversalTime();
                OldStartDateTime = ev.OldStartDateTime?.ToUniversalTime();
                OldEndDateTime = ev.OldEndDateTime?.ToUniversalTime();
            }
            else
            {
                StartDate = ev.StartDateTime;
                EndDate = ev.EndDateTime;
                OldStartDateTime = ev.OldStartDateTime;
                OldEndDateTime = ev.OldEndDateTime;
            }

            // This overwrites the old times chosen above, so their conversion follows OldAllDay,
            // not AllDayEvent. For example, with AllDay true and OldAllDay false the old times end
            // up unconverted.
            if (OldAllDay)
            {
                OldStartDateTime = ev.OldStartDateTime?.ToUniversalTime();
                OldEndDateTime = ev.OldEndDateTime?.ToUniversalTime();
            }
            else
            {
                // keep original
                OldStartDateTime = ev.OldStartDateTime;
                OldEndDateTime = ev.OldEndDateTime;
            }
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime? OldEndDateTime { get; set; }
        public DateTime? OldStartDateTime { get; set; }
        public bool OldAllDay { get; set; }
        public bool AllDayEvent { get; set; }

        /// <summary>
        /// For a private event the viewer may not see, the translated private label replaces the
        /// real title; PortraitEventTitle below follows the same rule.
        /// </summary>
        public override string EventTitle(DateTime? date)
        {
            if (!AllowToShowDetails) {
                return "CALENDAR_LABEL_EVENT_PRIVATE".Translate();
            }
            return base.EventTitle(date);
        }
        public override string PortraitEventTitle(DateTime? date)
        {
            if (!AllowToShowDetails) {
                return "CALENDAR_LABEL_EVENT_PRIVATE".Translate();
            }

            return base.PortraitEventTitle(date);
        }

        public ResourceViewModel PrimaryResource { get; set; }
        public RepeatTypeData RepeatTypeData { get; set; }

        public long? MaximumNumberOfParticipants { get; set; }
        public long? ActualNumberOfParticipants { get; set; }
        public DateTime? LastReminderDateTime { get; set; }

        /// <summary>
        /// Partial update is offered only when full update is refused and the base class permits
        /// it, so the two options never both apply.
        /// </summary>
        public override bool AllowToPartialUpdate => !AllowToUpdate && base.AllowToPartialUpdate;

        /// <summary>
        /// STI-614 introduced a slight change to how "EventTime" is calculated
        /// Rather than letting the client computing the end-of-day value by itself, the API now returns this value directly
        /// for AllDay events
        /// With this change, prior callers of "EventTime" that hardcoded the HH:mm range [00:00 - 23:59] text for AllDay events
        /// must be updated (as the range is now [00:00 - 00:00) for such events)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool EventIsReallyAnAllDayEvent(DateTime date)
        {
            // True when the span covers at least one whole day or the all-day flag is set. Monday
            // 10:00 to Tuesday 09:00 is 23 hours, so Days is 0 and a timed event returns false;
            // Monday 10:00 to Tuesday 10:00 gives Days 1 and returns true.
            return (EndDate - StartDate).Days >= 1 || AllDayEvent;
        }

        /// <summary>
        /// These four checks pass the stored StartDate and EndDate to the matching DateTime
        /// extension methods, so all-day events are tested with their universal-time values.
        /// </summary>
        public bool EventIsWithinDate(DateTime date)
        {
            return date.EventIsWithinDate(StartDate, EndDate);
        }

        public bool EventStartOnDateAndEndsAfter(DateTime date)
        {
            return date.EventStartOnDateAndEndsAfter(StartDate, EndDate);
        }

        public bool EventEndOnDateButStartBefore(DateTime date)
        {
            return date.EventEndOnDateButStartBefore(StartDate, EndDate);
        }

        public bool EventStartAndEndsOnDate(DateTime date)
        {
            return date.EventStartAndEndsOnDate(StartDate, EndDate);
        }

        public bool EventIsRunningBeforeHour(int hour) => CalendarUtils.EventIsRunningBeforeHour(hour, StartDate, EndDate);

        /// <summary>
        /// All-day events show the start-of-day time of StartDate and the end-of-day time of
        /// EndDate instead of the stored clock times.
        /// </summary>
        public string StartTime =>
            AllDayEvent ? DateUtils.GetTime(StartDate.GetStartOfDate()) : DateUtils.GetTime(StartDate);

        public string EndTime =>
            AllDayEvent ? DateUtils.GetTime(EndDate.GetEndOfDate()) : DateUtils.GetTime(EndDate);

        /// <summary>
        /// Empty when there is no old start; OldAllDay picks day-boundary formatting, mirroring
        /// StartTime.
        /// </summary>
        public string OldStartTimeText
        {
            get
            {
                if (OldStartDateTime == null)
                {
                    return string.Empty;
                }
                return OldAllDay ? DateUtils.GetTime(OldStartDateTime.Value.GetStartOfDate()) : DateUtils.GetTime(OldStartDateTime.Value);
            }
        }

        /// <summary>
        /// Empty when there is no old end; OldAllDay picks the end-of-day time, mirroring EndTime.
        /// </summary>
        public string OldEndTimeText
        {
            get
            {
                if (OldEndDateTime == null)
                {
                    return string.Empty;
                }
                return OldAllDay ? DateUtils.GetTime(OldEndDateTime.Value.GetEndOfDate()) : DateUtils.GetTime(OldEndDateTime.Value);
            }
        }

        public string DayEvent => StartDate.GetDayOfWeekString();
        /// <summary>
        /// The institution-calendar path needs both HideInOwnCalendar and the institution
        /// permission; being the creator or a co-organizer is enough on its own.
        /// </summary>
        public bool AllowToUpdate
        {
            get
            {
                // Can edit if:
                // 1. STI-45 Current is an institution calendar with rights to update event
                bool allowFromInsCalendar = HideInOwnCalendar &&
                    PermissionUtils.HasRightOnInstitution(PermissionEnum.CREATE_EVENTS_ONLY_IN_INSTITUTION_CALENDAR, InstitutionCode);
                return IsCreator || allowFromInsCalendar || IsCoorganizer;
            }
        }

        /// <summary>
        /// Without an active delegate institution profile, co-creators are matched on the logged-in
        /// profile id; with one, they are matched on the delegate's institution profile id. A null
        /// CoCreators list gives false.
        /// </summary>
        public bool IsCoorganizer
        {
            get
            {
                if (CoCreators != null)
                {
                    return DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId == null
                        ? CoCreators.Any(inst => inst.InstProfile.ProfileId == ProfileManager.Instance.ProfileId)
                        : CoCreators.Any(inst => inst.InstProfile.InstitutionProfileId == DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId);
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same matching as IsCoorganizer and is true when any matched co-creator has a
        /// response other than Waiting.
        /// </summary>
        private bool _hasCoorganizerResponded
        {
            get
            {
                return DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId == null
                   ? CoCreators.Where(inst => inst.InstProfile.ProfileId == ProfileManager.Instance.ProfileId).Any(x => x.ResponseType != ResponseType.Waiting)
                   : CoCreators.Where(inst => inst.InstProfile.InstitutionProfileId == DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId).Any(x => x.ResponseType != ResponseType.Waiting);
            }
        }

        /// <summary>
        /// True when any institution profile of the logged-in profile has the creator's institution
        /// profile id; false when no profile is loaded.
        /// </summary>
        private bool _isOriginalCreator
        {
            get
            {
                var activeUser = ProfileManager.Instance.Profile;
                if (activeUser == null)
                {
                    return false;
                }

                return activeUser.Institutions.Any(i => i.InstitutionProfileId == CreatorInstProfileId);
            }
        }

        public string LocationText => CalendarUtils.ResolveLocation(PrimaryResource, EventDto);

        public ConfirmBoxTexts StripHtmlConfirmBoxText
        {
            get
            {
                return new ConfirmBoxTexts
                {
                    OKBtnTxt = "YES".Translate().ToUpper(),
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    Title = "WARNING_MODAL".Translate(),
                    Description = "CONFIRM_MESSAGE_REMOVED_STYLE_EVENT".Translate() + Environment.NewLine + "CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate(),
                };
            }
        }
        /// <summary>
        /// Holds the DTO given to the constructor; it stays null after the parameterless
        /// constructor. LocationText reads it.
        /// </summary>
        public readonly EventBaseClass EventDto;

        public override string ExtraInfo => LocationText;

        /// <summary>
        /// True when any group id of the logged-in user's groups passes IsBelongToGroupId.
        /// </summary>
        public bool BelongToLoggedUserGroups =>
            GroupManager.Instance.Groups.Select(x => x.Id).Any(IsBelongToGroupId);

        /// <summary>
        /// Non-private events always show details; private ones do so only for the original
        /// creator, a co-organizer, the owner or a member of a related group.
        /// </summary>
        public virtual bool AllowToShowDetails =>
            !Private || _isOriginalCreator || IsCoorganizer || BelongsToLoggedInUser || BelongToLoggedUserGroups;

        /// <summary>
        /// Partial details go only to viewers refused full details and still depend on the base
        /// class allowing partial update.
        /// </summary>
        public bool AllowToShowPartialDetails => !AllowToShowDetails && base.AllowToPartialUpdate;

        public string LastTimeReminderWasSentWaringInfoText
        {
            get
            {
                if (LastReminderDateTime == null)
                {
                    return string.Empty;
                }
                // The translated text is used as a format string, with the long date of the last
                // reminder filling its placeholder.
                return string.Format("CALENDAR_LAST_TIME_REMINDER_WAS_SENT_WARNING_INFO".Translate(), DateUtils.GetLongDateWithDatePrefix(LastReminderDateTime.Value));
            }
        }

        /// <summary>
        /// Both conditions are needed; since ShouldShowSendReminderSection is false in this class,
        /// the warning appears only where a subclass overrides it.
        /// </summary>
        public virtual bool ShouldShowLastTimeReminderWasSentWarningInfo => LastReminderDateTime != null && ShouldShowSendReminderSection;

        public virtual bool ShouldShowSendReminderSection => false;

        /// <summary>
        /// Each declined dialog, failed fetch or non-editable result returns null, so callers treat
        /// null as a cancelled move. The dialogs come before any fetch.
        /// </summary>
        public virtual async Task<EventEditFormViewModel> GenerateEventEditFormViewModelIfAllowDragging(DateTime startDateTime,
            DateTime endDateTime)
        {
            // An HTML description triggers a warning that styling will be removed; declining stops
            // the move.
            if (Description.IsContainingHtml() && await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(StripHtmlConfirmBoxText) == false)
            {
                return null;
            }

            // The same flag later decides whether the form's resources are cleared, so the user is
            // always warned before that happens.
            var ifThereIsAnyResource = PrimaryResource != null || AdditionalLocations.Any() || AdditionalResources.Any();
            if (ifThereIsAnyResource)
            {
                if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                        new ConfirmBoxTexts
                        {
                            Description = "CALENDAR_RESOURCES_WILL_BE_CLEAR_WARNING".Translate(),
                            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                        }) == false)
                {
                    return null;
                }
            }

            // Configure to fetch proper recurrence data
            var eventDetailsViewModel = await EventDetailsViewModel.GetById(EventId, StartDate);
            // Null means the event details could not be loaded for this id and start date.
            if (eventDetailsViewModel == null)
            {
                return null;
            }

            var isEditable = await eventDetailsViewModel.CheckIfEditable();
            if (isEditable == false)
            {
                return null;
            }

            // A recurring event's fetched data is flagged as one occurrence of its series before
            // the form is built from it.
            if (eventDetailsViewModel.RepeatTypeData is RepeatTypeOccurence occurrence)
            {
                occurrence.IsOneOccurrenceOfSeries = true;
            }

            // The new start and end replace the times from the fetched details.
            var x = new EventEditFormViewModel(eventDetailsViewModel)
            {
                StartDateTime = startDateTime,
                EndDateTime = endDateTime
            };

            if (ifThereIsAnyResource)
            {
                // Resources are cleared after the form is built, as the earlier dialog told the
                // user.
                x.ClearAllResources();
            }

            return x;
        }

        /// <summary>
        /// Requires at least one belong-to entity claiming this event and a date within the event
        /// span; an empty entity list always gives false.
        /// </summary>
        public override bool WillAppearInDate(DateTime date, params EventBelongToViewModel[] eventBelongTos)
        {
            return eventBelongTos.Any(x => x.Entity.BelongToEvent(this))
                   && CalendarOverviewDomainService.ShouldEventAppearInDate(StartDate, EndDate, date);
        }

        /// <summary>
        /// Slots come from the event's own start and end for the given date.
        /// </summary>
        public override List<TimeslotInDate> GetTimeslotsInDate(DateTime date,
            CalendarFilterViewModel calendarFilterViewModel, params EventBelongToViewModel[] eventBelongToViewModels)
        {
            return CalendarOverviewDomainService.GetTimeslotsInDates(StartDate, EndDate, date);
        }

        public override List<EventBelongToViewModel> GetRelatedEntity(CalendarFilterViewModel calendarFilterViewModel,
            TimeslotInDate timeslot)
        {
            var list = base.GetRelatedEntity(calendarFilterViewModel, timeslot);
            // The base list is passed by ref, so the common-event processing may change it or
            // replace it before it is returned.
            ProcessRelatedEntityForCommonEvents(ref list, calendarFilterViewModel);
            return list;
        }
    }
}
