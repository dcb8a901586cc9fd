/*
 * Wraps the id of the single thread to leave, required by the constructor but still settable.
 */
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class LeaveThreadArguments : IMessagingRequestRequireOwner
    {
        public LeaveThreadArguments(long threadId)
        {
            ThreadId = threadId;
        }
        public long ThreadId { get; set; }
    }
}
