/*
 * Wraps the event type names returned for a portal role.
 */
using TellaRa.Enums.Calendar;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class GetEventTypesByPortalRoleResultModel
    {
        public List<string> EventTypes { get; set; }

        /// <summary>
        /// Converts each name with ToEventTypeEnum into a new list; EventTypes must not be null.
        /// </summary>
        public List<EventType> ToEventTypeList()
        {
            return EventTypes.Select(x => x.ToEventTypeEnum()).ToList();
        }
    }
}
