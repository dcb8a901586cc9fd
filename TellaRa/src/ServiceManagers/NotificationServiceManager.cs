/*
 * Fetches and deletes notifications through a web service, and passes each service response to the
 * base class's handler before using it. Fetching turns the returned records into container view
 * models and may put a locally built OS-outdated alert at the front. The delete methods announce
 * the change through NotificationMessagingCenter only when the server reports success, so
 * listeners update only after the server accepts the change.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces.ServiceManager;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Web;
using TellaRa.Services.Web;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ServiceManagers
{
    public class NotificationServiceManager : GenericServiceManager<NotificationService>,
        INotificationServiceManager
    {
        public NotificationServiceManager() : base(new NotificationService())
        {
        }

        public async Task<List<NotificationContainerViewModel>> GetNotificationsForActiveProfile(
            NotificationTableViewFilter parameters)
        {
            var result = new List<NotificationContainerViewModel>();
            var response = await Service.GetNotificationsForActiveProfile(new GetNotificationsApiParameter(parameters));
            await HandleResponseIgnoreError(response);
            // A null response, null Data or empty Data all give an empty list, and null entries
            // are dropped before the view models are built.
            var resultList = response?.Data?.Any() ?? false ? response.Data.Where(x => x != null)
                .Select(arg => new NotificationContainerViewModel(arg))
                .ToList() : new List<NotificationContainerViewModel>();

            // This runs on empty results too, so the list can hold only the local OS-outdated
            // alert.
            result = AddOSOutdatedNotificationIfNeeded(resultList);

            return result;
        }

        /// <summary>
        /// Prepend builds a new list, so the caller's list is not changed. The alert goes to index
        /// 0 and shows above every server notification.
        /// </summary>
        private static List<NotificationContainerViewModel> AddOSOutdatedNotificationIfNeeded(
            List<NotificationContainerViewModel> notifications)
        {
            if (SharedNotificationDetailViewHelper.ShouldShowOSOutdatedNotification)
            {
                notifications = notifications.Prepend(new NotificationContainerViewModel()
                {
                    Title = SharedNotificationDetailViewHelper.NotificationOSOutdatedTitle,
                    Message = SharedNotificationDetailViewHelper.NotificationOSOutdatedMessage,
                    NotificationEventType = Enums.Notifications.NotificationEventType.OSOutdated,
                    NotificationType = NotificationType.Alert,
                    NotificationArea = NotificationArea.Posts
                }).ToList();
            }

            return notifications;
        }

        public async Task<AulaServiceResponse<bool>> DeleteNotifications(DeleteNotificationParameter[] notifications,
            NotificationArea notificationArea = NotificationArea.Calendar,
            NotificationType notificationType = NotificationType.Alert)
        {
            var body = new DeleteNotificationsDto
            {
                Notifications = notifications,
            };
            var response = await Service.DeleteNotifications(body);
            await HandleResponseIgnoreError(response);

            // The broadcast carries the caller's area and type, Calendar and Alert by default, so
            // listeners can tell which list to update.
            if (response.Success)
                NotificationMessagingCenter.NotifyNotificationListChanged(this,
                    new NotificationMessagingCenter.NotificationChangeArguments(notifications, NotificationMessagingCenter.NotificationChangeType.Delete, notificationType, notificationArea));
            return response;
        }

        public async Task<bool> DeleteNotificationForRelatedChild(params DeleteNotificationForRelatedChildRequestModel[] notifications)
        {
            var response = await Service.DeleteNotificationForRelatedChild(notifications);
            await HandleResponseIgnoreError(response);

            // Success here is judged by Data being true rather than by response.Success. The
            // broadcast carries no notification list and uses the Irrelevant type.
            if (response?.Data is true)
                NotificationMessagingCenter.NotifyNotificationListChanged(this,
                    new NotificationMessagingCenter.NotificationChangeArguments(NotificationMessagingCenter.NotificationChangeType.Delete, NotificationType.Irrelevant));
            return response?.Data is true;
        }
    }
}
