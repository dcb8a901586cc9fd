using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Notification;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Clears the media badges that a push notification led to: those of one album, or, with no
    /// album, those of media the user was tagged in.
    /// </summary>
    public static class DeleteNotificationsUtils
    {
        public static async Task DeleteBadgesForMedia(long? albumId = null)
        {
            var galleryNotifications = await NotificationDataManager.Instance.GetGalleryViewModel();
            var parameters = galleryNotifications.DeleteNotificationsGallery
                .Where(x => albumId.HasValue
                    ? x.AlbumId == albumId
                    : x.NotificationEventType == NotificationEventType.TaggedInMedia || x.NotificationEventType == NotificationEventType.TaggedInMediaWithoutPushNotification)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                .ToArray();
            if (parameters.Length == 0)
                return;

            await new NotificationServiceManager().DeleteNotifications(parameters, NotificationArea.Gallery, NotificationType.Badge);
        }
    }
}
