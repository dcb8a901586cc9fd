/*
 * Wraps a push notification that arrives in PushNotificationArguments and sends it on one key to
 * the subscribed screens. Callers pass the raw RemoteNotification, and subscribers read it through
 * Data.
 */
using TellaRa.Models.RemoteNotifications;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Hands a push notification that arrives while the app is open to the screens that refresh on
    /// it.
    /// </summary>
    public static class PushNotificationMessagingCenter
    {
        private const string NotificationWhileAppIsOpenKey = "PushNotificationWhileAppIsOpenKey";

        public static void SubscribeNotificationsWhileAppIsOpen(object subscriber, Action<object, PushNotificationArguments> action)
        {
            MessagingCenter.Subscribe<object, PushNotificationArguments>(subscriber, NotificationWhileAppIsOpenKey, action);
        }

        public static void NotifyNotificationWhileAppIsOpen(object sender, RemoteNotification notification)
        {
            // A new wrapper is built on each send, and every subscriber reached by that send
            // shares this one instance.
            MessagingCenter.Send<object, PushNotificationArguments>(sender, NotificationWhileAppIsOpenKey, new PushNotificationArguments(notification));
        }

        public class PushNotificationArguments
        {
            public PushNotificationArguments(RemoteNotification data)
            {
                Data = data;
            }

            public RemoteNotification Data { get; }
        }
    }
}
