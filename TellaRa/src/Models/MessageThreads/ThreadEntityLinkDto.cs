/*
 * Links a thread to another entity by string id and thread type, and maps a thread type to its
 * notification area.
 */
namespace TellaRa.Models.MessageThreads
{
    public class ThreadEntityLinkDto
    {
        public string EntityId { get; set; }

        public ThreadType ThreadType { get; set; }
    }

    public static class ThreadTypeHelper
    {
        public static Enums.Notifications.NotificationArea GetCorrespondingNotificationArea(ThreadType threadType)
        {
            // Only EventReminder and VacationRequestReminder have an area, Calendar and Presence
            // respectively; every other type falls to Unknown.
            switch (threadType)
            {
                case ThreadType.EventReminder:
                    return Enums.Notifications.NotificationArea.Calendar;
                case ThreadType.VacationRequestReminder:
                    return Enums.Notifications.NotificationArea.Presence;
                default:
                    return Enums.Notifications.NotificationArea.Unknown;
            }
        }
    }
}
