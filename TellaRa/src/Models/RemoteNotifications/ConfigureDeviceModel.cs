/*
 * Carries one device's push token, identifier, description, access flag and platform together as a
 * single payload.
 */
using TellaRa.Enums;

namespace TellaRa.Models.RemoteNotifications
{
    public class ConfigureDeviceModel
    {
        public string CurrentToken { get; set; }

        public string DeviceId { get; set; }

        public string DeviceDescription { get; set; }

        public bool DeviceAccessGranted { get; set; }

        public Platform Platform { get; set; }
    }
}
