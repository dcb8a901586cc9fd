/*
 * Counts the events of one type name.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.DailyAggregatedEvents
{
    public class AggregatedEventsGroupByType
    {
        public string Type { get; set; }
        /// <summary>
        /// Recomputed from Type by ToEventTypeEnum on every read.
        /// </summary>
        public EventType EventType => Type.ToEventTypeEnum();
        public int Count { get; set; }
    }
}
