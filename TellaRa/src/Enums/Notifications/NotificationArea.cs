/*
 * Areas a notification belongs to, Unknown 0 through FileScanning 11. Because Unknown is 0, both
 * default(NotificationArea) and the converter argument are Unknown.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Notifications;

[JsonConverter(typeof(DefaultUnknownEnumConverter), NotificationArea.Unknown)]
public enum NotificationArea
{
    Unknown,
    Messages,
    Calendar,
    Posts,
    Schedule,
    Administration,
    Gallery,
    Documents,
    Album,
    Presence,
    Widget,
    FileScanning
}
