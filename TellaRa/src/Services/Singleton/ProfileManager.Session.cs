using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using MonkeyCache.SQLite;
using TellaRa.DTOs;
using TellaRa.Enums;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Web;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification;

namespace TellaRa.Services.Singleton
{
    public partial class ProfileManager
    {
        /// <summary>
        /// Signs the user out on this device: the push device is unregistered when asked, the
        /// account's tokens are deleted, the PIN and other login settings too when asked (a user's
        /// own sign-out), and the profile, groups, delegate and cached data are dropped.
        /// </summary>
        public async Task Logout(bool deleteLoginSettings, bool performUnregisterDevice)
        {
            IsLoggingOut = true;
            SessionPromptManager.Instance.IsAuthenticationOrOnboardingInProgress = true;
            SessionPromptManager.DismissTheCurrentCountingThread();
            try
            {
                if (performUnregisterDevice)
                {
                    await UnregisterDevice();
                }

                HttpClientManager.Instance.AuthenticationManager.DeleteAccount();

                if (deleteLoginSettings)
                {
                    SecureStorageManager.DeleteLoginSettings();
                }

                await ResetProfileDataOnDevice();
            }
            finally
            {
                IsLoggingOut = false;
            }
        }

        /// <summary>
        /// Drops what belongs to the last signed-in profile: the profile itself, its groups, the
        /// delegate and the cached responses and notifications.
        /// </summary>
        public Task ResetProfileDataOnDevice()
        {
            GroupManager.Instance.Reset();
            DelegateAccessManager.Instance.Reset();
            Barrel.Current.EmptyAll();
            NotificationDataManager.MakeNewInstance();
            ResetProfileSingleton();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Everything the app keeps for a login goes, the login settings included.
        /// </summary>
        public Task ResetAllDeviceData() => Logout(true, true);

        private static async Task UnregisterDevice()
        {
            try
            {
                var deviceId = ServiceLocator.Current.GetInstance<IConfigureDeviceService>().GetDeviceId();
                await new RemoteNotificationService().UnregisterDevice(new UnregisterDeviceDto { DeviceId = deviceId });
            }
            catch (Exception e)
            {
                // Signing out goes on without the backend; the device is then dropped there later.
                LogUtils.LogExceptionForReport(e, "ProfileManager.Logout: unregistering the device failed", LogLevel.Warning);
            }
        }
    }
}
