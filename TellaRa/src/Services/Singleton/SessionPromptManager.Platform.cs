using CommonServiceLocator;
using TellaRa.Models.RemoteNotifications;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Services.Singleton
{
    public partial class SessionPromptManager
    {
        /// <summary>
        /// The push notification the user opened the app from; it is navigated to once the
        /// session is known to be active.
        /// </summary>
        public RemoteNotification ActivatedRemoteNotification { get; set; }

        public static void RemoteNotificationIsHandled()
        {
            Instance.ActivatedRemoteNotification = null;
        }

        static partial void OnSessionExpired()
        {
            ServiceLocator.Current.GetInstance<IConfigureDeviceService>().NotifyNavigateToPincodeScreen();
        }
    }
}
