/*
 * Request to answer a simple event for a profile, with an optional invitee, an occurrence and
 * participant counts.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.RespondEvent
{
    public class RespondSimpleEventRequest
    {
        /// <summary>
        /// Defaults to Accepted, so a request built without setting this field accepts the event.
        /// </summary>
        public ResponseType ResponseType { get; set; } = ResponseType.Accepted;

        public long EventId { get; set; }

        public long InstitutionProfileId { get; set; }

        public long? InvitedInstProfileId { get; set; }

        public string OccurrenceDateTime { get; set; }

        public int? NumberOfAdultParticipants { get; set; }

        public int? NumberOfChildParticipants { get; set; }
    }
}
