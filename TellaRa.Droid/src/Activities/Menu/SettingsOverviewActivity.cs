/*
 * Builds the settings menu: a toolbar with a custom title and four tappable rows whose labels come
 * from static SettingsOverviewViewModel members. OnCreate must set the layout before CreateToolbar
 * and CreateViews, since both look up views in it. A tap on any row opens another activity. Every
 * navigation goes through one shared HandlingStressClickHelper instance. Callers can build the
 * launch intent with NewIntent.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.UserProfile.DeviceSettings;
using TellaRa.Droid.Activities.UserProfile.NotificationSettings;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Settings;
using System;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Menu
{
    /// <summary>
    /// Exported is true, so the activity can be started from outside the app, and the listed
    /// configuration changes do not recreate it.
    /// </summary>
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = true)]
    public class SettingsOverviewActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// One instance is shared by all four click handlers, so any state it keeps applies across
        /// the buttons rather than per row.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        private Toolbar _toolbar;
        private TextView _toolbarTitle;

        private LinearLayout _editShortcutsButton;
        private LinearLayout _appHistoryButton;
        private LinearLayout _notificationSettingsButton;
        private LinearLayout _clearNotificationButton;

        private TextView _editShortcutsTextView;
        private TextView _appHistoryTextView;
        private TextView _notificationSettingsTextView;
        private TextView _clearNotificationTextView;

        /// <summary>
        /// Only the target class is set and no extras are added, so this screen needs no input
        /// data.
        /// </summary>
        public static Intent NewIntent(Context context)
        {
            return new Intent(context, typeof(SettingsOverviewActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the base class's State check reports IsDestroyed, setup stops here and every
            // view field stays null. The click handlers are attached further down, so none of them
            // can fire in that case.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;

            SetContentView(Resource.Layout.aaa_settings_overview_page);
            CreateToolbar();
            CreateViews();
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_holder);
            _toolbar.SetBackgroundResource(Resource.Color.aula_white);

            // The support action bar exists only after SetSupportActionBar, so the next call must
            // follow it. Its built-in title is hidden because toolbar_title shows the text
            // instead.
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            // The title view is looked up within the toolbar rather than across the whole layout.
            _toolbarTitle = _toolbar.FindViewById<TextView>(Resource.Id.toolbar_title);
            _toolbarTitle.Text = SettingsOverviewViewModel.Title;
        }

        private void CreateViews()
        {
            _editShortcutsButton = FindViewById<LinearLayout>(Resource.Id.editGenies);
            _appHistoryButton = FindViewById<LinearLayout>(Resource.Id.History);
            _notificationSettingsButton = FindViewById<LinearLayout>(Resource.Id.Messages);
            _clearNotificationButton = FindViewById<LinearLayout>(Resource.Id.ClearMessages);

            _editShortcutsTextView = FindViewById<TextView>(Resource.Id.editGenies_txt);
            _appHistoryTextView = FindViewById<TextView>(Resource.Id.History_txt);
            _notificationSettingsTextView = FindViewById<TextView>(Resource.Id.Messages_txt);
            _clearNotificationTextView = FindViewById<TextView>(Resource.Id.ClearMessages_txt);

            _editShortcutsTextView.Text = SettingsOverviewViewModel.EditShortcuts;
            _appHistoryTextView.Text = SettingsOverviewViewModel.AppHistory;
            _notificationSettingsTextView.Text = SettingsOverviewViewModel.NotificationSettingsText;
            _clearNotificationTextView.Text = SettingsOverviewViewModel.ClearNotificationText;

            _editShortcutsButton.Click += OnEditShortcutsButtonClick;
            _appHistoryButton.Click += OnAppHistoryButtonClick;
            _notificationSettingsButton.Click += OnNotificationSettingsClick;
            _clearNotificationButton.Click += OnClearNotificationClick;
        }


        /// <summary>
        /// Opens ClearNotificationActivity by class; the Type overload of StartActivity builds the
        /// intent from this activity's context.
        /// </summary>
        private void OnClearNotificationClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                StartActivity(typeof(ClearNotificationActivity));
            });
        }

        private void OnNotificationSettingsClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                StartActivity(typeof(NotificationSettingsActivity));
            });
        }

        /// <summary>
        /// Although the row is labelled as app history, this opens ProfileDeviceSettingsActivity.
        /// </summary>
        private void OnAppHistoryButtonClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                Intent intent = new Intent(this, typeof(ProfileDeviceSettingsActivity));
                StartActivity(intent);
            });
        }

        /// <summary>
        /// Uses the target's own NewIntent factory instead of building the intent here.
        /// </summary>
        private void OnEditShortcutsButtonClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                Intent intent = SettingsEditShortcutsActivity.NewIntent(this);
                StartActivity(intent);
            });
        }
    }
}
