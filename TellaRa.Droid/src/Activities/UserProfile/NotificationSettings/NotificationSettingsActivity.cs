/*
 * Hosts NotificationSettingsEditFragment outside onboarding under a toolbar. The toolbar's save
 * button calls the fragment's SaveSettings with finishAfterSaving set, so a successful save also
 * closes this activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.RemotePushNotifications;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    /// <summary>
    /// The settings screen's notification settings: the edit fragment under a toolbar whose save
    /// button saves them and closes the screen.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Exported = false)]
    public class NotificationSettingsActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Save taps run through this helper rather than calling SaveSettings directly.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private NotificationSettingsEditFragment _fragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Setup stops here when the base reports a destroyed state.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.activity_notification_settings);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar?.SetDisplayShowTitleEnabled(false);
            var title = FindViewById<TextView>(Resource.Id.toolbar_title);
            title.Text = NotificationSettingsViewModel.Title;
            // The handler is attached before _fragment is assigned, but it reads the field only at
            // tap time, when it is already set.
            FindViewById<Button>(Resource.Id.toolbar_save).Click += (sender, e) =>
                _stressClickHelper.Run(async () => await _fragment.SaveSettings(true));

            // false marks the fragment as not onboarding.
            _fragment = new NotificationSettingsEditFragment(false);
            // The fragment replaces whatever is in the content container.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content, _fragment).Commit();
        }
    }
}
