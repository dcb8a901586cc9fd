/*
 * Sends two signals without arguments on separate keys: one when the main tab changes and one when
 * the order of the tab bar changes. Subscribe and Send infer object as the sender type, which
 * matches the object in Unsubscribe. Unsubscribe drops both of a subscriber's registrations in one
 * call.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The main tab changed, or the user reordered the bottom bar's tabs.
    /// </summary>
    public static class TabChangeMessagingCenter
    {
        private const string TabChangedKey = "TabChangedKey";
        private const string TabBarOrderChangedKey = "TabBarOrderChangedKey";

        public static void SubscribeTabChange(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe(subscriber, TabChangedKey, action);
        }

        public static void NotifyTabDidChange(object sender)
        {
            MessagingCenter.Send(sender, TabChangedKey);
        }

        public static void SubscribeTabBarOrderChange(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe(subscriber, TabBarOrderChangedKey, action);
        }

        public static void NotifyTabBarOrderDidChange(object sender)
        {
            MessagingCenter.Send(sender, TabBarOrderChangedKey);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object>(subscriber, TabChangedKey);
            MessagingCenter.Unsubscribe<object>(subscriber, TabBarOrderChangedKey);
        }
    }
}
