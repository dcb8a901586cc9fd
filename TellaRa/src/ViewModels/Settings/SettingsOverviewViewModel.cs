/*
 * Supplies translated labels for the settings overview page: its upper-case title and the entries
 * for shortcuts, app history, notification settings and clearing notifications, each translated
 * again on every read.
 */
using I18NPortable;

namespace TellaRa.ViewModels.Settings;

public static class SettingsOverviewViewModel
{
    public static string Title => "APP_SETTINGS_OVERVIEW_TITLE".Translate().ToUpper();
    public static string EditShortcuts => "APP_SETTINGS_OVERVIEW_EDIT_SHORTCUTS_LABEL".Translate();
    public static string AppHistory => "APP_SETTINGS_OVERVIEW_APP_HISTORY_LABEL".Translate();
    public static string NotificationSettingsText => "NOTIFICATION_SETTINGS_HEADER".Translate();
    public static string ClearNotificationText => "NOTIFICATION_CLEAR_NOTIFICATION_HEADER".Translate();
}
