/*
 * A page of thread subscriptions, with its page number, bundle id and whether more pages exist.
 */
namespace TellaRa.Models.MessageThreads;

public class MessageThreadSubscriptionList
{
    public MessageThreadSubscriptionList()
    {
        // Starts empty rather than null, so enumerating a fresh instance does not throw.
        Threads = new List<MessageThreadSubscription>();
    }

    public List<MessageThreadSubscription> Threads { get; set; }

    public int Page { get; set; }

    public long BundleId { get; set; }

    public bool MoreMessagesExist { get; set; }
}
