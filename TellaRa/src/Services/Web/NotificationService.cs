/*
 * Wraps the notification endpoints on top of SimpleService. One read returns the active profile's
 * notification list, and two deletes post their payloads and report success as a bool, each inside
 * an AulaServiceResponse.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Calendar.CalenderNotification;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web;

public class NotificationService : SimpleService
{
    public async Task<AulaServiceResponse<List<NotificationItemDto>>> GetNotificationsForActiveProfile(GetNotificationsApiParameter parameters)
    {
        var response = await Get<List<NotificationItemDto>>(Urls.GET_NOTIFICATIONS_FOR_ACTIVE_PROFILE, parameters);

        return response;
    }

    public async Task<AulaServiceResponse<bool>> DeleteNotifications(DeleteNotificationsDto notifications)
    {
        var response = await SimplePost(Urls.DELETE_NOTIFICATIONS, notifications);

        return response;
    }

    public async Task<AulaServiceResponse<bool>> DeleteNotificationForRelatedChild(params DeleteNotificationForRelatedChildRequestModel[] notifications)
    {
        // The array is wrapped as a notifications property, so the body is an object rather than a
        // bare array. Calling with no arguments sends an empty list.
        var response = await SimplePost(Urls.DELETE_NOTIFICATIONS_FOR_RELATED_CHILDREN, new { notifications });

        return response;
    }
}
