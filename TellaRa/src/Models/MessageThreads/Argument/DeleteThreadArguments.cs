
/*
 * Collects thread ids, subscription ids and an optional common inbox id for deleting threads.
 */
namespace TellaRa.Models.MessageThreads.Argument;

public class DeleteThreadArguments
{
    public DeleteThreadArguments(params long[] threadId) => ThreadIds = threadId;

    public long[] SubscriptionIds { get; set; }

    public long[] ThreadIds { get; set; }

    public long? CommonInboxId { get; set; }
};
