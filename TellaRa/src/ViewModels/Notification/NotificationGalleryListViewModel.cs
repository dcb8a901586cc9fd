/*
 * Sorts incoming gallery and album notifications into a display list and a full list used for
 * deletion. The display list keeps every album-area item and a filtered subset of gallery-area
 * items. Deletion and TopNotifications read the full list.
 */
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Enums.Notifications;

namespace TellaRa.ViewModels.Notification;

/// <summary>
/// View model for gallery notification list
/// </summary>
public class NotificationGalleryListViewModel : BaseNotificationListViewModel
{
    /// <summary>
    /// Static, so every instance shares one service manager.
    /// </summary>
    private static readonly NotificationServiceManager _serviceManager = new();
    public List<NotificationGalleryViewModel> NotificationGallery = new();
    public List<NotificationGalleryViewModel> DeleteNotificationsGallery = new();

    public NotificationGalleryListViewModel()
    {
    }

    public List<NotificationGalleryViewModel> TopNotifications => DeleteNotificationsGallery.Where(x =>
        x is { NotificationEventType: NotificationEventType.DeletionRulesInfo, NotificationType: NotificationType.Alert }).ToList();

    /// <summary>
    /// After sorting, the full list is the caller's own list object, so clearing it also empties
    /// that list.
    /// </summary>
    public void ClearViewModel()
    {
        NotificationGallery.Clear();
        DeleteNotificationsGallery.Clear();
    }
    
    public override async Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
    {
        // Matches on both id and event type. The area and type sent with the request come from the
        // passed notification rather than from fixed values.
        DeleteNotificationParameter[] array = DeleteNotificationsGallery
            .Where(x => x.NotificationId == baseNotificationViewModel.NotificationId && x.NotificationEventType == baseNotificationViewModel.NotificationEventType)
            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId)).ToArray();

        await _serviceManager.DeleteNotifications(array, baseNotificationViewModel.NotificationArea, baseNotificationViewModel.NotificationType);
    }

    public void SortGalleryNotifications(List<NotificationGalleryViewModel> notificationViewModels)
    {
        // Stores a reference to the passed list, not a copy.
        DeleteNotificationsGallery = notificationViewModels;
        NotificationGallery = notificationViewModels.Where(x => x.NotificationArea == NotificationArea.Album).ToList();

        foreach (NotificationGalleryViewModel item in notificationViewModels.Where(x => x.NotificationArea == NotificationArea.Gallery).ToList())
            switch (item.NotificationEventType)
            {
                case NotificationEventType.AlbumDeleted:
                case NotificationEventType.AlbumReassigned:
                    NotificationGallery.Add(item);
                    break;
                case NotificationEventType.GalleryImagesDeleted:
                case NotificationEventType.GalleryImagesToNewAlbum:
                    // An image deletion or move is kept only if no item for the same album is
                    // already listed. For album 4, an AlbumDeleted entry followed by a
                    // GalleryImagesDeleted entry leaves just the first.
                    if (!NotificationGallery.Any(x => x.AlbumId == item.AlbumId)) NotificationGallery.Add(item);
                    break;
                // Other gallery-area event types stay out of the display list but remain in the
                // full list.
                default:
                    break;
            }
    }
}
