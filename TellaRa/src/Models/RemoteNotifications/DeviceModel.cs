/*
 * Extends SimpleDevice with notification state, last activity time, description and app type, and
 * builds two display strings from them.
 */
using System;
using TellaRa.Enums;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.Models.RemoteNotifications
{
    public class DeviceModel : SimpleDevice
    {
        public bool NotificationsActive { get; set; }
        public DateTime LastActivity { get; set; }
        public string Description { get; set; }
        public AppTypeEnum AppType { get; set; }

        public string GetDeviceTitle
        {
            get
            {
                // A missing description gives an empty title, so this property never returns null.
                return Description ?? "";
            }
        }

        public string GetActivityText
        {
            get
            {
                // Joins a translated prefix, one space and the long date of LastActivity; an unset
                // LastActivity is still formatted, as DateTime's default value.
                return "APP_SETTINGS_ACTIVITY_LOG_PREFIX".Translate() + " " + DateUtils.GetLongDate(LastActivity);
            }
        }
    }

}
