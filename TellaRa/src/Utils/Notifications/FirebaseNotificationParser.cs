/*
 * Turns a push notification's data dictionary into a RemoteNotification, and returns null when the
 * dictionary, its elementId entry or its type entry is missing.
 */
using TellaRa.Models.RemoteNotifications;
using System.Collections.Generic;

namespace TellaRa.Utils.Notifications;

public static class FirebaseNotificationParser
{
    public static RemoteNotification Parse(IDictionary<string, string> data)
    {
        if (data is null) return null;

        if (!data.TryGetValue("elementId", out var elementId)) return null;

        if (!data.TryGetValue("type", out var type)) return null;

        return new RemoteNotification
        {
            ElementId = elementId,
            Type = type
        };
    }
}
