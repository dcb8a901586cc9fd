/*
 * Carries the event types chosen in the calendar menu and the only-my-events flag.
 */
using System.Collections.Generic;
using TellaRa.Enums.Calendar;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarMenuFilteringChangeModel
    {
        public List<EventType> ChosenTypes { get; set; }
        public bool ShowOnlyMyEvents { get; set; }
    }
}
