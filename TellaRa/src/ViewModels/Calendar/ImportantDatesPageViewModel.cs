/*
 * Builds up to ten upcoming important-date entries for display. The top dates come from the
 * calendar service and are laid out over consecutive short date windows using the portrait
 * calendar calculation with no birthdays. Each resulting portrait entry is wrapped in
 * ImportantDatesViewModel, which formats the day number, short month name, time range and an
 * accessibility string.
 */
using TellaRa.Enums.Calendar;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Birthday;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar
{
    public class ImportantDatesPageViewModel
    {
        private readonly ICalendarServiceManager _calendarServiceManager;

        private readonly CalendarFilterViewModel _calendarFilterViewModel;

        /// <summary>
        /// The service manager can be supplied from outside; otherwise a new CalendarServiceManager
        /// is created. The filter always starts with its default settings.
        /// </summary>
        public ImportantDatesPageViewModel(ICalendarServiceManager calendarServiceManager = null)
        {
            _calendarFilterViewModel = new CalendarFilterViewModel();
            _calendarServiceManager = calendarServiceManager ?? new CalendarServiceManager();
        }

        public static string NO_DATA_TEXT =>
            "CALENDAR_IMPORTANT_DATES_EMPTY_DATA".Translate();

        public async Task<List<ImportantDatesViewModel>> FetchImportantDates()
        {
            // At most ten items are requested; a null or empty result returns an empty list
            // without scanning any dates.
            var items = await _calendarServiceManager.GetTopImportantDates(10);
            if (items == null || !items.Any())
            {
                return new List<ImportantDatesViewModel>();
            }
           
            // For some reason it keeps showing all IP if not specify the days.
            var today = DateTime.Now.Date;

            // Scans forward from today in two-day windows for up to three months, stopping once
            // ten entries are collected. Each window starts on the previous end date, which that
            // window leaves out, so no day is shared by two adjacent windows.
            var fromDate = today;
            // Starting on the 1st, the windows run 1st to 3rd, 3rd to 5th and so on until ten
            // entries are collected or the start passes three months ahead.
            var endDate = today.AddMonths(3);

            var items2 = new List<EventPortraitViewModel>();
            // The count is checked only between windows, so one window may push the total above
            // ten.
            while (items2.Count < 10 && fromDate <= endDate)
            {
                var toDate = fromDate.AddDays(2);
                var model = CalendarViewPortraitViewModel.CalculatePortraitModelFromEvents(
                    items,
                    new List<BirthdayViewModel>(),
                    fromDate,
                    toDate,
                    _calendarFilterViewModel,
                    false);
                // Entries are ordered by timeslot start within each window, and windows are added
                // in date order, so the overall list runs chronologically.
                var filteredItems = model.SelectMany(x => x.EventPortraitViewModels).OrderBy(x => x.TimeslotDisplayViewModel.Timeslot.StartTime);
                items2.AddRange(filteredItems);
                fromDate = toDate;
            }

            // Take(10) trims any surplus added by the last window.
            return items2.Take(10).Select(x => new ImportantDatesViewModel(x)).ToList();
        }
    }

    public class ImportantDatesViewModel
    {
        public ImportantDatesViewModel()
        {
        }

        /// <summary>
        /// AllDay comes from the portrait entry's layout type, not from the event's own flag.
        /// </summary>
        public ImportantDatesViewModel(EventPortraitViewModel item)
        {
            var eventItem = item.TimeslotDisplayViewModel;
            Id = eventItem.BaseEventViewModel.EventId;
            StartDateTime = eventItem.Timeslot.StartTime;
            EndDateTime = eventItem.Timeslot.EndTime;
            Title = eventItem.BaseEventViewModel.Title;
            Type = eventItem.BaseEventViewModel.Type;
            AllDay = item.Type == EventPortraitType.AllDay;
            RelationsImages = item.TimeslotDisplayViewModel.GetRelationsImages();
        }

        public long Id { get; set; }
        public DateTime EndDateTime { get; set; }
        public DateTime StartDateTime { get; set; }
        public string Title { get; set; }
        public EventType Type { get; set; }
        public string InstitutionName { get; set; }
        public int DateNumber => StartDateTime.Day;
        public string DateMonth => CreateReadableDateMonth(StartDateTime);
        public string EventTitle => Title;
        public string EventClock => CreateReadbleTimeSlot(StartDateTime, EndDateTime);
        public bool AllDay { get; set; }
        public List<ImageViewModel> RelationsImages { get; }

        /// <summary>
        /// Create content line for clock start and end.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public string CreateReadbleTimeSlot(DateTime startDate, DateTime endDate)
        {
            // All-day entries show the shared all-day label instead of a time range.
            if (AllDay)
            {
                return EventTimeslotDisplayViewModel.AllDayLabelText;
            }
            // The translated prefix is followed by a space and then the start and end times joined
            // by " - ".
            var content = new StringBuilder("CALENDAR_IMPORTANT_DATES_SHORT_FOR_CLOCK".Translate());
            content.Append(" ");
            content.Append(DateUtils.GetTime(startDate));
            content.Append(" - ");
            content.Append(DateUtils.GetTime(endDate));
            return content.ToString();
        }

        /// <summary>
        /// Make sure that the date is formated to danish date ony.
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <returns></returns>
        public string CreateReadableDateMonth(DateTime startDateTime)
        {
            // The month is abbreviated with the DateUtils.Dk culture; trailing periods are trimmed
            // and the result is uppercased.
            var value = startDateTime.ToString("MMM", DateUtils.Dk);
            return value.TrimEnd('.').ToUpper();
        }

        /// <summary>
        /// Joins the day number, month, title and time text into one sentence, adding a period
        /// after the month.
        /// </summary>
        public string AccessibilityString => DateNumber.ToString() + " " + DateMonth + ". " + EventTitle + " " + EventClock;
    }
}
