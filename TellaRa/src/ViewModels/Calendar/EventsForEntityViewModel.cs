/*
 * Holds one entity's events for a single date and splits them into all-day events and sections of
 * overlapping timeslots. SetEvents stores the birthdays and rebuilds both lists from the given
 * events, using the date set in the constructor. Whether the entity has an id decides if timeslots
 * are fetched for that entity specifically. IsEventBelongingToUser compares the entity with the
 * logged-in profile or, for guardians, with the selected children.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.common;

namespace TellaRa.ViewModels.Calendar
{
    public class EventsForEntityViewModel
    {
        public EventBelongToViewModel BelongToEntityViewModel { get; set; }

        public DateTime Date { get; set; }

        public List<EventSectionViewModel> EventSectionViewModelList { get; set; } = new List<EventSectionViewModel>();

        public List<EventViewModel> AllDayEventViewModelList { get; set; } = new List<EventViewModel>();

        public List<BirthdayViewModel> Birthdays { get; set; } = new List<BirthdayViewModel>();

        /// <summary>
        /// Birthdays are not counted, so a date with only birthdays reports no events.
        /// </summary>
        public bool HasAnyEvents => EventSectionViewModelList.Count + AllDayEventViewModelList.Count > 0;

        public EventsForEntityViewModel(DateTime dateTime, EventBelongToViewModel belongToViewModel)
        {
            BelongToEntityViewModel = belongToViewModel;
            Init(dateTime);
        }

        private void Init(DateTime dateTime)
        {
            Date = dateTime;
        }

        public void SetEvents(List<BaseEventViewModel> events, List<BirthdayViewModel> birthdays, CalendarFilterViewModel calendarFilterViewModel)
        {
            Birthdays = birthdays;
            EventSectionViewModelList = CreateListEventSection(events, Date, calendarFilterViewModel);
        }
        public EventsForEntityViewModel()
        {

        }

        public bool IsEventBelongingToUser
        {
            get
            {
                // In a group dashboard every entity is treated as the user's own.
                if (GroupManager.Instance.IsInGroupDashboard)
                    return true;

                if (!ProfileManager.Instance.IsGuardian())
                {
                    return BelongToEntityViewModel.EntityId == ProfileManager.Instance.ProfileId;
                }
                else
                {
                    return ProfileManager.Instance.SelectedChildren.Any(child => child.ProfileId == BelongToEntityViewModel.EntityId);
                }
            }
        }

        private List<EventSectionViewModel> CreateListEventSection(List<BaseEventViewModel> events, DateTime dateTime, CalendarFilterViewModel calendarFilterViewModel)
        {
            // Reset first so a repeated SetEvents replaces the previous all-day list, and an empty
            // event list leaves it empty.
            AllDayEventViewModelList = new();
            DateTime endTime = new();
            DateTime startTime = new();
            var eventSectionViewModels = new List<EventSectionViewModel>();
            if (events.Any())
            {
                var eventViewModelWithTimeSlots = new Dictionary<BaseEventViewModel, List<TimeslotInDate>>();
                AllDayEventViewModelList = events.OfType<EventViewModel>()
                    .Where(ev => ev.EventIsReallyAnAllDayEvent(Date)).ToList();

                var allTimeslots = new List<TimeslotInDate>();
                // Except also removes repeated entries, so each event is added to the dictionary
                // once.
                foreach (var item in events.Except(AllDayEventViewModelList).ToList())
                {
                    List<TimeslotInDate> timeslots = null;
                    // With an entity id, timeslots are fetched for that entity; without one, the
                    // general overload is used.
                    if (BelongToEntityViewModel.EntityId != null)
                    {
                        timeslots = item.GetTimeslotsInDate(dateTime, calendarFilterViewModel, BelongToEntityViewModel);
                    }
                    else
                    {
                        timeslots = item.GetTimeslotsInDate(dateTime, calendarFilterViewModel);
                    }
                    allTimeslots.AddRange(timeslots);
                    eventViewModelWithTimeSlots.Add(item, timeslots);
                }

                var eventTimeslotDisplayViewModels = new List<EventTimeslotDisplayViewModel>();
                var sortedTimeslots = allTimeslots.OrderBy(x => x.StartTime).ToList();
                if (sortedTimeslots.Any())
                {
                    startTime = sortedTimeslots.First().StartTime;
                    endTime = sortedTimeslots.First().DisplayEndTime;

                    foreach (var timeSlot in sortedTimeslots)
                    {
                        // Finds the event whose timeslot list contains this slot, taking the first
                        // match in dictionary order.
                        var viewModel = eventViewModelWithTimeSlots.First(x => x.Value.Contains(timeSlot)).Key;

                        // Sweeps slots in start order: a slot starting at or after the current
                        // section's end closes that section and opens a new one; otherwise it
                        // joins and may stretch the end. E.g. 9:00–10:00, 9:30–11:00 and
                        // 11:00–12:00 give sections 9:00–11:00 and 11:00–12:00, because 11:00 is
                        // not before the end 11:00.
                        if (timeSlot.StartTime >= endTime)
                        {
                            eventSectionViewModels.Add(new EventSectionViewModel(eventTimeslotDisplayViewModels, startTime, endTime));
                            eventTimeslotDisplayViewModels = new();
                            startTime = timeSlot.StartTime;
                            endTime = timeSlot.DisplayEndTime;
                        }
                        // Each display model receives the section's start time, not its own slot's
                        // start.
                        eventTimeslotDisplayViewModels.Add(new EventTimeslotDisplayViewModel(viewModel, timeSlot, startTime, calendarFilterViewModel));

                        if (endTime < timeSlot.DisplayEndTime)
                        {
                            endTime = timeSlot.DisplayEndTime;
                        }
                    }
                }
                // The last open section is closed only here, after the loop.
                if (eventTimeslotDisplayViewModels.Any())
                {
                    eventSectionViewModels.Add(new EventSectionViewModel(eventTimeslotDisplayViewModels, startTime, endTime));
                }
            }
            return eventSectionViewModels;
        }
    }
}
