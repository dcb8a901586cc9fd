using System.Collections.Generic;
using Android.App;
using Android.Gms.Common;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.Notifications;

namespace TellaRa.Droid.FireBase
{
    /// <summary>
    /// The push-notification side of the start screens: whether the device can receive pushes,
    /// and which notification the user opened the app from.
    /// </summary>
    public static class RemoteNotificationsUtils
    {
        private const int PlayServicesResolutionRequest = 9000;

        /// <summary>
        /// Pushes need Google Play services. When they are missing and the user can fix it, the
        /// system dialog that leads there is shown.
        /// </summary>
        public static bool IsPlayServicesAvailable(Activity activity)
        {
            var availability = GoogleApiAvailability.Instance;
            var resultCode = availability.IsGooglePlayServicesAvailable(activity);
            if (resultCode == ConnectionResult.Success)
                return true;

            if (availability.IsUserResolvableError(resultCode))
            {
                availability.GetErrorDialog(activity, resultCode, PlayServicesResolutionRequest)?.Show();
            }
            else
            {
                LogUtils.LogMessageForReport($"{nameof(RemoteNotificationsUtils)}: Google Play services are not available ({resultCode})");
            }

            return false;
        }

        /// <summary>
        /// A tapped push starts the app with the notification's data as extras of the launch
        /// intent: the notification is kept for the main screen to navigate to once the session is
        /// active.
        /// </summary>
        public static void HandleClickedNotification(Activity activity)
        {
            var extras = activity?.Intent?.Extras;
            if (extras == null)
                return;

            var data = new Dictionary<string, string>();
            foreach (var key in extras.KeySet())
            {
                data[key] = extras.GetString(key);
            }

            var remoteNotification = FirebaseNotificationParser.Parse(data);
            if (remoteNotification != null)
            {
                SessionPromptManager.Instance.ActivatedRemoteNotification = remoteNotification;
            }
        }
    }
}
