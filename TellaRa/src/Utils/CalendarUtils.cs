using System;
using TellaRa.Models.Calendar.Event;
using TellaRa.ViewModels.Calendar.Resource;

namespace TellaRa.Utils
{
    /// <summary>
    /// Rules for placing an event on a calendar day, and the event's location text. The four date
    /// checks split the events that touch a day: running through it, starting on it, ending on it,
    /// or lying wholly on it.
    /// </summary>
    public static class CalendarUtils
    {
        /// <summary>
        /// The event started before the date and ends after it, so it covers the whole day.
        /// </summary>
        public static bool EventIsWithinDate(this DateTime date, DateTime startDate, DateTime endDate)
        {
            return startDate.Date < date.Date && endDate.Date > date.Date;
        }

        public static bool EventStartOnDateAndEndsAfter(this DateTime date, DateTime startDate, DateTime endDate)
        {
            return startDate.Date == date.Date && endDate.Date > date.Date;
        }

        public static bool EventEndOnDateButStartBefore(this DateTime date, DateTime startDate, DateTime endDate)
        {
            return startDate.Date < date.Date && endDate.Date == date.Date;
        }

        public static bool EventStartAndEndsOnDate(this DateTime date, DateTime startDate, DateTime endDate)
        {
            return startDate.Date == date.Date && endDate.Date == date.Date;
        }

        /// <summary>
        /// True when part of the event lies before the given hour of a day: it starts before that
        /// hour, or it runs on past midnight into the early hours of a later day.
        /// </summary>
        public static bool EventIsRunningBeforeHour(int hour, DateTime startDate, DateTime endDate)
        {
            return startDate.TimeOfDay < TimeSpan.FromHours(hour) || endDate.Date > startDate.Date;
        }

        /// <summary>
        /// The location shown for an event: the primary resource's name, else the event's free text.
        /// </summary>
        public static string ResolveLocation(ResourceViewModel primaryResource, EventBaseClass eventDto)
        {
            return !string.IsNullOrEmpty(primaryResource?.Name)
                ? primaryResource.Name
                : eventDto?.PrimaryResourceText ?? string.Empty;
        }
    }
}
