/*
 * Identifies one slot index within an event's time slot, to be blocked.
 */
namespace TellaRa.Models.Calendar.RespondEvent
{
    public class BlockTimeSlotRequest
    {
        public long EventId { get; set; }

        public long TimeSlotId { get; set; }

        public int TimeSlotIndex { get; set; }
    }
}
