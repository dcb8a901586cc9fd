namespace TellaRa.Models.Calendar
{
    /// <summary>
    /// Reminder text to send for an event.
    /// </summary>
    public class SendEventReminderRequest
    {
        public long EventId { get; set; }

        public string Message { get; set; }
    }
}
