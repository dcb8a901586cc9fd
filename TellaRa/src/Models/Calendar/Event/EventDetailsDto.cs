/*
 * Full event details: extends EventBaseClass with attachments, invitees, co-organizers, group-home
 * invitations, a rich-text description, lesson, creator, vacation registration and time-slot data.
 */
using System;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.Models.Common.Api.Files.Result;
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.Event
{
    public class EventDetailsDto : EventBaseClass
    {
        public List<AulaFileResultDto> Attachments { get; set; }
        public List<EventProfile> Invitees { get; set; }
        public IEnumerable<EventProfile> CoOrganizers { get; set; }
        public IEnumerable<InvitedGroupHome> InvitedGroupHomeChildren { get; set; }
        /// <summary>
        /// Description is a rich-text wrapper here, while the create requests send a plain string.
        /// </summary>
        public RichTextWrapperDto Description { get; set; }
        public Lesson Lesson { get; set; }
        public EventDetailsCreatorDto Creator { get; set; }
        public VacationRegistrationDetailsResultDto VacationRegistration { get; set; }
        public TimeslotEventDto TimeSlot { get; set; }
        
        /// <summary>
        /// Defaults to true, so a payload without this key leaves it true.
        /// </summary>
        public bool? CanEditStartDate { get; set; } = true;
        public bool? CanAnswerForSeries { get; set; }
        public bool DoRequestNumberOfParticipants { get; set; }
        public DateTime? LastReminderDateTime { get; set; }
    }
}
