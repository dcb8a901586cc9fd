/*
 * Asynchronous contract for loading notification data. It updates badges after a launch from a
 * terminated state and returns filtered notification lists. It also returns per-module view models
 * for documents, calendar, posts, messages, gallery and come-go.
 */
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification;

public interface INotificationDataManager
{
    Task UpdateBadgeNotificationWhenAppIsLaunchedFromTermination();
    Task<List<NotificationContainerViewModel>> GetNotifications(NotificationTableViewFilter filter);
    /// <summary>
    /// The document, calendar and come-go getters take an optional filter that defaults to null, so
    /// they can be called with no arguments.
    /// </summary>
    Task<NotificationDocumentListViewModel> GetDocumentNotificationListViewModel(
        NotificationTableViewFilter notificationTableViewFilter = null);

    Task<NotificationCalendarListViewModel> GetCalendarViewModel(
        NotificationTableViewFilter notificationTableViewFilter = null);

    /// <summary>
    /// Badge data can be fetched for all modules at once, or as a list for one NotificationArea.
    /// </summary>
    Task<NotificationBadgeListViewModel> GetBadgeViewModelFromAllModules();
    Task<List<NotificationContainerViewModel>> GetBadgeNotificationViewModels(NotificationArea area);
    Task<NotificationPostListViewModel> GetPostListViewModel();
    Task<NotificationMessageListViewModel> GetMessageViewModel();
    Task<NotificationGalleryListViewModel> GetGalleryViewModel();

    Task<NotificationComeGoListViewModel> GetNotificationComeGoListViewModel(
        NotificationTableViewFilter notificationTableViewFilter = null);
}
