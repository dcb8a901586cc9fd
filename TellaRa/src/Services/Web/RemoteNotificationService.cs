/*
 * Manages push notification devices and the user's notification settings. Because the class
 * derives from RequestCachingService, device registration can go through PostAndCacheRequest,
 * while the other calls use plain Get and SimplePost and return their results inside an
 * AulaServiceResponse. RegisterDevice and UnregisterDevice accept an optional LoginData that is
 * passed on to the request and is null when omitted.
 */
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.DTOs;
using TellaRa.Models.RemoteNotifications;
using TellaRa.Models.Web;
using TellaRa.OAuth;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    public class RemoteNotificationService : RequestCachingService
    {
        public async Task<AulaServiceResponse<bool>> RegisterDevice(RegisterDeviceDto registerDeviceDto, LoginData account = null)
        {
            // Registration goes through PostAndCacheRequest instead of SimplePost, with the given
            // account passed along.
            var response = await PostAndCacheRequest(Urls.REGISTER_DEVICE, registerDeviceDto, default, account, 1, false);
            return response;
        }

        public async Task<AulaServiceResponse<bool>> UnregisterDevice(UnregisterDeviceDto deviceDto, LoginData account = null)
        {
            // The account is handed to SimplePost through its login named argument.
            var response = await SimplePost(Urls.UNREGISTER_DEVICE, deviceDto, login: account);
            return response;
        }

        public async Task<AulaServiceResponse<NotificationSettings>> GetNotificationSettings()
        {
            var response = await Get<NotificationSettings>(Urls.GET_NOTIFICATION_SETTINGS);
            return response;
        }

        public async Task<AulaServiceResponse<DevicesModel>> GetDevices()
        {
            // Reads the same endpoint as GetNotificationSettings but deserializes the response
            // into DevicesModel.
            var response = await Get<DevicesModel>(Urls.GET_NOTIFICATION_SETTINGS);
            return response;
        }

        public async Task<AulaServiceResponse<bool>> UpdateNotificationSettings(NotificationSettings notificationSettings)
        {
            // Copies twenty-five named properties into an anonymous object, so the posted JSON
            // holds exactly these fields under the same names. Any other property of
            // NotificationSettings is not sent, and a new setting has to be added here as well to
            // reach the server.
            var settings = new
            {
                notificationSettings.ScheduledTime,
                notificationSettings.Instant,
                notificationSettings.Monday,
                notificationSettings.Tuesday,
                notificationSettings.Wednesday,
                notificationSettings.Thursday,
                notificationSettings.Friday,
                notificationSettings.Saturday,
                notificationSettings.Sunday,
                notificationSettings.NotifyMessages,
                notificationSettings.NotifyMessagesFromEmployees,
                notificationSettings.NotifyMessagesFromChildren,
                notificationSettings.NotifyMessagesFromGuardians,
                notificationSettings.NotifyCalendar,
                notificationSettings.NotifyGallery,
                notificationSettings.NotifyPosts,
                notificationSettings.EmailDisabled,
                notificationSettings.EmailAvailable,
                notificationSettings.AppDisabled,
                notificationSettings.AppAvailable,
                notificationSettings.NotifyAssignedAsSubstituteTeacher,
                notificationSettings.NotifyLessonNoteChanged,
                notificationSettings.ComeGoNotificationSettings,
                notificationSettings.DeviceList,
                notificationSettings.WidgetSettings
            };

            var response = await SimplePost(Urls.UPDATE_NOTIFICATION_SETTINGS, settings);
            return response;
        }

        public async Task<AulaServiceResponse<bool>> DeleteAllDevices()
        {
            var response = await SimplePost(Urls.DELETE_ALL_DEVICES, "");
            return response;
        }

        public async Task<AulaServiceResponse<bool>> ClearNotificationBadgesByModule(System.Collections.Generic.List<string> notificationAreas)
        {
            // The module names travel as a notificationAreas list inside an object; an empty list
            // still sends the request.
            var response = await SimplePost(Urls.DELETE_NOTIFICATIONS_BY_MODULE, new { notificationAreas });
            return response;
        }
    }
}
