using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The children or institutions chosen in the profile filter bar changed, so every module
    /// reloads for the new choice.
    /// </summary>
    public static class FilterProfileBarMessagingCenter
    {
        private const string Key = "FilterProfileBarMessagingCenter";

        public static void Subscribe(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe(subscriber, Key, action);
        }

        public static void Subscribe<TSender>(object subscriber, Action<TSender> action) where TSender : class
        {
            MessagingCenter.Subscribe(subscriber, Key, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object>(subscriber, Key);
        }

        public static void NotifyFilterProfileChanged(object sender)
        {
            MessagingCenter.Send(sender, Key);
        }
    }
}
