/*
 * Broadcasts a change of institution as its string code on one key. Subscribe, unsubscribe and
 * send all use object as the sender type and string as the argument type, and a subscriber
 * registered with other types would not receive the message.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The institution the user works in was changed; the argument is its code.
    /// </summary>
    public static class InstitutionMessagingCenter
    {
        private const string InstitutionChangedKey = "InstitutionChangedKey";

        public static void SubscribeInstitutionChanged(object subscriber, Action<object, string> action)
        {
            MessagingCenter.Subscribe<object, string>(subscriber, InstitutionChangedKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, string>(subscriber, InstitutionChangedKey);
        }

        public static void NotifyInstitutionChanged(object sender, string institutionCode)
        {
            MessagingCenter.Send<object, string>(sender, InstitutionChangedKey, institutionCode);
        }
    }
}
