/*
 * Collects message notifications and deletes them by thread or by common inbox through the
 * notification service. A one-slot semaphore serializes every method that reads or changes
 * NotificationMessages. Each deletion holds the semaphore until the service call finishes, so a
 * clear or a new batch waits for a pending deletion.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.ViewModels.Notification;

/// <summary>
/// View model for notification messages list
/// </summary>
public class NotificationMessageListViewModel : BaseNotificationListViewModel
{
    public List<NotificationMessageViewModel> NotificationMessages;

    public NotificationMessageListViewModel()
    {
        NotificationMessages = new List<NotificationMessageViewModel>();
    }

    /// <summary>
    /// An initial count of 1 allows only one holder at a time.
    /// </summary>
    public SemaphoreSlim _dataSemaphore = new SemaphoreSlim(1);

    public async Task ClearViewModel()
    {
        await _dataSemaphore.WaitAsync();

        try
        {
            NotificationMessages.Clear();
        }
        finally
        {
            _dataSemaphore.Release();
        }
    }

    /// <summary>
    /// Appends rather than replaces, so ClearViewModel must run first or earlier batches
    /// accumulate. Null entries and RemovedFromCommonInbox events are dropped.
    /// </summary>
    public async Task SortMessageNotifications(List<NotificationMessageViewModel> notificationViewModels)
    {
        try
        {
            await _dataSemaphore.WaitAsync();

            NotificationMessages.AddRange(notificationViewModels.Where(x => x != null && x.NotificationEventType != NotificationEventType.RemovedFromCommonInbox));
        }
        finally
        {
            _dataSemaphore.Release();
        }

    }

    public async Task DeleteNewCommonInboxNotification(long commonInboxId)
    {
        try
        {
            await _dataSemaphore.WaitAsync();
            List<DeleteNotificationParameter> list = new List<DeleteNotificationParameter>();
            // Only AddedToCommonInbox notifications for this inbox are removed; other event types
            // in the same inbox stay.
            list.AddRange(NotificationMessages
                .Where(t => t.CommonInboxId == commonInboxId && t.NotificationEventType == NotificationEventType.AddedToCommonInbox)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)));

            // When nothing matches, no request is sent; the finally block still releases the
            // semaphore.
            if (list.Count == 0)
                return;

            DeleteNotificationParameter[] array = list.ToArray();

            await new NotificationServiceManager().DeleteNotifications(array, NotificationArea.Messages, NotificationType.Alert);
        }
        finally
        {
            _dataSemaphore.Release();
        }

    }

    public async Task DeleteNotification(long threadId)
    {
        try
        {
            await _dataSemaphore.WaitAsync();
            List<DeleteNotificationParameter> list = new List<DeleteNotificationParameter>();
            // Every notification in the thread matches, whatever its event type.
            list.AddRange(NotificationMessages
                .Where(t => t.ThreadId == threadId)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)));

            DeleteNotificationParameter[] array = list.ToArray();

            await new NotificationServiceManager().DeleteNotifications(array, NotificationArea.Messages, NotificationType.Alert);
        }
        finally
        {
            _dataSemaphore.Release();
        }

    }

    /// <summary>
    /// This list deletes only through its thread and inbox methods; the shared entry point does
    /// nothing.
    /// </summary>
    public override Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
    {
        return Task.FromResult<object>(null);
    }
}
