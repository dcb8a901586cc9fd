/*
 * Maps a NotificationArea to a module name string, with an empty string for unlisted areas. Some
 * areas share a module: Posts and Widget both give "overview", and Gallery and Album both give
 * "gallery". Because of this, a module name cannot be turned back into a single area.
 */
namespace TellaRa.Enums.Notifications
{
    public static class NotificationAreaHelper
    {
        public static string ToModuleName(this NotificationArea area)
        {
            switch (area)
            {
                case NotificationArea.Messages:
                    return "messages";
                case NotificationArea.Calendar:
                    return "calendar";
                case NotificationArea.Posts:
                    return "overview";
                case NotificationArea.Administration:
                    return "administration";
                case NotificationArea.Gallery:
                    return "gallery";
                case NotificationArea.Documents:
                    return "documents";
                case NotificationArea.Album:
                    return "gallery";
                case NotificationArea.Presence:
                    return "presence";
                case NotificationArea.Widget:
                    return "overview";
                default:
                    return string.Empty;
            }
        }
    }
}
