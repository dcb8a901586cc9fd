using System;
using Android.App;
using Android.Content;
using TellaRa.Droid.Activities.Login;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;

namespace TellaRa.Droid.CrossPlatformServices.LogOutService
{
    /// <summary>
    /// Signs the user out and puts the login screen in place of every open screen.
    /// </summary>
    public class AndroidLogOutService : ICrossPlatformLogOutService
    {
        /// <summary>
        /// The session is over: the profile's data and tokens go, the device leaves the push
        /// notifications, and the login screen opens; the PIN stays.
        /// </summary>
        public async void LogOut()
        {
            try
            {
                await ProfileManager.Instance.Logout(false, true);
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(e, $"{nameof(AndroidLogOutService)}.{nameof(LogOut)}: logging out failed");
            }
            OpenLogin();
        }

        public void ResetPlatformSpecificProfileManagerData()
        {
            ProfileManager.Instance.ResetProfileSingleton();
        }

        /// <summary>
        /// Back to the login screen; the data on the device is kept.
        /// </summary>
        public void ForceLogOutWithoutClearingUserData()
        {
            OpenLogin();
        }

        public void OpenMaintenancePage(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        private static void OpenLogin()
        {
            var intent = new Intent(Application.Context, typeof(LoginActivity));
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            Application.Context.StartActivity(intent);
        }
    }
}
