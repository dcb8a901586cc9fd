/*
 * Builds the clear-notifications screen: a toolbar with a title and a clear button, and a list of
 * modules above it. The adapter gets the view model and its modules once, and the clear button's
 * tap goes straight to the adapter's OnClearNotifications handler.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.RemotePushNotifications;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    /// <summary>
    /// Lets the user pick modules and clear their notification badges.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Exported = false)]
    public class ClearNotificationActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Created with the activity; its Modules list is handed to the adapter once, in OnCreate.
        /// </summary>
        private readonly ClearNotificationViewModel _viewModel = new ClearNotificationViewModel();
        private ClearNotificationsModulesAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Setup stops here when the base reports a destroyed state.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.activity_clear_notification);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // The bar's own title is hidden, so the toolbar_title text view shows the text
            // instead.
            SupportActionBar?.SetDisplayShowTitleEnabled(false);
            var title = FindViewById<TextView>(Resource.Id.toolbar_title);
            title.Text = ClearNotificationViewModel.Title;
            title.ContentDescription = ClearNotificationViewModel.AccessTitle;
            FindViewById<TextView>(Resource.Id.title).Text = ClearNotificationViewModel.SubTitle;

            _adapter = new ClearNotificationsModulesAdapter();
            // The adapter gets its data before it is attached to the list.
            _adapter.SetData(_viewModel, _viewModel.Modules);
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            recyclerView.SetAdapter(_adapter);

            var clearButton = FindViewById<Button>(Resource.Id.toolbar_save);
            clearButton.Text = ClearNotificationViewModel.ClearBtnName;
            // The activity does no clearing itself; the tap is handled by the adapter, which holds
            // the module list.
            clearButton.Click += _adapter.OnClearNotifications;
        }
    }
}
