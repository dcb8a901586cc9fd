/*
 * Carries the marked flag and thread ids, both required by the constructor, while SubscriptionIds
 * and CommonInboxId stay null unless assigned afterwards.
 */
using TellaRa.Services.Singleton;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class MarkThreadsRequest : IMessagingRequestRequireOwner
    {
        public MarkThreadsRequest(bool marked, long[] threadIds)
        {
            Marked = marked;
            ThreadIds = threadIds;
        }

        public bool Marked { get; set; }

        public long[] ThreadIds { get; set; }

        public long[] SubscriptionIds { get; set; }

        public long? CommonInboxId { get; set; }
    }
}
