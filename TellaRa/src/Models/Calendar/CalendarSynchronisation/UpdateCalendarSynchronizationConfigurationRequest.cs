/*
 * Request to change the event type filters of an existing calendar feed configuration.
 */
using TellaRa.Enums.Calendar;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class UpdateCalendarSynchronizationConfigurationRequest
    {
        public List<EventType> Filters { get; set; }
        public long CalendarFeedConfigurationId { get; set; }

        /// <summary>
        /// Sends the configuration id and Filters as strings via ToEventTypeString; a null Filters
        /// throws in Select.
        /// </summary>
        public object ToApiObject()
        {
            return new
            {
                this.CalendarFeedConfigurationId,
                Filters = this.Filters.Select(x => x.ToEventTypeString()).ToArray()
            };
        }
    }
}
