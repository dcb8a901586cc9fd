/*
 * Identifies one slot index to delete, with an optional id of the profile it concerns.
 */
namespace TellaRa.Models.Calendar.RespondEvent
{
    public class DeleteTimeslotRequest
    {
        public long EventId { get; set; }

        public long TimeSlotId { get; set; }

        public int TimeSlotIndex { get; set; }

        public int? ConcerningInstitutionProfileId { get; set; }
    }
}
