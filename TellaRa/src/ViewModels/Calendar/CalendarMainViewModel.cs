/*
 * Coordinates the calendar screen. It holds the selected day and the displayed month, and pushes
 * every change into the month overview, portrait and landscape child view models before raising
 * its own events. The constructor creates one CalendarFilterViewModel and hands that same instance
 * to all three children, so they share filter state. The static FetchData starts up to three
 * requests (invited events, institution events, birthdays) before awaiting any of them. It then
 * drops unwanted events, removes institution events that are already in the invited set, and
 * merges duplicates that share an EventId.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Exceptions.API;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.Calendar.CalendarOverview;
using TellaRa.ViewModels.Calendar.Repeat;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar;

public class CalendarMainViewModel
{
    private DateTime _selectedDate;

    public static CalendarCreateEventPopupViewModel CalendarCreateEventPopupViewModel { get; set; }

    public DateTime SelectedDate => _selectedDate;

    /// <summary>
    /// Clears the portrait data before giving it the new date. OnSelectedDateChange is raised last,
    /// so subscribers see children that are already updated.
    /// </summary>
    public async Task SetSelectedDate(DateTime value)
    {
        _selectedDate = value;
        CalenderMonthOverviewVM.SelectedDate = _selectedDate;
        await PortraitVM.ClearData();
        PortraitVM.SelectedDate = _selectedDate;
        LandscapeVM.SelectdDate = _selectedDate;
        OnSelectedDateChange?.Invoke(_selectedDate);
    }

    private DateTime _viewDate;

    /// <summary>
    /// Uses the selected day's date with the current time of day, then passes it to
    /// RoundUpToMinuteInterval with a 30-minute step.
    /// </summary>
    public DateTime SelectedDateForCreateEvent =>
        DateUtils.RoundUpToMinuteInterval(
            new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second), 30);

    public DateTime ViewDate
    {
        get => _viewDate;
        // Forwards the value to the month overview and the landscape view model only; the portrait
        // view model gets no view date here.
        set
        {
            _viewDate = value;
            CalenderMonthOverviewVM.ViewDate = value;
            LandscapeVM.ViewDate = value;
            OnViewDateChange?.Invoke(_viewDate);
        }
    }

    public event Action<DateTime> OnViewDateChange;
    public event Action<DateTime> OnSelectedDateChange;

    public CalendarViewPortraitViewModel PortraitVM { get; set; }

    public CalendarLandscapePageViewModel LandscapeVM { get; set; }

    public CalenderMonthOverviewViewModel CalenderMonthOverviewVM { get; set; }
    
    public CalendarFilterViewModel CalendarFilterViewModel { get; }

    public CalendarMainViewModel()
    {
        // Both dates start at today, so the Setup calls below receive today as both the selected
        // date and the view date.
        this._viewDate = this._selectedDate = DateTime.Today;
        CalendarFilterViewModel = new();
        CalenderMonthOverviewVM = new CalenderMonthOverviewViewModel();
        PortraitVM = new CalendarViewPortraitViewModel();
        LandscapeVM = new CalendarLandscapePageViewModel();
        PortraitVM.Setup(CalendarFilterViewModel, SelectedDate);
        CalenderMonthOverviewVM.Setup(ViewDate, SelectedDate, CalendarFilterViewModel);
        LandscapeVM.Setup(SelectedDate, ViewDate, CalendarFilterViewModel);
    }

    /// <summary>
    /// This is async void because it is a messaging-center callback, so exceptions are not returned
    /// to the publisher. It re-raises both events with unchanged dates, so listeners reload their
    /// data under the new filter.
    /// </summary>
    private async void OnProfileFilterChanged(object obj)
    {
        await PortraitVM.Reset();
        await InitCalendarPopUpMenu();
        OnViewDateChange?.Invoke(ViewDate);
        OnSelectedDateChange?.Invoke(SelectedDate);
    }

    /// <summary>
    /// Registers this instance with the messaging center; UnsubscribeFilterProfileBar removes it
    /// again.
    /// </summary>
    public void SubscribeFilterProfileBar()
    {
        FilterProfileBarMessagingCenter.Subscribe(this, OnProfileFilterChanged);
    }

    public void UnsubscribeFilterProfileBar()
    {
        FilterProfileBarMessagingCenter.Unsubscribe(this);
    }

    /// <summary>
    /// Replaces the static popup view model, which all instances share. The method contains no
    /// await, so it completes synchronously.
    /// </summary>
    static public async Task InitCalendarPopUpMenu()
    {
        CalendarCreateEventPopupViewModel = new CalendarCreateEventPopupViewModel();
    }

    public static async Task<FetchEventsResult> FetchData(
        CalendarFilterViewModel calendarFilterViewModel, DateTime startDate, DateTime endDate, string? bufferExceedMessage = null,
        CancellationToken ctoken = default)
    {
        List<BaseEventViewModel> responseEvents;
        CalendarServiceManager serviceManager = new CalendarServiceManager();
        // When Birthday is the only chosen type, the event API is skipped and a completed empty
        // list is used instead. With a group filter, the request sends empty profile and resource
        // arrays plus that single group id. Otherwise it sends the filter's profiles, resources
        // and recipient group ids.
        var eventFetchTask = calendarFilterViewModel.ChosenEventTypesForApiRequest is [EventType.Birthday]
            ? Task.FromResult(new List<BaseEventViewModel>())
            : calendarFilterViewModel.GroupId.HasValue
                ? serviceManager.GetEventList(Array.Empty<long>(), Array.Empty<long>(), startDate, endDate,
                    calendarFilterViewModel.ChosenEventTypesForApiRequest,
                    new[] { calendarFilterViewModel.GroupId.Value }, bufferExceedMessage, ctoken)
                : serviceManager.GetEventList(
                    calendarFilterViewModel.GetListRecipientAndUserProfileForApi(),
                    calendarFilterViewModel.GetListResource(), startDate,
                    endDate, calendarFilterViewModel.ChosenEventTypesForApiRequest,
                    calendarFilterViewModel.FilterGroupsRecipients.Select(x => x.GroupId).ToArray(), bufferExceedMessage, ctoken);

        // Institution events are requested only when at least one school is being viewed.
        var getSchoolEventsTask = calendarFilterViewModel.ViewingSchools.Any()
            ? serviceManager.GetSchoolEvents(new GetEventsForInstitutionRequestModel
            {
                Start = startDate,
                End = endDate,
                InstCodes = calendarFilterViewModel.ViewingSchools.Select(x => x.InstitutionCode).ToArray()
            }, bufferExceedMessage, ctoken)
            : Task.FromResult(new List<BaseEventViewModel>());

        // Starts as a completed empty list and is replaced by a real request only when Birthday is
        // among the chosen types.
        var shouldGetBirthdays = calendarFilterViewModel.ChosenEventTypesForApiRequest.Contains(EventType.Birthday);
        var getBirthdayTask = Task.FromResult(new List<BirthdayEventDto>());

        if (shouldGetBirthdays)
        {
            getBirthdayTask = serviceManager.GetBirthdays(
                new Models.Calendar.Birthday.GetBirthdayEvents
                {
                    Start = startDate,
                    End = endDate,
                    InstCodes = calendarFilterViewModel.InstitutionCodesForFetchingBirthdays
                }, ctoken, false);
        }

        // The tasks are first awaited here, so the requests run concurrently. Only the
        // GetEventsFailedCode API exception from the event fetch becomes an empty list; failures
        // of the school or birthday tasks propagate from their awaits below.
        try
        {
            // A null result becomes an empty list. Unknown event types and declined events are
            // removed.
            responseEvents = (await eventFetchTask)?
                .Where(ev => ev.Type != EventType.Unknown && ev.ResponseStatus != ResponseType.Declined).ToList() ??
                             new List<BaseEventViewModel>();
        }
        catch (ApiFailWithDetailsException<CalendarServiceManager.GetEventsFailedCode>)
        {
            responseEvents = new List<BaseEventViewModel>();
        }

        // Holds the current profile plus every filtered profile recipient that has an id;
        // ShouldKeepMeeting checks meeting creators against it.
        var profileIdList = GetProfileIdList(calendarFilterViewModel);
        var responseEventsWithoutUnwantedMeetings = responseEvents.Where(x => ShouldKeepMeeting(x, profileIdList, calendarFilterViewModel))
            .ToList();

        var birthdays = (await getBirthdayTask)?.Select(x => new BirthdayViewModel(x)).ToList() ?? new List<BirthdayViewModel>();

        // The comparison uses responseEvents, taken before the meeting filter. So if an invited
        // meeting with id 7 is removed by ShouldKeepMeeting, an institution event with id 7 is
        // dropped here as well, and neither appears.
        var schoolEvents =
            (await getSchoolEventsTask)
            .Where(institutionEvent => responseEvents.All(invitedEvent => invitedEvent.EventId != institutionEvent.EventId))
            .ToList();

        // Groups by EventId, so single events pass through untouched. For example, ids 5, 5, 9
        // give the group [5, 5], which is merged, and [9], which is kept as is.
        var allEvents =
            responseEventsWithoutUnwantedMeetings
            .Concat(schoolEvents)
            .GroupBy(x => x.EventId)
            .Select(x => x.ToList())
            .ToList()
            .SelectMany(x => x.Count > 1 ? MergeBelongEntitiesToEventsWithSameId(x) : [x.First()]).ToList();
        return new FetchEventsResult
        {
            Birthdays = birthdays,
            Events = allEvents
        };
    }

    /// <summary>
    /// Events that are not meeting types are always kept. A meeting is kept when it is a
    /// conversation meeting the filtered entity has answered, when its status is Accepted, or when
    /// its creator is in profileIdList.
    /// </summary>
    private static bool ShouldKeepMeeting(BaseEventViewModel eventToCheck, List<long> profileIdList, CalendarFilterViewModel calendarFilterViewModel)
    {
        if (!EventTypeUtils.MeetingType.Contains(eventToCheck.Type))
        {
            return true;
        }

        // When it is a public conversation event and current profile has answered the meeting in one way or other
        if (eventToCheck is ConversationMeeting.ConversationMeetingViewModel conversationMeeting &&
            conversationMeeting.CurrentFilterEntityHasAnsweredMeetingAtLeastOnce(calendarFilterViewModel))
        {
            return true;
        }

        return eventToCheck.ResponseStatus == ResponseType.Accepted ||
               profileIdList.Contains(eventToCheck.CreatorProfileId);
    }

    /// <summary>
    /// Profiles with a null ProfileId are skipped. Duplicates may occur, which does not affect the
    /// Contains check that uses this list.
    /// </summary>
    private static List<long> GetProfileIdList(CalendarFilterViewModel calendarFilterViewModel)
    {
        var profileIdList = new List<long>();
        if (ProfileManager.Instance.ProfileId is not null)
        {
            profileIdList.Add(ProfileManager.Instance.ProfileId.Value);
        }

        foreach (var profileRecipientViewModel in calendarFilterViewModel.FilterProfileRecipients)
        {
            if (profileRecipientViewModel.ProfileId is not null)
            {
                profileIdList.Add(profileRecipientViewModel.ProfileId.Value);
            }
        }

        return profileIdList;
    }

    // The issue: When we send down parent requests, we get one row for each child over in the database.
    // This return only a single object but with a list of all children. As creator we should not see more than one event and therefore we merge
    // all belonging entity lists. When merging child IDs we also make sure no child is invited twice. We need to render the requests for all groups etc.

    // Parent also has the same problem if both children are in the same class.
    // The same event will come in twice. So for that case we also merge.
    private static List<BaseEventViewModel> MergeBelongEntitiesToEventsWithSameId(List<BaseEventViewModel> eventsToBeMerged)
    {
        // Only EventViewModel items are inspected for a RepeatTypeOccurence.
        var hasRepeatingEvents = eventsToBeMerged.OfType<EventViewModel>()
            .Any(ev => ev.RepeatTypeData is RepeatTypeOccurence);

        if (!hasRepeatingEvents)
        {
            var eventWithMergedEntities = GetFirstEventWithMergedBelongingEntities(eventsToBeMerged);
            return [eventWithMergedEntities];
        }

        return MergeRepeatingEvents(eventsToBeMerged);
    }

    /// <summary>
    /// Items that are not EventViewModel with RepeatTypeOccurence are left out of the result. For
    /// example, three copies where two run 9–10 and one runs 11–12 give two merged events.
    /// </summary>
    private static List<BaseEventViewModel> MergeRepeatingEvents(List<BaseEventViewModel> eventsToBeMerged)
    {
        // We group to make sure that we do not merge repeating events with the same EventId, but different start and end times.
        var groupedByStartAndEndTime = eventsToBeMerged.OfType<EventViewModel>()
            .Where(x => x.RepeatTypeData is RepeatTypeOccurence)
            .GroupBy(x => (x.StartDate, x.EndDate)).ToList();

        List<BaseEventViewModel> listOfMergedEvents = new();

        foreach (var repeatingGroup in groupedByStartAndEndTime)
        {
            listOfMergedEvents.Add(GetFirstEventWithMergedBelongingEntities(repeatingGroup.Select(x => (BaseEventViewModel)x).ToList()));
        }
        return listOfMergedEvents;
    }

    /// <summary>
    /// Needs a non-empty list, because First throws otherwise. Profile and resource ids are
    /// deduplicated by value, and groups are deduplicated by Id.
    /// </summary>
    public static BaseEventViewModel GetFirstEventWithMergedBelongingEntities(List<BaseEventViewModel> eventList)
    {
        List<long> profileIdList = new List<long>();
        List<SimpleGroupDto> groupIdList = new List<SimpleGroupDto>();
        List<long> resourceIdList = new List<long>();

        foreach (var eventItem in eventList)
        {
            profileIdList.AddRange(eventItem.BelongsToProfiles);
            groupIdList.AddRange(eventItem.InvitedGroups);
            resourceIdList.AddRange(eventItem.BelongsToResources);
        }

        // The first event is changed in place and returned; the other events' own lists are not
        // modified.
        var resultEvent = eventList.First();

        resultEvent.BelongsToProfiles = profileIdList.Distinct().ToList();
        resultEvent.InvitedGroups = groupIdList.DistinctByCustom(x => x.Id).ToList();
        resultEvent.BelongsToResources = resourceIdList.Distinct().ToList();
        return resultEvent;
    }

    public async Task DeleteNotification(long eventId)
    {
        // Requests the calendar notifications view model with a null argument, then removes every
        // notification tied to eventId.
        var notificationsViewModel = await Notification.NotificationDataManager.Instance.GetCalendarViewModel(null);
        notificationsViewModel.DeleteNotificationsForAnEvent(eventId);
    }

    /// <summary>
    /// Does nothing when the new date is the same day. On a month change, the view date moves
    /// first, while SelectedDate still holds the old day, and only then is the new day selected.
    /// </summary>
    public async Task ChangeSelectedDateFromLandscape(DateTime newDate)
    {
        if (DateUtils.CompareDates(newDate, SelectedDate) != 0)
        {
            if (newDate.Month != SelectedDate.Month)
            {
                SetViewDateForSwitchMonth(newDate.FirstDayOfMonth());
            }
            await SetSelectedDate(newDate);
        }
    }
    /// <summary>
    /// There are three cases. If the target month is the current month and the selection lies
    /// elsewhere, the view shows now. If both are in the current month, it shows the selected day.
    /// Otherwise it shows the given month.
    /// </summary>
    public void SetViewDateForSwitchMonth(DateTime month)
    {
        // center round button on selectedDate if it is on the view Date (selectedDate is today's Date when open Calender)
        if (DateUtils.CompareMonth(month, DateTime.Now) == 0 && DateUtils.CompareMonth(SelectedDate, DateTime.Now) != 0)
        {
            ViewDate = DateTime.Now;
        }
        else if (DateUtils.CompareMonth(month, DateTime.Now) == 0 && DateUtils.CompareMonth(SelectedDate, DateTime.Now) == 0)
        {
            ViewDate = _selectedDate;
        }
        else
        {
            ViewDate = month;
        }
    }

    /// <summary>
    /// True when any of the profile's institutions allows booking for the chosen group (a null id
    /// when no group is chosen) and the profile has no communication block.
    /// </summary>
    public static bool CanCreateEvent => ProfileManager.Instance.GetInstitutions().Any(
        (TellaRa.Models.Institutions.Institution institution) => {
            return PermissionManager.Instance.CanBookEvent(GroupManager.Instance.ChoosingGroup?.Id, institution.InstitutionCode);
        }) && !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock;

    /// <summary>
    /// These are properties, so each read translates again and follows the current language.
    /// </summary>
    public static string LastMonthText => "ACCESS_LAST_MONTH".Translate();
    public static string NextMonthText => "ACCESS_NEXT_MONTH".Translate();
    public static string CalendarMenuText => "CALENDAR_FILTER_TITLE".Translate();
    public static string CreateText => "ACCESS_ADD_BUTTON".Translate();
    public static string SwitchViewText => "CALENDAR_TITLE_SWITCH_VIEW".Translate();
    public static string SwitchViewCloseText => "CALENDAR_TITLE_SWITCH_CLOSE".Translate();
}
