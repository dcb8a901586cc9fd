/*
 * Lighter event model for lists: an attachment flag instead of files, a simple lesson and
 * time-slot summary, vacation counts and creator ids.
 */
using System.Collections.Generic;
using TellaRa.DTOs.Calendar.Vacation;
namespace TellaRa.Models.Calendar.Event
{
    public class EventSimpleDto : EventBaseClass
    {
        public bool? HasAttachments { get; set; }
        public LessonSimple Lesson { get; set; }
        public List<VacationRegistrationChildrenCountByDates> VacationChildrenCountByDates { get; set; }
        public string CreatorAulaName { get; set; }
        public long? CreatorProfileId { get; set; }
        public long? CreatorInstProfileId { get; set; }
        public TimeslotEventSimpleDto TimeSlot { get; set; }
    }
}
