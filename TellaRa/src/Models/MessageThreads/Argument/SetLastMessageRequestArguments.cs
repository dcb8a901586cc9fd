/*
 * Holds the message id, thread id and optional common inbox id for setting a thread's last
 * message. The constructor sets all three, and they stay settable.
 */
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class SetLastMessageRequestArguments : IMessagingRequestRequireOwner
    {
        public SetLastMessageRequestArguments(
            string messageId,
            long threadId,
            long? commonInboxId)
        {
            MessageId = messageId;
            ThreadId = threadId;
            CommonInboxId = commonInboxId;
        }

        public string MessageId { get; set; }

        public long ThreadId { get; set; }

        public long? CommonInboxId { get; set; }
    }
}
