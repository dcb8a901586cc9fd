/*
 * Request to create a calendar feed configuration for a profile.
 */
using TellaRa.Enums.Calendar;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class CreateCalendarSynchronizationConfigurationRequest
    {
        public List<EventType> Filters { get; set; }
        public bool Weekly { get; set; }
        public long InstitutionProfileId { get; set; }

        /// <summary>
        /// Builds an anonymous object with the profile id, Weekly, and Filters mapped to strings by
        /// ToEventTypeString; Filters must not be null, or Select throws.
        /// </summary>
        public object ToApiObject()
        {
            return new
            {
                InstitutionProfileId,
                this.Weekly,
                Filters = this.Filters.Select(x => x.ToEventTypeString()).ToArray()
            };
        }
    }
}
