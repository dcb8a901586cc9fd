/*
 * Builds the query for fetching calendar events from profile ids, resource ids, a time window and
 * a set of event types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar
{
    public class GetEventsParameters
    {
        public GetEventsParameters(IEnumerable<long> instProfileIds, long[] resourceIds, DateTime startTime, DateTime endTime, IEnumerable<EventType> eventTypes)
        {
            InstProfileIds = instProfileIds;
            ResourceIds = resourceIds;
            Start = startTime;
            End = endTime;
            // Each enum value is mapped through ToEventTypeString. A null eventTypes leaves
            // SpecificTypes null rather than an empty array.
            var array = eventTypes?.Select(x => x.ToEventTypeString()).ToArray();
            SpecificTypes = array;
        }

        public IEnumerable<long> InstProfileIds { get; set; }

        public long[] ResourceIds { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string[] SpecificTypes { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null unless assigned afterwards.
        /// </summary>
        public string[] SchoolCalendarInstitutionCodes { get; set; }
    }
}
