namespace TellaRa.Models.MessageThreads.Messages
{
    /// <summary>
    /// Response for a deleted message.
    /// </summary>
    public class DeleteMessageDto
    {
        /// <summary>
        /// Time the message got deleted
        /// </summary>
        public DateTime DeletedAt { get; set; }
    }
}
