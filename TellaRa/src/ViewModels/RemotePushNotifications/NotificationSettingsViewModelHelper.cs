/*
 * Pairs a notification setting with widget settings for callers that expect a tuple.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Models.RemoteNotifications;

namespace TellaRa.ViewModels.RemotePushNotifications;

public static class NotificationSettingsViewModelHelper
{
    public static (NotificationSettingsEnum, WidgetNotificationSettings) ToSimpleSettingsEnum(
        this NotificationSettingsEnum settingsEnum)
    {
        // The widget part is always null.
        return (settingsEnum, null);
    }

}
