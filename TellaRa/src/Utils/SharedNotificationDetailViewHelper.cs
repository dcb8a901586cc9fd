/*
 * Shows notification dialogs through the cross-platform dialog service. One is an HTML dialog for
 * a general-information notification, looked up among the active profile's notifications. The
 * other warns when the device OS version is below the configured minimum. That warning is gated by
 * a configuration flag and by a 14-day snooze timestamp kept in secure storage. Acknowledging the
 * warning saves the current time under that key and broadcasts a Delete-type notification-list
 * change so listeners can refresh.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using I18NPortable;
using TellaRa.Configuration;
using TellaRa.Models.Common;
using TellaRa.Models.RemoteNotifications;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels;
using CommonServiceLocator;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils.MessagingCenter;
using Microsoft.Maui.Devices;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Utils
{
    public static class SharedNotificationDetailViewHelper
    {
        /// <summary>
        /// nameof makes the key's value the text "AcknowledgeOSUpdateKey"; it is both the
        /// secure-storage key and the sender passed to the messaging center.
        /// </summary>
        const string AcknowledgeOSUpdateKey = nameof(AcknowledgeOSUpdateKey);
        
        public static string NotificationOSOutdatedTitle => "NOTIFICATION_SYSTEM_OUTDATED_TITLE".Translate();
        
        public static string NotificationOSOutdatedMessage => "NOTIFICATION_SYSTEM_OUTDATED_MESSAGE".Translate();

        /// <summary>
        /// Both instances are shared by every call, so every lookup uses the same default filter.
        /// </summary>
        static readonly NotificationServiceManager NotificationServiceManager = new NotificationServiceManager();
        static readonly NotificationTableViewFilter DefaultNotificationsFilter = new NotificationTableViewFilter();

        public static async Task GoToGeneralInformationDialog(this RemoteNotification remoteNotification)
        {
            // Loads all of the active profile's notifications and keeps the first whose
            // GeneralInformationId equals the remote element id.
            var notification = (await NotificationServiceManager.GetNotificationsForActiveProfile(DefaultNotificationsFilter))
                .FirstOrDefault(notification => notification.GeneralInformationId == remoteNotification.ElementIdAsLong);

            // A remote notification with no local match shows nothing.
            if (notification == null)
                return;

            // HTML body with no title and only a close button; no confirm button is shown.
            var confirmBoxTexts = new ConfirmBoxTexts
            {
                Description = notification.Content.Html,
                Title = string.Empty,
                IsHtmlText = true,
                ShowCloseButton = true,
                ShowConfirmBox = false,
                OKBtnTxt = null,
                ShowLogo = true
            };

            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
        }

        public static bool ShouldShowOSOutdatedNotification
        {
            get
            {
                if (!Conf.EnableOSDeprecateNotification)
                    return false;

                var currentOs = DeviceInfo.Version;
                var minOsSupported = Conf.MinimalSupportedVersion;
                // The warning is snoozed relative to this saved acknowledgement time.
                var acknowledgedAt = SecureStorageHelper.FindValueForKey<DateTime>(AcknowledgeOSUpdateKey);
                // The Version constructor throws on a string without at least major.minor, for
                // example "16".
                var minVersion = new Version(minOsSupported);

                // Example: device 15.7 against minimum 16.0 is older, so it is shown if the last
                // acknowledgement was more than 14 days ago; at exactly 14 days it stays hidden.
                return currentOs < minVersion && (DateTime.Now - acknowledgedAt) > TimeSpan.FromDays(14);
            }
        }

        public static async Task ShowOutdatedOSDialogIfNeeded()
        {
            if (!ShouldShowOSOutdatedNotification)
                return;

            // Every platform other than iOS is labelled "Android" in the message.
            var os = DeviceInfo.Platform == DevicePlatform.iOS ? "iOS" : "Android";
            var currentOs = DeviceInfo.Version;
            var osEndOfSupportDate = Conf.EndOfSupportDate;
            var minOsSupported = Conf.MinimalSupportedVersion;

            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    Description = string.Format(NotificationOSOutdatedMessage, os, currentOs, osEndOfSupportDate, minOsSupported),
                    Title = string.Empty,
                    IsHtmlText = true,
                    ShowCloseButton = true,
                    ShowConfirmBox = false,
                    ShowLogo = true,
                    ShouldDismissOnOutsideClick = false,
                    OKBtnTxt = null
                });
        }

        public static void SetAcknowledgeOSOutdatedNotification()
        {
            // Saving now makes ShouldShowOSOutdatedNotification false for the next 14 days.
            SecureStorageHelper.Save(DateTime.Now, AcknowledgeOSUpdateKey);

            // An empty delete list with change type Delete, area Posts, tells list views to reload
            // without removing any specific item.
            NotificationMessagingCenter.NotifyNotificationListChanged(AcknowledgeOSUpdateKey,
                new NotificationMessagingCenter.NotificationChangeArguments(
                    Array.Empty<TellaRa.Models.Notification.Api.DeleteNotificationParameter>(),
                    NotificationMessagingCenter.NotificationChangeType.Delete,
                    Enums.Notifications.NotificationType.Alert,
                    Enums.Notifications.NotificationArea.Posts));
        }
    }
}
