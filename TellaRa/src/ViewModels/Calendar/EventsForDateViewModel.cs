/*
 * Groups the per-entity event lists for one calendar day and tracks whether that day is the
 * selected one.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Services.Singleton;
using TellaRa.Utils;

namespace TellaRa.ViewModels.Calendar
{
    public class EventsForDateViewModel
    {
        public bool IsSelectedDate { get; private set; }
        public List<EventsForEntityViewModel> EventsForEntities { get; set; }
        public DateTime Date;

        public bool HasAnyEvents => EventsForEntities.Any(arg => arg.HasAnyEvents);

        public EventsForDateViewModel(List<EventsForEntityViewModel> eventsForEntities, DateTime dateTime, bool isSelectedDate)
        {
            Date = dateTime;
            this.EventsForEntities = eventsForEntities;
            IsSelectedDate = isSelectedDate;
        }
        public EventsForDateViewModel() { }

        /// <summary>
        /// Stores the flag as whether DateUtils.CompareDates returns 0 for this day and the
        /// selected date, then returns it so callers can react to the new value.
        /// </summary>
        public bool UpdateIsSelected(DateTime selectedDate)
        {
            IsSelectedDate = DateUtils.CompareDates(Date, selectedDate) == 0;
            return IsSelectedDate;
        }
    }
}
