/*
 * Pairs a child's numeric id with its display name.
 */
namespace TellaRa.Models.MessageThreads
{
    public class MessageThreadSubscriptionRelatedChild
    {
        public long Id { get; set; }

        public string DisplayName { get; set; }
    }
}
