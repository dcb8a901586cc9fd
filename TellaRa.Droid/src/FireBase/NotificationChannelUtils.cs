/*
 * Checks and sets up the Android notification channel used for remote messages. Below API 26 there
 * are no channels, so only the app-wide switch matters. From API 26 on, the channel must exist and
 * must not have importance None, and the app-wide switch must also be on.
 * CreateRemoteNotificationChannel asks for the POST_NOTIFICATIONS permission on API 33+ and
 * creates the channel on API 26+. It should run before the checks, because a channel that was
 * never created reads as disabled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using TellaRa.Droid.Utils;
using System;

namespace TellaRa.Droid.FireBase
{
    public static class NotificationChannelUtils
    {
        public static bool NotificationsAreEnabled(Context context, string channelId)
        {
            // SdkInt is cast to int so it can be compared against raw API levels; 26 is the first
            // level with notification channels.
            if (((int)Build.VERSION.SdkInt) < 26)
            {
                return NotificationManagerCompat.From(context).AreNotificationsEnabled();
            }

            // The && short-circuits, so the app-wide switch is only queried when the channel
            // itself is enabled.
            return AreNotificationChannelEnabled(context, channelId)
                     && NotificationManagerCompat.From(context).AreNotificationsEnabled();
        }

        public static bool AreNotificationChannelEnabled(Context context, string channelId)
        {
            // A null or empty id is treated as disabled without querying the system.
            if (string.IsNullOrEmpty(channelId))
            {
                return false;
            }

            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            var channel = notificationManager.GetNotificationChannel(channelId);

            // A channel that does not exist counts as disabled, and so does one the user has
            // switched off, which Android reports as importance None.
            return channel != null && ((NotificationImportance)channel.Importance) != NotificationImportance.None;
        }

        public static bool AreNotificationsEnabled(Context context)
        {
            return NotificationManagerCompat.From(context).AreNotificationsEnabled();
        }

        public static void CreateRemoteNotificationChannel(Activity act, string channelId)
        {
            // Required to show notifications in Android 13+
            if (((int)Build.VERSION.SdkInt) >= 33)
            {
                // The permission check and request are handed to the main thread.
                // RequestPermissions does not block: the answer arrives later in the activity's
                // permission-result callback with request code 0, and the channel creation below
                // goes ahead without it.
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    if (ContextCompat.CheckSelfPermission(act, Android.Manifest.Permission.PostNotifications) == Android.Content.PM.Permission.Denied)
                    {
                        act.RequestPermissions(new string[] { Android.Manifest.Permission.PostNotifications }, 0);
                    }
                });
            }

            // This channel is required to show notifications in Android 8+
            // Version 8 is Oreo: https://developer.android.com/reference/android/os/Build.VERSION_CODES#O
            // Android version numbers: https://apilevels.com/

            if (((int)Build.VERSION.SdkInt) >= 26)
            {
                // Creating a channel whose id already exists is allowed; Android keeps the
                // existing channel's importance and the user's settings.
                var channel = new NotificationChannel(channelId, "FCM Notifications", NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel",
                    LockscreenVisibility = NotificationVisibility.Public
                };

                var notificationManager = act.GetSystemService(Context.NotificationService) as Android.App.NotificationManager;

                channel.SetShowBadge(false);

                notificationManager.CreateNotificationChannel(channel);
            }
        }
    }
}
