/*
 * Builds the request body for registering a device for push notifications, with every field filled
 * in by the constructor.
 */
using System;
using TellaRa.Enums;

namespace TellaRa.DTOs
{
    public class RegisterDeviceDto
    {
        public string DeviceId { get; set; }

        public string PushNotificationToken { get; set; }

        public string Os { get; set; }

        public bool NotificationsActive { get; set; }

        public string AppType { get; set; }

        public string Description { get; set; }

        public RegisterDeviceDto(Platform platform, string deviceId, string description, bool notificationsActive, string notificationToken = null)
        {
            // The app type is the same fixed value for every registration.
            AppType = "Private";
            DeviceId = deviceId;
            // Any platform other than Android is reported as IOS.
            Os = platform == Platform.Android ? "Android" : "IOS";
            // A missing token is sent as an empty string, never as null.
            PushNotificationToken = notificationToken ?? String.Empty;
            NotificationsActive = notificationsActive;
            Description = description;
        }
    }
}
