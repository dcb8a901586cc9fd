/*
 * Holds a conversation meeting calendar event built from a simple or a detailed event DTO, with
 * its timeslots and their answers, and decides which timeslots and related entities a calendar
 * view shows for a filter. Both DTO constructors pass the DTO's timeslot part to InitCommon; only
 * the detailed timeslot DTO fills the duration, break and participant settings.
 * GetRelatedTimeSlots narrows Timeslots by the displayed entities. WillAppearInDate and
 * GetTimeslotsInDate narrow that result to one day, and FilterTimeslotsToRelatedProfileOnly then
 * turns it into TimeslotInDate entries. Results read shared state from the ProfileManager,
 * GroupManager and DelegateAccessManager singletons, so they depend on the current profile, group
 * dashboard and delegate at call time.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Interfaces.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Groups;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.CalendarOverview.Landscape;
using TellaRa.ViewModels.Calendar.Resource;
using TellaRa.ViewModels.common;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting;

public class ConversationMeetingViewModel : BaseEventViewModel
{
    /// <summary>
    /// Creates a new CalendarServiceManager on every call and awaits its GetConversationMeetingById
    /// for the id.
    /// </summary>
    public static async Task<ConversationMeetingViewModel> GetById(long eventId)
    {
        return await new CalendarServiceManager().GetConversationMeetingById(eventId);
    }

    /// <summary>
    /// Leaves Timeslots null and every other property at its default until it is assigned.
    /// </summary>
    public ConversationMeetingViewModel()
    { }
    public ConversationMeetingViewModel(EventSimpleDto ev) : base(ev)
    {
        InitCommon(ev.TimeSlot);
    }

    /// <summary>
    /// Only the detailed DTO carries the reminder time and the start and end times; a view model
    /// built from the simple DTO keeps null and DateTime.MinValue for them.
    /// </summary>
    public ConversationMeetingViewModel(EventDetailsDto ev) : base(ev)
    {
        InitCommon(ev.TimeSlot);
        LastReminderDateTime = ev.LastReminderDateTime;
        StartDateTime = ev.StartDateTime;
        EndDateTime = ev.EndDateTime;
    }

    /// <summary>
    /// A null timeslot gives ChildRequired false and nothing else. If the timeslot is neither DTO
    /// type, Timeslots keeps its current value. Nullable DTO numbers become 0, so a missing
    /// duration reads as a 0-minute meeting.
    /// </summary>
    private void InitCommon(BaseTimeslotEventDto timeslot)
    {
        ChildRequired = timeslot?.ChildRequired ?? false;
        if (timeslot is TimeslotEventDto tsed)
        {
            MeetingDuration = tsed.MeetingDuration ?? 0;
            MeetingBetweenBreaks = tsed.MeetingsBetweenBreaks ?? 0;
            MeetingBreakLength = tsed.BreakLength ?? 0;
            CanUpdateResponseToEvent = tsed.CanUpdateResponseToEvent;
            // Each slot view model also gets the per-slot participant count. A null TimeSlots list
            // becomes an empty list, so later LINQ calls have a collection to work on.
            Timeslots = tsed.TimeSlots?.Select(ts => new TimeslotViewModel(ts, tsed.NumberOfParticipantsPerTimeSlot)).ToList() ?? new List<TimeslotViewModel>();
            NumberOfParticipantsPerTimeSlot = tsed.NumberOfParticipantsPerTimeSlot;
        }
        else if (timeslot is TimeslotEventSimpleDto tsesd)
        {
            // The simple DTO has no participant count or break settings, so those properties keep
            // their defaults.
            Timeslots = tsesd.TimeSlots?.Select(ts => new TimeslotViewModel(ts)).ToList() ?? new List<TimeslotViewModel>();
        }
    }

    // timeslot
    public bool ChildRequired { get; set; }

    public int MeetingDuration { get; set; }

    public int MeetingBetweenBreaks { get; set; }

    public int MeetingBreakLength { get; set; }

    public bool CanUpdateResponseToEvent { get; set; }

    public List<TimeslotViewModel> Timeslots { get; set; }

    /// <summary>
    /// Set only by InitCommon for a detailed timeslot DTO; it stays null for the simple DTO.
    /// </summary>
    public int? NumberOfParticipantsPerTimeSlot { get; private set; }

    /// <summary>
    ///  Specifies max interval for answer
    /// </summary>
    public DateTime? LastReminderDateTime { get; set; }


    public DateTime StartDateTime { get; set; }

    public DateTime EndDateTime { get; set; }

    // Event State - Handle delegate
    public override bool IsEventStateAccepted
    {
        get
        {
            // A creator always counts as accepted. Anyone else counts as accepted only when
            // ResponseStatus is Accepted, so a null status gives false.
            if (!IsCreator)
            {
                return ResponseStatus == ResponseType.Accepted;
            }
            return true;
        }
    }

    public override bool ShouldShowEventState
    {
        get
        {
            // The group dashboard check runs first and ignores creator and delegate context. Only
            // a non-null, non-declined response shows the state there.
            if (GroupManager.Instance.IsInGroupDashboard)
            {
                // if is in group dashboard, should show event state if response status is not declined
                return ResponseStatus != null && ResponseStatus != ResponseType.Declined;
            }

            // Outside the dashboard, a missing or declined response hides the state even for the
            // creator.
            if (ResponseStatus == null || ResponseStatus == ResponseType.Declined)
            {
                return false;
            }

            // With a delegate active, the state shows when the user is the creator or the event
            // belongs to the delegate's institution profile. Without one, it shows when the user
            // is the creator or has at least one answered slot.
            if (DelegateAccessManager.Instance.CurrentDelegate != null)
            {
                // is delegate, should show event state of which from creator or profile in delegate context
                return IsCreator || BelongsToProfiles.Contains(DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId);
            }

            // is not delegate, should show event state if is creator or current user has answered some time slot
            return IsCreator || TimeslotsAnsweredByCurrentUser.Any();
        }
    }
    // EEnd Event State - Handle delegate

    public override bool IsBelongToResourceId(long resourceId)
    {
        // Matches only on a slot's primary resource, so slots without one never match a resource.
        return Timeslots.Any(x => x.PrimaryResource != null && x.PrimaryResource.Id == resourceId);
    }

    public bool CurrentFilterEntityHasAnsweredMeetingAtLeastOnce(CalendarFilterViewModel calendarFilterViewModel)
    {
        // Passes the filter's display entities to GetRelatedTimeSlots. This returns true when that
        // yields any slot, which for an employee related to the meeting means any slot at all,
        // answered or not.
        var belongTos = calendarFilterViewModel.GetDisplayEntities().ToArray();
        return GetRelatedTimeSlots(belongTos).Any();
    }

    // This one is to get timeslot without date
    public override List<EventBelongToViewModel> GetRelatedEntity(CalendarFilterViewModel calendarFilterViewModel, TimeslotInDate TimeslotInDate = null)
    {
        List<EventBelongToViewModel> models;
        // Without a TimeslotInDate, the base class entities are skipped and the list starts empty.
        // With one, the base result is extended. The three helpers append in order: guardian
        // child, employee institution, filter profiles. No duplicates are removed here.
        if (TimeslotInDate == null)
        {
            models = new();
        }
        else
        {
            models = base.GetRelatedEntity(calendarFilterViewModel, TimeslotInDate);
        }

        models.AddRange(GetRelatedLoggedInGuardianEntity(TimeslotInDate));
        models.AddRange(GetRelatedLoggedInEmployeeEntity());
        // given filter
        models.AddRange(GetRelatedProfileFilterEntity(calendarFilterViewModel, TimeslotInDate));
        return models;
    }

    #region Called from GetRelatedEntity

    private List<EventBelongToViewModel> GetRelatedLoggedInGuardianEntity(TimeslotInDate timeslot = null)
    {
        // Applies only to guardians with more than one child and only to a conversation meeting
        // slot. It picks the selected child whose InstProfileId equals the slot's
        // RegardingInstProfileId; single-child guardians get an empty list.
        if (ProfileManager.Instance.IsGuardian() && ProfileManager.Instance.Profile.Children.Count > 1)
        {
            if (timeslot is TimeslotInDateConversationMeeting singleMeetingTimeslot)
            {
                var conMeeting = ProfileManager.Instance.SelectedChildren
                    .FirstOrDefault(x => x.InstProfileId == singleMeetingTimeslot.RegardingInstProfileId);
                if (conMeeting != null)
                {
                    return new List<EventBelongToViewModel>() { new EventBelongToViewModel(RecipientViewModel.CreateFrom(conMeeting)) };
                }
            }
        }

        return new List<EventBelongToViewModel>();
    }

    private List<EventBelongToViewModel> GetRelatedLoggedInEmployeeEntity()
    {
        // Applies only to employees with more than one institution. It returns the selected
        // institution whose code equals the event's InstitutionCode, if there is one.
        if (ProfileManager.Instance.IsEmployee() && ProfileManager.Instance.Profile.Institutions.Count > 1)
        {
            var emp = ProfileManager.Instance.SelectedInstitutions.FirstOrDefault(x => x.InstitutionCode == InstitutionCode);
            if (emp != null)
            {
                return new List<EventBelongToViewModel>() { new EventBelongToViewModel(emp) };
            }
        }

        return new List<EventBelongToViewModel>();
    }

    private List<EventBelongToViewModel> GetRelatedProfileFilterEntity(CalendarFilterViewModel calendarFilterViewModel, TimeslotInDate timeslot = null)
    {
        if (calendarFilterViewModel != null && calendarFilterViewModel.FilterProfileRecipients.Any())
        {
            return calendarFilterViewModel.FilterProfileRecipients.Where(re =>
            {
                // A filter recipient without an institution profile id is always dropped.
                // Otherwise it is kept if it created the event, the event belongs to it, or the
                // given slot is a conversation meeting slot regarding it.
                if (re.InstitutionProfileId == null)
                {
                    return false;
                }
                        // Event created by filter profile recipient
                        if (CreatorInstProfileId == re.InstitutionProfileId)
                {
                    return true;
                }

                        // Event is assigned to filter profile recipient
                        if (BelongsToInstitutionProfileId(re.InstitutionProfileId!.Value))
                {
                    return true;
                }

                        // Event appeared in the filter profile recipient timeslot
                        if (timeslot != null)
                {
                    if (timeslot is TimeslotInDateConversationMeeting editableTimeslot)
                    {
                        if (editableTimeslot.RegardingInstProfileId == re.InstitutionProfileId)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }).Select(re => new EventBelongToViewModel(re)).ToList();
        }

        return new List<EventBelongToViewModel>();
    }

    #endregion Called from GetRelatedEntity

    public List<TimeslotViewModel> GetRelatedTimeSlots(EventBelongToViewModel[] eventBelongTos)
    {
        var returnTimeslots = new List<TimeslotViewModel>();
        // A null Timeslots gives a fresh empty list instead of throwing.
        if (Timeslots is null)
        {
            return new List<TimeslotViewModel>();
        }

        // Collects ids from landscape entities and recipient ids; a recipient with a null id adds
        // -1, which matches no real profile.
        var instProfileIds = eventBelongTos.Select(x => x.Entity)
            .OfType<IProfileLandscapeEntityViewModel>()
            .SelectMany(x => x.InstProfileIds)
            .ToList();

        instProfileIds.AddRange(eventBelongTos.Select(x => x.Entity).OfType<ProfileRecipientViewModel>().Select(x => x.InstitutionProfileId ?? -1));

        var isInGroupDashboard = GroupManager.Instance.IsInGroupDashboard;
        var isEmployee = ProfileManager.Instance.IsEmployee();
        var value = ShouldViewFullMeeting(eventBelongTos);
        // Compares the collected ids with CreatorInstProfileId, which differs from the IsCreator
        // property that describes the logged-in user.
        var isCreator = instProfileIds.Any(belongId => belongId == CreatorInstProfileId);
        var isRelatedToProfiles = value || isCreator || isInGroupDashboard;

        // An employee related through a full-view entity, the creator id or the group dashboard
        // gets the Timeslots list instance itself, not a filtered copy.
        if (isEmployee && isRelatedToProfiles)
        {
            returnTimeslots = Timeslots;
            return returnTimeslots;
        }

        if (eventBelongTos is not null)
        {
            // If any entity is a resource, only primary resource matching decides the result, and
            // profile ids are ignored.
            if (eventBelongTos.Any(x => x.Entity is ResourceViewModel))
            {
                var resourceIds = eventBelongTos.Select(x => x.Entity).OfType<ResourceViewModel>()
                    .Select(x => x.Id)
                    .ToList();
                returnTimeslots = Timeslots.Where(x => x.PrimaryResource != null && resourceIds.Contains(x.PrimaryResource.Id))
                    .ToList();
                return returnTimeslots;
            }
        }

        // Otherwise a slot is kept when some answer concerns a collected id. For example, ids [42]
        // keep only slots with an answer whose ConcerningProfile id is 42. No ids gives an empty
        // list.
        if (instProfileIds.Any())
        {
            returnTimeslots = Timeslots?.Where(ts =>
                ts.Answers.Any(a => a.ConcerningProfile is not null && instProfileIds.Any(id => id == a.ConcerningProfile.InstitutionProfileId))
            ).ToList() ?? new List<TimeslotViewModel>();
        }

        return returnTimeslots;
    }

    /// <summary>
    /// Conclude from TimeslotsAnsweredByCurrentUser as its state will be checked multiple times
    /// </summary>
    private List<TimeslotViewModel> TimeslotsAnsweredByCurrentUser
    {
        // Rebuilt as a new list on every read.
        get
        {
            // Returns an empty list when Timeslots is null, so ShouldShowEventState can call Any.
            return Timeslots?.Where(TimeslotHasBeenAnsweredByCurrentUser).ToList() ?? new List<TimeslotViewModel>();
        }
    }

    private bool TimeslotHasBeenAnsweredByCurrentUser(TimeslotViewModel ts)
    {
        // Guardians match answers concerning any of their children; everyone else matches answers
        // concerning their own institution profile ids. An answer with a null ConcerningProfile
        // never matches.
        if (ProfileManager.Instance.IsGuardian())
        {
            return ts.Answers.Any(a =>
                ProfileManager.Instance.ChildrenIdList.Any(id => id == a.ConcerningProfile?.InstitutionProfileId)
            );
        }

        return ts.Answers.Any(a =>
            ProfileManager.Instance.InstitutionProfileIdList.Any(id => id == a.ConcerningProfile?.InstitutionProfileId)
        );
    }

    public List<TimeslotViewModel> GetRelatedTimeSlots(DateTime date, params EventBelongToViewModel[] eventBelongTos)
    {
        // Keeps related slots for which DateUtils.CompareDates with the given date and the slot's
        // StartDate returns 0.
        return GetRelatedTimeSlots(eventBelongTos).Where(x => DateUtils.CompareDates(date, x.StartDate) == 0).ToList();
    }

    public override bool WillAppearInDate(DateTime date, params EventBelongToViewModel[] eventBelongTos)
    {
        // The event appears on a date only when at least one related slot passes that date check.
        return GetRelatedTimeSlots(date, eventBelongTos).Any();
    }

    #region Called for GetTimeslot methods

    private bool ShouldViewFullMeeting(EventBelongToViewModel[] eventBelongToViewModels)
    {
        // Null or empty input never grants the full view.
        if (eventBelongToViewModels == null || !eventBelongToViewModels.Any())
        {
            return false;
        }
        // An institution entity grants the full view only when the event is added to the
        // institution calendar and the institution code matches the event's.
        if (eventBelongToViewModels.Any(x =>
        {
            if (this.AddedToInstitutionCalendar)
            {
                if (x.Entity is Institution inst)
                {
                    return inst.InstitutionCode == InstitutionCode;
                }
            }
            return false;
        }))
        {
            return true;
        }

        return eventBelongToViewModels.Any(x =>
        {
            if (x.Entity is ProfileLandscapeEntityViewModel || x.Entity is ProfileRecipientViewModel)
            {
                // A profile entity grants the full view when one of its ids is in
                // BelongsToProfiles and the event is DirectlyRelated; a recipient without an id
                // becomes -1.
                var instIds = (x.Entity as ProfileLandscapeEntityViewModel)?.InstProfileIds ?? new List<long>() { (x.Entity as ProfileRecipientViewModel)?.InstitutionProfileId ?? -1 };
                return instIds.Intersect(this.BelongsToProfiles).Any() && DirectlyRelated;
            }

            return false;
        });
    }

    public List<TimeslotInDate> FilterTimeslotsToRelatedProfileOnly(List<TimeslotViewModel> timeslots, CalendarFilterViewModel calendarFilterViewModel, params EventBelongToViewModel[] eventBelongToViewModels)
    {
        var returnTimeslots = new List<TimeslotInDate>();
        var profileRecipientViewModels = calendarFilterViewModel.FilterProfileRecipients;
        // If the user is the creator, or the filter includes the creator's profile, every slot is
        // returned whole.
        if (IsCreator || profileRecipientViewModels.Any(p => p.InstitutionProfileId == CreatorInstProfileId))
        {
            returnTimeslots = timeslots.Select(ts => new TimeslotInDate(ts.Id, ts.StartDate, ts.EndDate)).ToList();
        }
        else
        {
            // Otherwise the results of four helpers are merged with UpdateTimeslotInDates: all
            // slots flagged false, the answered sub-slots of selected institution profiles,
            // resource slots flagged true and the selected persons' slots.
            returnTimeslots = returnTimeslots.UpdateTimeslotInDates(GetTimeslotForCreator(timeslots))
                .UpdateTimeslotInDates(GetTimeslotForSelectedInstitution(timeslots, eventBelongToViewModels))
                .UpdateTimeslotInDates(GetTimeslotForResourceViewModel(timeslots, eventBelongToViewModels))
                .UpdateTimeslotInDates(GetTimeslotForSelectedPerson(timeslots, eventBelongToViewModels));
        }

        return returnTimeslots.Distinct().ToList();
    }

    private List<TimeslotInDate> GetTimeslotForSelectedPerson(List<TimeslotViewModel> timeslots, params EventBelongToViewModel[] eventBelongToViewModels)
    {
        var returnTimeslotInDates = new List<TimeslotInDate>();
        var checkWillShowCondition = new List<long>();
        // Landscape entities add their ids, recipients add their id or -1, and groups add the
        // user's own ids for the group's institution. Any other entity type adds every slot whole.
        eventBelongToViewModels.ForEach(evm =>
        {
            switch (evm.Entity)
            {
                case ProfileLandscapeEntityViewModel belongsToLandscapeEntity:
                    checkWillShowCondition.AddRange(belongsToLandscapeEntity.InstProfileIds);
                    break;
                case ProfileRecipientViewModel prv:
                    checkWillShowCondition.Add(prv.InstitutionProfileId ?? -1);
                    break;
                case Group group:
                    checkWillShowCondition.AddRange(ProfileManager.Instance.GetOwnInstitutionProfileIdByInstitution(group.InstitutionCode));
                    break;
                default:
                    returnTimeslotInDates.AddRange(timeslots.Select(ts => new TimeslotInDate(ts.Id, ts.StartDate, ts.EndDate)));
                    break;
            }
        });

        returnTimeslotInDates.AddRange(GetAnsweredTimeslotFromInstProfileIdList(timeslots, checkWillShowCondition.ToArray()));
        return returnTimeslotInDates;
    }

    private List<TimeslotInDate> GetTimeslotForCreator(List<TimeslotViewModel> timeslots)
    {
        return timeslots.Select(ts => new TimeslotInDate(ts.Id, ts.StartDate, ts.EndDate, false)).ToList();
    }

    private List<TimeslotInDate> GetTimeslotForResourceViewModel(List<TimeslotViewModel> timeslots, params EventBelongToViewModel[] eventBelongToViewModels)
    {
        var returnTimeslotInDates = new List<TimeslotInDate>();
        // Produces entries only when a resource entity is present, for slots whose primary
        // resource id matches.
        if (eventBelongToViewModels.Any(x => x.Entity is ResourceViewModel))
        {
            var resourceIds = eventBelongToViewModels
                .Select(x => x.Entity)
                .OfType<ResourceViewModel>()
                .Select(x => x.Id)
                .ToList();
            returnTimeslotInDates = timeslots.Where(x => x.PrimaryResource != null && resourceIds.Contains(x.PrimaryResource.Id))
                .Select(ts => new TimeslotInDate(ts.Id, ts.StartDate, ts.EndDate, true))
                .ToList();
        }

        return returnTimeslotInDates;
    }

    private List<TimeslotInDate> GetTimeslotForSelectedInstitution(List<TimeslotViewModel> timeslots, params EventBelongToViewModel[] eventBelongToViewModels)
    {
        var institutionProfileIds = eventBelongToViewModels.Select(x => x.Entity)
            .OfType<ProfileLandscapeEntityViewModel>()
            .SelectMany(x => x.InstProfileIds)
            .ToArray();

        // Keeps only ids currently selected in the profile. For example, entity ids [5, 7] with
        // selected children [7] become [7].
        if (ProfileManager.Instance.IsGuardian())
        {
            institutionProfileIds = ProfileManager.Instance.SelectedChildren
                .Where(x => institutionProfileIds.Contains(x.InstProfileId))
                .Select(x => x.InstProfileId)
                .Distinct()
                .ToArray();
        }
        else
        {
            institutionProfileIds = ProfileManager.Instance.SelectedInstitutions
                .Where(x => institutionProfileIds.Contains(x.InstitutionProfileId))
                .Select(x => x.InstitutionProfileId)
                .ToArray();
        }

        // everyone answer on this event
        return GetAnsweredTimeslotFromInstProfileIdList(timeslots, institutionProfileIds);
    }

    private static List<TimeslotInDate> GetAnsweredTimeslotFromInstProfileIdList(List<TimeslotViewModel> timeslots, long[] institutionProfileIds)
    {
        // Returning
        var returnTimeslots = new List<TimeslotInDate>();

        // For each slot and id, the first answer given by or concerning that id is used. Because
        // && binds tighter than ||, either profile matching is enough.
        timeslots.ForEach(timeslot =>
        {
            foreach (int instProfileId in institutionProfileIds)
            {
                var answer = timeslot.Answers.FirstOrDefault(a => a.InstProfile != null && instProfileId == a.InstProfile.InstitutionProfileId || a.ConcerningProfile != null && instProfileId == a.ConcerningProfile.InstitutionProfileId);
                if (answer != null)
                {
                    // The answer's SelectedTimeSlotIndex picks the sub-slot whose start and end
                    // are returned with the id. No answer, or no index entry with that index, adds
                    // nothing.
                    var ts = timeslot.TimeslotIndexes.FirstOrDefault(x => x.Index == answer.SelectedTimeSlotIndex);
                    if (ts != null)
                    {
                        returnTimeslots.Add(new TimeslotInDateConversationMeeting(timeslot.Id, instProfileId, ts.StartTime, ts.EndTime));
                    }
                }
            }
        });

        return returnTimeslots;
    }

    #endregion Called for GetTimeslot methods

    #region For event GetTimeslotsInDate and GetTimeslotsInDateFilteredGuardian

    public override List<TimeslotInDate> GetTimeslotsInDate(DateTime date, CalendarFilterViewModel calendarFilterViewModel, params EventBelongToViewModel[] eventBelongToViewModels)
    {
        // Null entities give an empty list before any slot is filtered.
        if (eventBelongToViewModels is null)
        {
            return new();
        }

        var timeslots = GetRelatedTimeSlots(date, eventBelongToViewModels).ToList();
        return FilterTimeslotsToRelatedProfileOnly(timeslots, calendarFilterViewModel, eventBelongToViewModels);
    }

    #endregion For event GetTimeslotsInDate and GetTimeslotsInDateFilteredGuardian

    public override string ExtraInfo
    {
        get
        {
            // Joins the names of the slots' primary resources with ", ", skipping null or empty
            // names. A name used by several slots appears several times, and no names give an
            // empty string.
            var names = Timeslots.Select(x => x.PrimaryResource?.Name).Where(x => !string.IsNullOrEmpty(x)).ToList();
            return string.Join(", ", names ?? new());
        }
    }

    public bool IsCoOrganizer
    {
        get
        {
            // With a delegate active, co-creators are matched by the delegate's institution
            // profile id; otherwise they are matched by the logged-in user's profile id.
            if (DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId != null)
            {
                return CoCreators.Any(eventProfile => eventProfile.InstProfile.InstitutionProfileId == DelegateAccessManager.Instance.CurrentDelegate.InstitutionProfileId);
            }

            return CoCreators.Any(eventProfile => eventProfile.InstProfile.ProfileId == ProfileManager.Instance.ProfileId);
        }
    }

    /// <summary>
    /// The base hook does nothing for conversation meetings, so it adds no entities.
    /// </summary>
    protected override void ProcessRelatedEntityForCommonEvents(ref List<EventBelongToViewModel> models, CalendarFilterViewModel calendarFilterViewModel)
    {
        // just place holder
    }

    public void ResetSelectedTimeSlotIndexes()
    {
        // Clears the selected state of each slot's indexes through the slot's
        // ResetTimeSlotIndexesSelectedState.
        Timeslots.ForEach(timeSlot =>
        {
            timeSlot.ResetTimeSlotIndexesSelectedState();
        });
    }
}
