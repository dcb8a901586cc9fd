/*
 * Start and end time of one slot index within a time slot.
 */
using System;

namespace TellaRa.Models.Calendar
{
    public class TimeSlotIndex
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }
}
