/*
 * Declares notification calls: fetching the active profile's notifications through a filter, and
 * deleting notifications either by parameter array or for related children.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Web;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Interfaces.ServiceManager;

public interface INotificationServiceManager
{
    Task<List<NotificationContainerViewModel>> GetNotificationsForActiveProfile(NotificationTableViewFilter parameters);

    /// <summary>
    /// Area and type default to Calendar and Alert, so callers deleting any other kind must pass
    /// both explicitly.
    /// </summary>
    Task<AulaServiceResponse<bool>> DeleteNotifications(
        DeleteNotificationParameter[] notifications,
     NotificationArea notificationArea = NotificationArea.Calendar,
     NotificationType notificationType = NotificationType.Alert);

    /// <summary>
    /// Because of params, callers can pass one or several request models without building an array.
    /// </summary>
    Task<bool> DeleteNotificationForRelatedChild(params DeleteNotificationForRelatedChildRequestModel[] notifications);
}
