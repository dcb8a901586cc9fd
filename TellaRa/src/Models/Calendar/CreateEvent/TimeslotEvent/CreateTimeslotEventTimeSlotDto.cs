/*
 * One time slot in a time-slot event request; the constructor sets the id and times, and the
 * primary resource is set afterwards.
 */
using System;

namespace TellaRa.Models.Calendar.CreateEvent.TimeslotEvent
{
    public class CreateTimeslotEventTimeSlotDto
    {
        public CreateTimeslotEventTimeSlotDto(long?id, DateTime startDateTime, DateTime endDateTime)
        {
            Id = id;
            StartDate = startDateTime;
            EndDate = endDateTime;
        }
        
        public long? Id { get; set; }
        public long? PrimaryResourceId { get; set; }
        public string PrimaryResourceText { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
