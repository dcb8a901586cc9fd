/*
 * Asks for daily event counts of one group between Start and End.
 */
using System;

namespace TellaRa.Models.Calendar.DailyAggregatedEvents
{
    public class DailyGroupEventCountRequestModel
    {
        public long GroupId { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
