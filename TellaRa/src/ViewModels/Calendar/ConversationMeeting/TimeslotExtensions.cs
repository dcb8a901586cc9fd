using System.Collections.Generic;
using System.Linq;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    public static class TimeslotExtensions
    {
        /// <summary>
        /// Mutates and returns the same list. Replaced slots move to the end in newTimeslots order;
        /// null entries already in the list are kept.
        /// </summary>
        public static List<TimeslotInDate> UpdateTimeslotInDates(this List<TimeslotInDate> timeslotInDates, List<TimeslotInDate> newTimeslots)
        {
            // Remove timeslots that are replaced by the new list
            timeslotInDates.RemoveAll(tsd => newTimeslots.Any(ts => tsd != null && tsd.Id == ts.Id));

            // Add all timeslots from the new list
            timeslotInDates.AddRange(newTimeslots);

            // Returned for chaining; callers need not reassign.
            return timeslotInDates;
        }
    }
}
