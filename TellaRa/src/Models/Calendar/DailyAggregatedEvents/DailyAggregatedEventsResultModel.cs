/*
 * Lists per-type event counts for one date.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.DailyAggregatedEvents
{
    public class DailyAggregatedEventsResultModel
    {
        public DateTime Date { get; set; }
        public List<AggregatedEventsGroupByType> AggregatedEvents { get; set; }
    }
}
