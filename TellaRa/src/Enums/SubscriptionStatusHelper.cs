/*
 * Turns Read or Unread into the API strings "Read" and "Unread" by scanning the dictionary by
 * value, and returns null for any other status. Unlike the other maps in this document, these keys
 * start with a capital letter.
 */
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Enums
{
    public static class SubscriptionStatusHelper
    {
        public static string ToApiString(this SubscriptionStatus subscriptionStatus)
        {
            if (!SubscriptionStatusDictionary.ContainsValue(subscriptionStatus))
            {
                return null;
            }
            return SubscriptionStatusDictionary.FirstOrDefault(x => x.Value == subscriptionStatus).Key;
        }
        
        private static Dictionary<string, SubscriptionStatus> SubscriptionStatusDictionary = new Dictionary<string, SubscriptionStatus>
        {
            { "Read", SubscriptionStatus.Read},
            { "Unread", SubscriptionStatus.Unread}
        };
    }
}
