using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.Droid.FireBase;
using TellaRa.Droid.Utils;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;

namespace TellaRa.Droid.CrossPlatformServices.NotificationPermissionService
{
    /// <summary>
    /// The right to show notifications: asked for at sign-in (Android 13 and later ask the user),
    /// and, once denied, only the system settings can give it back.
    /// </summary>
    public class AndroidNotificationPermissionService : ICrossPlatformNotificationPermissionService
    {
        /// <summary>
        /// async void: callers cannot wait for it; it prompts only while notifications are not
        /// allowed.
        /// </summary>
        public async void DisplaySystemSettingsPromptIfUserDeniedNotificationPermission()
        {
            if (await IsOSNotificationPermissionAllowed())
                return;

            var openSettings = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Title = "WARNING_MODAL".Translate(),
                Description = "NOTIFICATION_PERMISSION_DENIED".Translate(),
                OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            });
            if (!openSettings)
                return;

            var context = Application.Context;
            var intent = new Intent(Android.Provider.Settings.ActionAppNotificationSettings);
            intent.PutExtra(Android.Provider.Settings.ExtraAppPackage, context.PackageName);
            // NewTask is needed because the settings screen is started from the application
            // context, not an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public Task<bool> IsOSNotificationPermissionAllowed()
        {
            var context = Application.Context;
            // Before Android 13 (API 33) there is no runtime permission; the app's notification
            // switch is still checked.
            var permissionGranted = (int)Build.VERSION.SdkInt < 33
                || ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.PostNotifications) == Android.Content.PM.Permission.Granted;
            return Task.FromResult(permissionGranted && NotificationChannelUtils.AreNotificationsEnabled(context));
        }

        public void RequestRemoteNotificationsAccess(Action<bool, PlatformError> completionHandler)
        {
            var activity = MainApplication.CurrentActivity;
            if (activity == null)
            {
                completionHandler?.Invoke(false, new PlatformError("No activity is on screen to ask for the notification permission."));
                return;
            }

            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                if ((int)Build.VERSION.SdkInt >= 33
                    && ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.PostNotifications) != Android.Content.PM.Permission.Granted)
                {
                    // RequestPermissions does not wait for the user, so the handler gets the state
                    // before the user answers; a first request usually reports false.
                    activity.RequestPermissions(new[] { Android.Manifest.Permission.PostNotifications }, 0);
                }
                completionHandler?.Invoke(await IsOSNotificationPermissionAllowed(), null);
            });
        }
    }
}
