/*
 * Request body for a time-slot event: the slots plus meeting length, break length, meetings
 * between breaks and the per-slot participant limit.
 */
namespace TellaRa.Models.Calendar.CreateEvent.TimeslotEvent
{
    public class CreateTimeslotEventRequest : CreateBaseEventRequest
    {
        public CreateTimeslotEventTimeSlotDto[] TimeSlots { get; set; }
        public int BreakLength { get; set; }
        public int MeetingDuration { get; set; }
        public bool ChildRequired { get; set; }
        public int MeetingsBetweenBreaks { get; set; }
        public bool AddToInstitutionCalendar { get; set; }
        public int? NumberOfParticipantsPerTimeSlot { get; set; }
    }
}
