/*
 * Acts as the launcher entry point: on every resume it processes the notification that opened the
 * app, checks Play Services and starts the login screen.
 */
using Android.App;
using TellaRa.Droid.FireBase;

namespace TellaRa.Droid.Activities.Login
{
    [Activity(MainLauncher = true, Theme = "@style/AulaDetailsPageMaterialTheme.Launcher", Exported = true)]
    public class LauncherActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // When this activity is not the task's root, it handles the notification and finishes
            // at once; base.OnCreate still runs afterwards.
            if (!IsTaskRoot)
            {
                RemoteNotificationsUtils.HandleClickedNotification(this);
                RemoteNotificationsUtils.IsPlayServicesAvailable(this);
                Finish();
            }
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            RemoteNotificationsUtils.HandleClickedNotification(this);
            RemoteNotificationsUtils.IsPlayServicesAvailable(this);
            StartActivity(typeof(LoginActivity));
        }
    }
}
