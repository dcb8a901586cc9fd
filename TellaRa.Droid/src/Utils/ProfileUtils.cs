using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using TellaRa.Droid.Activities.Login;
using TellaRa.Models.Common;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Signing out and the forced update, seen from a screen: both end on a screen of their own
    /// with nothing of the old ones left behind it.
    /// </summary>
    public static class ProfileUtils
    {
        /// <summary>
        /// Signs the profile out (the login settings too when asked, the push device when asked)
        /// and opens the login screen on a cleared task.
        /// </summary>
        public static async Task Logout(Activity activity, bool deleteLoginSettings, bool performUnregisterDevice)
        {
            await ProfileManager.Instance.Logout(deleteLoginSettings, performUnregisterDevice);

            ThreadingUtils.ExecuteOnMainThread(() => StartOnClearedTask(activity, typeof(LoginActivity)));
        }

        /// <summary>
        /// When the backend says this app version is no longer served, the screen is replaced by
        /// the forced-update screen.
        /// </summary>
        public static void SubscribeToForceUpdate(Activity activity)
        {
            LoginMessagingCenter.SubscribeForceUpdate(activity, (sender, forceUpdate) =>
            {
                if (!forceUpdate)
                    return;

                ThreadingUtils.ExecuteOnMainThread(() => StartOnClearedTask(activity, typeof(ForceUpdateActivity)));
            });
        }

        /// <summary>
        /// Asks whether to sign out; the handler gets true when the user confirms.
        /// </summary>
        public static void ShowLogoutConfirmDialog(Activity activity, EventHandler<bool?> onLogoutConfirmed)
        {
            new AlertDialog.Builder(activity)
                .SetTitle(PinCodeViewModel.LogOutBtnTxt)
                .SetPositiveButton(ConfirmBoxTexts.GenericYesBtnTitle, (sender, args) => onLogoutConfirmed?.Invoke(activity, true))
                .SetNegativeButton(ConfirmBoxTexts.GenericNoBtnTitle, (sender, args) => { })
                .Show();
        }

        private static void StartOnClearedTask(Activity activity, Type activityType)
        {
            if (activity == null)
                return;

            var intent = new Intent(activity, activityType);
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            activity.StartActivity(intent);
            activity.Finish();
        }
    }
}
