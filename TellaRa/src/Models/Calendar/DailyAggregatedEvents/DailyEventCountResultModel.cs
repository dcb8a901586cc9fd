/*
 * Holds the event count for one date.
 */
using System;

namespace TellaRa.Models.Calendar.DailyAggregatedEvents
{
    public class DailyEventCountResultModel
    {
        public DateTime Date { get; set; }
        public int Count { get; set; }
    }
}
