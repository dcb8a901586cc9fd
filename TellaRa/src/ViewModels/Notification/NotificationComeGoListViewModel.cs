/*
 * Keeps the come/go calendar notifications, derives the tab badge and alert counts from them, and
 * asks the notification service to delete the ones that match a given calendar notification. The
 * counting properties and the alert lookup filter NotificationComeGoViewModels again on each read,
 * so they always reflect the list's current contents.
 */
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;
using TellaRa.Enums.Notifications;

namespace TellaRa.ViewModels.Notification;

/// <summary>
/// View model for come go notification list. 
/// </summary>
public class NotificationComeGoListViewModel : NotificationCalendarListViewModel
{
    public List<NotificationComeGoViewModel> NotificationComeGoViewModels = new();
    public NotificationComeGoListViewModel()
    {
    }

    public static string NO_NOTIFICATION_TEXT => "CALENDAR_NO_NOTIFICATION".Translate();
    public static string NOTIFICATION_TITLE_TEXT => "MOBILE_NOTIFICATION_SETTINGS_TITLE_SHORT".Translate();
    /// <summary>
    /// Read as (category is None or AlertInvite) and (type is Alert); a new list is built on every
    /// access.
    /// </summary>
    public List<NotificationComeGoViewModel> AllComeGoAlertNotifications => NotificationComeGoViewModels.Where(x => x.NotificationEventTypeCategories is NotificationEventTypeCategories.None or NotificationEventTypeCategories.AlertInvite && x.NotificationType is NotificationType.Alert).ToList();
    /// <summary>
    /// Uses the same category test as the alert list but counts the non-alert notifications, so the
    /// badge count and the alert count split one category set between them.
    /// </summary>
    public int AbsenceTabBadgeCount => NotificationComeGoViewModels.Count(x =>
        x.NotificationEventTypeCategories is NotificationEventTypeCategories.None or NotificationEventTypeCategories.AlertInvite && x.NotificationType is not NotificationType.Alert);
    public int AbsenceTabAlertCount => AllComeGoAlertNotifications.Count;
    public string AbsenceTabBadgeString => FormatBadgeString(AbsenceTabBadgeCount);

    public List<NotificationComeGoViewModel> GetComeGoAlertNotificationsByEventId(long eventId)
    {
        return AllComeGoAlertNotifications.Where(x => x.EventId == eventId).ToList();
    }

    public override async Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
    {
        // Only calendar notifications carry the event and profile ids used below; anything else is
        // ignored and no call is made.
        if (baseNotificationViewModel is not NotificationCalendarViewModel calendarViewModel) return;

        var notificationServiceManager = new NotificationServiceManager();

        // Without an event id, matches are found by the other calendar's institution profile and
        // the event type.
        if (calendarViewModel.EventId == null)
        {
            DeleteNotificationParameter[] array = NotificationComeGoViewModels
                .Where(x => x.OtherCalendarInstitutionProfileId == calendarViewModel.OtherCalendarInstitutionProfileId &&
                            x.NotificationEventType == calendarViewModel.NotificationEventType)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();

            await notificationServiceManager.DeleteNotifications(array, NotificationArea.Calendar, NotificationType.Alert);
        }
        else
        {
            // A null EventId on a list item is compared as 0. The child filter applies only when
            // the caller has a related child; otherwise every child's notification for the event
            // matches.
            DeleteNotificationParameter[] array = NotificationComeGoViewModels
                .Where(x => (x.EventId ?? 0) == calendarViewModel.EventId.Value && x.NotificationEventType == calendarViewModel.NotificationEventType &&
                            (calendarViewModel.RelatedChildInstitutionProfileId == null ||
                             x.RelatedChildInstitutionProfileId == calendarViewModel.RelatedChildInstitutionProfileId))
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();

            await notificationServiceManager.DeleteNotifications(array, NotificationArea.Calendar, NotificationType.Alert);
        }
    }
}
