/*
 * Treats two notifications as one triggered event when their ids are equal after every "Alert" and
 * "Badge" substring is removed.
 */
using System;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.ViewModels.Notification
{
    public static class NotificationViewModelHelper
    {
        public static bool AreNotificationsFromTheSameTriggeredEvent(
            this BaseNotificationViewModel firstNotification,
            BaseNotificationViewModel secondNotification)
        {
            // Null notifications or null ids reduce to null, so two of them compare equal.
            return GetNotificationIdWithoutPostfix(firstNotification?.NotificationId) == 
                   GetNotificationIdWithoutPostfix(secondNotification?.NotificationId);
        }

        private static string GetNotificationIdWithoutPostfix(string notificationId)
        {
            // Ordinal and case-sensitive, and it removes every occurrence anywhere in the id:
            // "X_Alert" and "X_Badge" both become "X_".
            return notificationId?.Replace("Alert", string.Empty, StringComparison.Ordinal)
                .Replace("Badge", string.Empty, StringComparison.Ordinal);
        }
    }
}
