using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.ViewModels.Notification;

/// <summary>
/// Base View model with common methods for notification list classes.
/// </summary>
public abstract class BaseNotificationListViewModel
{
    public const int BadgeLimit = 99;
    public const string BadgeLimitString = "99+";

    /// <summary>
    /// Deletes notifications from list.
    /// </summary>
    /// <param name="baseNotificationViewModel">Notifications to delete</param>
    public abstract Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel);

    /// <summary>
    /// Zero yields an empty string so no badge shows. Counts above the limit collapse, so 100 gives
    /// "99+" while 99 gives "99".
    /// </summary>
    public static string FormatBadgeString(int number)
    {
        if (number == 0)
            return string.Empty;

        return number > BadgeLimit ? BadgeLimitString : $"{number}";
    }
}
