/*
 * Loads the login notification settings for onboarding and records whether that load worked.
 */
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.RemotePushNotifications;

namespace TellaRa.ViewModels.Login {
    public class OnboardingNotificationsViewModel {
        public bool FetchingSuccessfull = false;

        public LoginNotificationSettingsViewModel NotificationSettings { get; set; }

        /// <summary>
        /// Fetches only while NotificationSettings is null. A second call keeps the settings it
        /// already has and sets FetchingSuccessfull to false, so the flag only reflects a fetch
        /// made in this call.
        /// </summary>
        public async Task FetchNotificationSettings() {
            if (NotificationSettings == null) {
                NotificationSettings = await new RemoteNotificationServiceManager().GetNotificationSettingsForLogin();
                FetchingSuccessfull = NotificationSettings != null;
            }
            else {
                FetchingSuccessfull = false;
            }
        }

    }
}
