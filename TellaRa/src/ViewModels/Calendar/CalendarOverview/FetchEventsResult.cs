/*
 * Holds the events and birthdays fetched for the calendar overview as two separate sequences.
 */
using TellaRa.ViewModels.Calendar.Birthday;

namespace TellaRa.ViewModels.Calendar.CalendarOverview
{
    public class FetchEventsResult
    {
        public IEnumerable<BaseEventViewModel> Events { get; set; }
        public IEnumerable<BirthdayViewModel> Birthdays { get; set; }
    }
}
