/*
 * Carries an invitee's id and response type together with optional adult and child participant
 * counts.
 */
using TellaRa.Enums.Calendar;

namespace TellaRa.ViewModels.Calendar.Details
{
    public class InviteesWithParticipantCount
    {
        public long Id { get; set; }
        public int? NumberOfAdultParticipants { get; set; }
        public int? NumberOfChildParticipants { get; set; }
        public ResponseType ResponseType { get; set; }
    }
}
