/*
 * Recurrence settings read back for an event; unlike CreateRepeatingEventRequest, Pattern is a raw
 * string and every numeric and date value is nullable.
 */
using System;

namespace TellaRa.Models.Calendar.Event
{
    public class RepeatingEventDto
    {
        public string Pattern { get; set; }
        public int? OccurenceLimit { get; set; }
        public int? Interval { get; set; }
        public int? DayInMonth { get; set; }
        public DateTime? MaxDate { get; set; }
        public bool[] WeekdayMask { get; set; }
        public DateTime? OriginalStartDateTime { get; set; }
        public DateTime? OriginalEndDateTime { get; set; }
        public DateTime? LastOccurrenceDate { get; set; }
    }
}
