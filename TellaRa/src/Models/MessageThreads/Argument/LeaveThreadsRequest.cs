
/*
 * Lists subscription ids for leaving several threads in one request.
 */
namespace TellaRa.Models.MessageThreads.Argument;

public class LeaveThreadsRequest
{
    public long[] SubscriptionIds { get; set; }
}
