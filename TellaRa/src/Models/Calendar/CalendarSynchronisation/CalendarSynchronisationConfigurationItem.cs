/*
 * Describes one stored calendar feed configuration: ids, week and year feed strings, a weekly
 * flag, filters and a status.
 */
using System.Collections.Generic;
namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class CalendarSynchronisationConfigurationItem
    {
        public int InstitutionProfileId { get; set; }
        public int Id { get; set; }
        public int Calendarfeedconfigurationid { get; set; }
        public int OwnerId { get; set; }
        public int RegardingId { get; set; }
        public string OneWeekFeed { get; set; }
        public string OneYearFeed { get; set; }
        public bool Weekly { get; set; }
        /// <summary>
        /// Event type filters arrive as plain strings, unlike the request models, which hold
        /// EventType values.
        /// </summary>
        public List<string> Filters { get; set; }
        public string feedStatus { get; set; }
    }
}
