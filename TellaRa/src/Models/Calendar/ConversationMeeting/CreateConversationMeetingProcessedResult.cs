/*
 * Returns a created meeting's event id with any resource conflict found.
 */
namespace TellaRa.Models.Calendar.ConversationMeeting
{
    public class CreateConversationMeetingProcessedResult
    {
        public long EventId { get; set; }
        public CalendarResourceConflict ResourceConflict { get; set; }
    }
}
