/*
 * Marks subscriptions as read or unread. The ids and the flag are private properties, so
 * ToApiObject builds the anonymous payload instead. It maps IsRead true to the Read status string
 * and false to Unread through SubscriptionStatusHelper.
 */
using System.Collections.Generic;
using TellaRa.Enums;

namespace TellaRa.Models.MessageThreads.Argument
{
    public class UpdateMessageThreadsSubscriptionStatusRequest
    {
        public UpdateMessageThreadsSubscriptionStatusRequest(List<long> subscriptionIds, bool isRead)
        {
            SubscriptionIds = subscriptionIds;
            IsRead = isRead;
        }

        private List<long> SubscriptionIds { get; set; }
        private bool IsRead { get; set; }

        public object ToApiObject()
        {
            return new
            {
                subscriptionIds = SubscriptionIds,
                newSubscriptionStatus = SubscriptionStatusHelper.ToApiString(IsRead ? SubscriptionStatus.Read : SubscriptionStatus.Unread)
            };
        }
    }
}
