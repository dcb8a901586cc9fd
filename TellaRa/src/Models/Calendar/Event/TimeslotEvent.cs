/*
 * Time-slot settings for events: a shared ChildRequired flag, a full form with break and meeting
 * rules and slots, and a list form with simple slots.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.Event
{
    public class BaseTimeslotEventDto
    {
        /// <summary>
        /// Nullable, so a missing value stays null instead of false.
        /// </summary>
        public bool? ChildRequired { get; set; }
    }

    public class TimeslotEventDto : BaseTimeslotEventDto
    {
        public int? MeetingsBetweenBreaks { get; set; }
        public int? BreakLength { get; set; }
        public int? MeetingDuration { get; set; }
        public bool CanUpdateResponseToEvent { get; set; }
        public IEnumerable<TimeSlot> TimeSlots { get; set; }
        public int? NumberOfParticipantsPerTimeSlot { get; set; }
    }

    public class TimeslotEventSimpleDto : BaseTimeslotEventDto
    {
        public IEnumerable<TimeSlotSimpleDto> TimeSlots { get; set; }
    }
}
