/*
 * Picks the email label: the edit-settings text for exactly one institution profile, otherwise the
 * belongs-to-institution prefix, including for zero.
 */
using I18NPortable;

namespace TellaRa.ViewModels.RemotePushNotifications;

#nullable enable
public static class NotificationSettingsEmailUtil
{
    public static string GetEmailTitleOrTitlePrefixText(int institutionProfilesCount) =>
        institutionProfilesCount == 1
            ? "EMAIL_LABEL_NOTIFICATION_SETTINGS_EDIT".Translate()
            : "EMAIL_BELONGS_TO_INSTITUTION_PREFIX".Translate();
}
