/*
 * Builds a landscape calendar grid with one row per day from a start date, each row holding one
 * cell per displayed entity, capped at six. The constructor fixes the date range and builds the
 * day rows from the filter's display entities. LoadData then fetches events, birthdays and
 * notifications for that range and places them into each day-entity cell. CalculateEntities
 * replaces the rows with new ones, so events set earlier go with the old rows until LoadData runs
 * again. The computed properties read the filled grid for layout and headers.
 */
using TellaRa.Utils;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.ViewModels.Calendar.Birthday;
using TellaRa.ViewModels.Calendar.CalendarOverview;
using TellaRa.ViewModels.Calendar.CalendarOverview.Landscape;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.ViewModels.Calendar.Lesson;
using TellaRa.ViewModels.common;
using TellaRa.ViewModels.Notification;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarLandscapeViewModel
    {
        private DateTime _selectedDateInOverview;
        private CalendarFilterViewModel _calendarFilterViewModel;

        /// <summary>
        /// Cap on entity cells per day: once cells are built for every entity, only the first six
        /// in enumeration order are kept.
        /// </summary>
        public const int MAXIMUM_COLUMN_SHOW = 6;

        public CalendarLandscapeViewModel(DateTime startTime, CalendarFilterViewModel calendarFilterViewModel,
            DateTime selectedDateInOverview, int stepInDays)
        {
            CreateCalendarLandscapeViewModel(startTime, calendarFilterViewModel, selectedDateInOverview, stepInDays);
        }

        private void CreateCalendarLandscapeViewModel(DateTime startTime, CalendarFilterViewModel filters, DateTime selectedDateInOverview, int stepInDays)
        {
            StartDateOfList = startTime.Date;
            _calendarFilterViewModel = filters;
            // With stepInDays 7 this is the end of the day six days after the start, giving seven
            // day rows. The row loop stops before this value, so a stepInDays of 0 or less yields
            // no rows.
            EndDateOfList = DateUtils.GetEndOfDate(StartDateOfList.AddDays(stepInDays - 1));

            EventViewDateViewModels = new List<EventsForDateViewModel>();
            _selectedDateInOverview = selectedDateInOverview;
            // The rows are built at once, so the grid exists before LoadData fills it.
            CalculateEntities(_calendarFilterViewModel.GetDisplayEntities());
        }

        /// <summary>
        /// Fetches events for the current range, prepares the popup menu, reads notifications, then
        /// fills the existing rows. The rows must already match the range, because filling walks
        /// EventViewDateViewModels rather than the fetched dates.
        /// </summary>
        public async Task LoadData(CancellationToken ctoken = default)
        {
            var events = await CalendarMainViewModel.FetchData(_calendarFilterViewModel, StartDateOfList, EndDateOfList, null, ctoken);
            await CalendarMainViewModel.InitCalendarPopUpMenu();
            var notificationList = await NotificationDataManager.Instance.GetCalendarViewModel(null) ;
            SetDataLandscapeViewModel(events.Events.ToList(), events.Birthdays.ToList(), notificationList);
        }

        public void CalculateEntities()
        {
            CalculateEntities(_calendarFilterViewModel.GetDisplayEntities());
        }

      

        private void CalculateEntities(IEnumerable<EventBelongToViewModel> entities)
        {
            var dateTime = StartDateOfList;
            EventViewDateViewModels.Clear();
            
            while (dateTime < EndDateOfList)
            {
                var eventListInDate = new List<EventsForEntityViewModel>();
                foreach (var entity in entities)
                {
                    var eventForEntityVm = new EventsForEntityViewModel(dateTime, entity);
                    eventListInDate.Add(eventForEntityVm);
                }
                // Cells beyond the cap are dropped after they are created, not skipped.
                eventListInDate = eventListInDate.Take(MAXIMUM_COLUMN_SHOW).ToList();

                // A row is marked selected when CompareDates returns 0 for it and the date chosen
                // in the overview.
                EventViewDateViewModels.Add(new EventsForDateViewModel(eventListInDate, dateTime,
                    DateUtils.CompareDates(dateTime, _selectedDateInOverview) == 0));
                dateTime = dateTime.AddDays(1);
            }
        }

        private void SetDataLandscapeViewModel(List<BaseEventViewModel> baseEventViewModels,
            List<BirthdayViewModel> birthdays, NotificationCalendarListViewModel notificationList)
        {
            var landscapeEntities = _calendarFilterViewModel.GetDisplayEntities().ToArray();

            if (notificationList is not null)
            {
                // Red dots are only recomputed when the changed list has items. An empty or null
                // list leaves each lesson's ShowRedDotIcon as it was.
                if (notificationList.SubstituteAddedOrLessonNoteChangedList.Any())
                {
                    var lessonChangedList =
                        notificationList.SubstituteAddedOrLessonNoteChangedList.Select(item => item.EventId ?? 0).ToList();
                    foreach (var lesson in baseEventViewModels.OfType<LessonOverviewViewModel>())
                    {
                        lesson.ShowRedDotIcon = lessonChangedList.Any(id => id == lesson.EventId);
                    }
                }
            }

            foreach (var eventDate in EventViewDateViewModels)
            {
                var date = eventDate.Date;
                // Birthdays are matched on this year's birthday date, so the birth year is
                // ignored.
                var birthdayListInDate = birthdays.Where(x => (DateUtils.CompareOnlyDates(x.BirthdayOfThisYear, date)) == 0).ToList();
                foreach (var entity in eventDate.EventsForEntities)
                {
                    var baseEventInDate = baseEventViewModels.Where(baseEvent =>
                    {
                        // An event goes into a cell when it appears on the row's date and either
                        // belongs to the cell's entity or is a conversation whose timeslot answers
                        // concern that profile.
                        var appearsInDate = baseEvent.WillAppearInDate(date, landscapeEntities);
                        var belongsToEntity = entity.BelongToEntityViewModel.Entity.BelongToEvent(baseEvent);

                        //single conversations and couple conversations display only for the individuals.
                        var displayCoupleConversation = false;
                        if (entity.BelongToEntityViewModel.Entity is ProfileLandscapeEntityViewModel
                            or ProfileRecipientViewModel)
                        {
                            if (baseEvent is ConversationMeetingViewModel conversations)
                            {
                                // A recipient profile contributes its single institution profile
                                // id, or -1 when the cast fails or the id is missing.
                                var instProfileIds = entity.BelongToEntityViewModel.Entity is
                                    ProfileLandscapeEntityViewModel profileLandscapeEntity
                                    ? profileLandscapeEntity.InstProfileIds
                                    : new List<long> { (entity.BelongToEntityViewModel.Entity as ProfileRecipientViewModel)?.InstitutionProfileId ?? -1 };

                                // Any null timeslots, answers, id list or concerning profile
                                // counts as no match rather than throwing.
                                displayCoupleConversation = conversations.Timeslots?.Any(timeslot => timeslot.Answers?.Any(a => instProfileIds?.Any(instId => instId == a.ConcerningProfile?.InstitutionProfileId) ?? false) ?? false) ?? false;
                            }
                        }
                        return appearsInDate && (belongsToEntity || displayCoupleConversation);
                    }).ToList();
                    var birthdaysInDate = birthdayListInDate.Where(bd => entity.BelongToEntityViewModel.Entity.BelongToBirthdayEvent(bd)).ToList();
                    entity.SetEvents(baseEventInDate, birthdaysInDate, _calendarFilterViewModel);
                }
            }
        }

        public List<EventsForDateViewModel> EventViewDateViewModels { get; set; }
        public DateTime StartDateOfList { get; set; }
        public DateTime EndDateOfList { get; set; }

        /// <summary>
        /// The translated label and the ISO week number of the start date, joined by a space.
        /// </summary>
        public string WeeknumberText => "CALENDAR_WEEK_TEXT".Translate() + " " + WeekNumber;
        
        public int WeekNumber => StartDateOfList.Iso8601WeekOfYear();
        /// <summary>
        /// Month and year texts use the DateUtils.Dk culture.
        /// </summary>
        public string StartDateMonthText => StartDateOfList.ToString("MMM", DateUtils.Dk);
        public string StartDateYearText => StartDateOfList.ToString("yyyy", DateUtils.Dk);

        /// <summary>
        /// Largest count of all-day events plus birthdays in any single cell. For example, a cell
        /// with 2 all-day events and 1 birthday gives 3. An empty grid or a row with no cells
        /// counts as 0.
        /// </summary>
        public int MaximumNumberOfAllDayEventsIn1Day
        {
            get
            {
                if (EventViewDateViewModels.Any())
                {
                    return EventViewDateViewModels.Max(ev =>
                    {
                        if (ev.EventsForEntities.Any())
                        {
                            return ev.EventsForEntities.Max(x => x.AllDayEventViewModelList.Count + x.Birthdays.Count);
                        }
                        return 0;
                    });
                }
                return 0;
            }
        }

        /// <summary>
        /// Null-tolerant at every level: any null row, cell or list counts as having no all-day
        /// entries.
        /// </summary>
        public bool HasAnyAllDayEvents =>
            EventViewDateViewModels?.Any(ev => ev?.EventsForEntities?.Any(x => x?.AllDayEventViewModelList?.Any() == true || x?.Birthdays?.Any() == true) == true) == true;

        public bool HasAnyEventsBefore8
        {
            // A section starting at 7:45 counts here, but one starting at 8:00 does not.
            get { return EventViewDateViewModels.Any(x => x.EventsForEntities.Any(efe => efe.EventSectionViewModelList.Any(esv => esv.StartTime.Hour < 8))); }
        }
    }
}
