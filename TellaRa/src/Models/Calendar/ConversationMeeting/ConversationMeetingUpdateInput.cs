/*
 * Names the event and the child for a conversation meeting update.
 */
namespace TellaRa.Models.Calendar.ConversationMeeting
{
    public class ConversationMeetingUpdateInput
    {
        public long EventId { get; set; }
        public long ChildId { get; set; }
    }
}
