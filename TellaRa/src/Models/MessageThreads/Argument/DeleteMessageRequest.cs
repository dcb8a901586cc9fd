
/*
 * Names one message by its string id and its thread id.
 */
namespace TellaRa.Models.MessageThreads.Argument
{
    public class DeleteMessageRequest
    {
        public string MessageId { get; set; }

        public long ThreadId { get; set; }
    }
}
