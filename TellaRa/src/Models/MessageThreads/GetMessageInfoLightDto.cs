using TellaRa.Models.Messages;

namespace TellaRa.Models.MessageThreads
{
    /// <summary>
    /// Light summary of a thread, holding only its latest message.
    /// </summary>
    public class GetMessageInfoLightDto
    {
        public int ThreadId { get; set; }

        public string Subject { get; set; }

        public bool IsSensitive { get; set; }

        // Returns the last message in this thread
        public MessageDto Message { get; set; }
    }
}
