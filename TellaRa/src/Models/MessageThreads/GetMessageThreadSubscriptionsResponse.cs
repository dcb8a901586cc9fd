/*
 * Wraps one page of thread subscriptions together with the response status.
 */
using TellaRa.Models.Web;

namespace TellaRa.Models.MessageThreads;

public class GetMessageThreadSubscriptionsResponse
{
    public WebResponseStatus Status { get; set; }

    public MessageThreadSubscriptionList Data { get; set; }
}
