/*
 * Holds one profile's notification preferences: a scheduled time with weekday flags, per-area
 * toggles, email and app channel flags, come/go entries, registered devices and per-widget
 * switches.
 */
using System.Collections.Generic;

namespace TellaRa.Models.RemoteNotifications
{
    public class NotificationSettings
    {
        /// <summary>
        /// Kept as plain text; nothing here checks or parses its format.
        /// </summary>
        public string ScheduledTime { get; set; }
        public bool Instant { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public bool NotifyMessages { get; set; }
        public bool NotifyMessagesFromEmployees { get; set; }
        public bool NotifyMessagesFromChildren { get; set; }
        public bool NotifyMessagesFromGuardians { get; set; }
        public bool NotifyCalendar { get; set; }
        public bool NotifyGallery { get; set; }
        public bool NotifyPosts { get; set; }
        public bool EmailDisabled { get; set; }
        public bool EmailAvailable { get; set; }
        public bool AppDisabled { get; set; }
        public bool AppAvailable { get; set; }
        public bool NotifyAssignedAsSubstituteTeacher { get; set; }
        public bool NotifyLessonNoteChanged { get; set; }
        public ComeGoNotificationSettings[] ComeGoNotificationSettings { get; set; }
        public List<SimpleDevice> DeviceList { get; set; }

        /// <summary>
        /// Newtonsoft reads and writes this list under the widgetNotificationSettingDtos key
        /// instead of the property name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("widgetNotificationSettingDtos")]
        public List<WidgetNotificationSettings> WidgetSettings { get; set; }
    }

    /// <summary>
    /// One widget's on/off switch, identified by WidgetId and shown with Title.
    /// </summary>
    public class WidgetNotificationSettings
    {
        public string Title { get; set; }
        public int WidgetId { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Activation flag for one come/go type, which is carried as a string rather than an enum.
    /// </summary>
    public class ComeGoNotificationSettings
    {
        public string ComeGoType { get; set; }
        public bool Activated { get; set; }
    }
}
