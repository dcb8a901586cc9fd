using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Tells the notification lists and badges that notifications were deleted or changed, so
    /// caches drop them and counts are fetched again.
    /// </summary>
    public static class NotificationMessagingCenter
    {
        private const string NotificationChangeKey = "NotificationChangeKey";

        public enum NotificationChangeType
        {
            Update,
            Delete,
            BulkDelete
        }

        public class NotificationChangeArguments
        {
            /// <summary>
            /// A change without the single notifications it concerns, e.g. "everything of this
            /// type may have changed".
            /// </summary>
            public NotificationChangeArguments(NotificationChangeType type, NotificationType notificationType)
                : this(null, type, notificationType, null)
            {
            }

            public NotificationChangeArguments(IEnumerable<DeleteNotificationParameter> notifications, NotificationChangeType type,
                NotificationType notificationType, NotificationArea? notificationArea)
            {
                NotificationIds = notifications?.ToArray() ?? Array.Empty<DeleteNotificationParameter>();
                Type = type;
                NotificationType = notificationType;
                NotificationArea = notificationArea;
            }

            /// <summary>
            /// The notifications concerned; empty when the change names none.
            /// </summary>
            public DeleteNotificationParameter[] NotificationIds { get; }
            public NotificationChangeType Type { get; }
            public NotificationType NotificationType { get; }
            public NotificationArea? NotificationArea { get; }
        }

        public static void SubscribeNotificationChange(object subscriber, Action<object, NotificationChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, NotificationChangeArguments>(subscriber, NotificationChangeKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, NotificationChangeArguments>(subscriber, NotificationChangeKey);
        }

        public static void NotifyNotificationListChanged(object sender, NotificationChangeArguments arguments)
        {
            MessagingCenter.Send<object, NotificationChangeArguments>(sender, NotificationChangeKey, arguments);
        }
    }
}
