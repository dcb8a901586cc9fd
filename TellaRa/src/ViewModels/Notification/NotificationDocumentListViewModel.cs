/*
 * Holds document notifications split into secure documents and common files, counts them for the
 * badges, and sends deletions for one secure document to the notification service.
 */
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Enums.Notifications;

namespace TellaRa.ViewModels.Notification;

/// <summary>
/// View model for notification documents list 
/// </summary>
public class NotificationDocumentListViewModel : BaseNotificationListViewModel
{
    /// <summary>
    /// Created once per instance and reused for each deletion.
    /// </summary>
    private readonly NotificationServiceManager _notificationServiceManager;
    public List<NotificationDocumentViewModel> DocumentNotifications;

    public NotificationDocumentListViewModel()
    {
        DocumentNotifications = new List<NotificationDocumentViewModel>();
        _notificationServiceManager = new NotificationServiceManager();
    }

    public IEnumerable<NotificationDocumentViewModel> SecureDocumentNotifications => DocumentNotifications.Where(x => x.IsSecureDocument);
    public IEnumerable<NotificationDocumentViewModel> CommonFileViewModelNotifications => DocumentNotifications.Where(x => !x.IsSecureDocument);

    /// <summary>
    /// Counts distinct documents, not notifications: three notifications on document 5 and one on
    /// document 7 give 2.
    /// </summary>
    public int SecureDocumentNotificationsCount => SecureDocumentNotifications.GroupBy(x => x.DocumentId).Count();
    public int CommonFilesNotificationsCount => CommonFileViewModelNotifications.GroupBy(x => x.CommonFileId).Count();

    public string SecureDocumentBadgeString => FormatBadgeString(SecureDocumentNotificationsCount);
    public string CommonFilesBadgeString => FormatBadgeString(CommonFilesNotificationsCount);

    /// <summary>
    /// This list deletes nothing through the shared entry point; secure documents go through
    /// DeleteSecureDocumentNotifications instead.
    /// </summary>
    public override Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
    {
        return Task.FromResult<object>(null);
    }

    public async Task DeleteSecureDocumentNotifications(long documentId)
    {
        // Every secure notification for the document is sent, each with its own notification and
        // institution profile id, under the Documents area and the Alert type.
        var array = SecureDocumentNotifications.Where(x => x.DocumentId == documentId)
            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();

        await _notificationServiceManager.DeleteNotifications(array, NotificationArea.Documents, NotificationType.Alert);
    }
}
