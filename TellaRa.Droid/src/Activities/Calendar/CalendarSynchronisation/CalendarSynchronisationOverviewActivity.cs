/*
 * Lists calendar synchronisation configuration items from a view model and sends the user on to
 * the detail, creation or consent screens. NewIntent puts a new view model in a static field, and
 * OnCreate takes it over and clears that field. OnResume loads data only while _forceRefresh is
 * set, then rebuilds the list. A click on an item sets the flag again, so coming back here
 * reloads. After a return from the creation screen, the reload is followed by opening the detail
 * overview for the item that GetNewConfigurationItem returns.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Calendar.CalendarSynchronization;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
    [Activity(Exported = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaDetailsPageMaterialTheme")]
    public class CalendarSynchronisationOverviewActivity : AulaBaseAppCompatActivity
    {
        #region Class Variables
        private Toolbar _toolbar;
        private TextView _tvTitleToolbar;
        /// <summary>
        /// Hands the view model from NewIntent to OnCreate. The intent itself carries no data, so
        /// this field is the only link between the two calls.
        /// </summary>
        private static CalendarSynchronisationOverviewViewModel CalendarSynchronisationOverviewViewModelStatic;
        private CalendarSynchronisationOverviewViewModel _calendarSynchronisationOverviewViewModel;
        private RecyclerView recyclerView;
        private RecyclerView.LayoutManager layoutManager;
        /// <summary>
        /// Starts true so the first OnResume loads. A finished load clears it and OnItemClicked
        /// sets it again, so only a return from an item's screen triggers a reload.
        /// </summary>
        private bool _forceRefresh = true;
        private CalendarSynchronisationOverviewAdapter _calendarSyncAdapter;
        private Button _editConsent;
        /// <summary>
        /// Set only when the creation screen is opened. OnResume uses it once, after the next
        /// reload.
        /// </summary>
        private bool _shouldNavigateToDetail = false;
        #endregion

        #region Navigation
        public static Intent NewIntent(Context context)
        {
            Intent intent = new Intent(context, typeof(CalendarSynchronisationOverviewActivity));
            // Each call replaces any view model still waiting in the static field, so the most
            // recent NewIntent wins.
            CalendarSynchronisationOverviewViewModelStatic = new CalendarSynchronisationOverviewViewModel();
            return intent;
        }
        #endregion

        #region Lifecycle
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When State reports IsDestroyed, setup stops here, before the view model or any view
            // is assigned.
            if (State(savedInstanceState) == TellaRa.Droid.Utils.DeviceUtils.AppState.IsDestroyed) return;
            // Falls back to a new view model when the activity was created without NewIntent.
            this._calendarSynchronisationOverviewViewModel = CalendarSynchronisationOverviewViewModelStatic ?? new CalendarSynchronisationOverviewViewModel();
            // Cleared so that a later OnCreate not started through NewIntent does not reuse this
            // instance.
            CalendarSynchronisationOverviewViewModelStatic = null;
            SetContentView(Resource.Layout.activity_calendar_synchronization_user_overview);
            FindToolbarViews();
            SetToolbarViews();
            FindUIViews();
            SetUIViews();
        }

        /// <summary>
        /// This is async void, so the lifecycle call returns before FetchData finishes.
        /// _forceRefresh stays true until the load completes, so a second OnResume during the load
        /// starts another fetch.
        /// </summary>
        protected async override void OnResume()
        {
            base.OnResume();
            
            if (_forceRefresh == false) return;

            await FetchData();

            _forceRefresh = false;
            
            // Runs only after a return from the creation screen. The flag is cleared first so the
            // detail screen opens once, not on every resume.
            if (_shouldNavigateToDetail == false) return;
            
            _shouldNavigateToDetail = false;
            var newConfigurationItem = _calendarSynchronisationOverviewViewModel.GetNewConfigurationItem();
            // If the item returned still has no Configuration, the user simply stays on the list.
            if(newConfigurationItem.Configuration == null) return;
            StartActivity(CalendarSynchronisationDetailedOverviewActivity.NewIntent(this, 
                newConfigurationItem));
        }
        #endregion

        #region Data
        /// <summary>
        /// Waits for the view model to load, then rebuilds the whole list through SetUI, because
        /// the adapter reads the view model's items directly.
        /// </summary>
        private async Task FetchData(){
            await _calendarSynchronisationOverviewViewModel.FetchData();
            SetUI();
        }
        #endregion

        #region Setup
        private void FindToolbarViews(){
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tv_title_toolbar);
        }

        private void SetToolbarViews(){
            _toolbar.SetBackgroundResource(Resource.Color.colorAppBarBackground);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            
            _tvTitleToolbar.Text = CalendarSynchronisationConsentViewModel.CalendarSynchronisationTitle;
            _tvTitleToolbar.ContentDescription = CalendarSynchronisationConsentViewModel.CalendarSynchronisationTitle;
        }

        private void FindUIViews(){
            _editConsent = this.FindViewById<Button>(Resource.Id.edit_consent);
            
            recyclerView = this.FindViewById<RecyclerView>(Resource.Id.user_overview_recycler_view);
        }

        private void SetUIViews(){
            _editConsent.Text = CalendarSynchronisationConsentViewModel.EditConsentText;
            // The visible label and its accessibility text come from the same string. Only the
            // accessibility text is lowercased.
            _editConsent.ContentDescription = CalendarSynchronisationConsentViewModel.EditConsentText.ToLower();
            _editConsent.Click += GoToEdit;
        }

        /// <summary>
        /// Called after every fetch. It creates a new adapter and a new layout manager each time
        /// and subscribes the click handler on that new adapter. The ItemDecorationCount check adds
        /// the divider only on the first call, so dividers do not stack up on each refresh.
        /// </summary>
        private void SetAdapter(){
            recyclerView.HasFixedSize = true;
            _calendarSyncAdapter = new(_calendarSynchronisationOverviewViewModel);

            layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            
            if (recyclerView.ItemDecorationCount == 0)
            {
                var itemDecoration = new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical);
                var drawable = GetDrawable(Resource.Drawable.custom_divider);
                itemDecoration.Drawable = drawable;
                recyclerView.AddItemDecoration(itemDecoration);
            }

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.SetAdapter(_calendarSyncAdapter);
            _calendarSyncAdapter.OnItemClick += OnItemClicked;
        }

        #endregion

        #region State Controll
        private void SetUI() => SetAdapter();
        
        /// <summary>
        /// Sets _forceRefresh so the list reloads when the user returns, and stores the clicked
        /// item on the view model as MostRecentSelectedItem before leaving this screen.
        /// </summary>
        private void OnItemClicked(CalendarSynchronisationConfigurationItemViewModel itemViewModel)
        {
            _forceRefresh = true;
            _calendarSynchronisationOverviewViewModel.MostRecentSelectedItem = itemViewModel;

            // For example, an item with HasConfiguration false opens the creation screen and sets
            // _shouldNavigateToDetail. On return, OnResume reloads the list and then opens the
            // detail overview.
            if (itemViewModel.HasConfiguration)
            {
                StartActivity(CalendarSynchronisationDetailedOverviewActivity.NewIntent(this, itemViewModel));
            } else
            {
                _shouldNavigateToDetail = true;
                StartActivity(CalendarSynchronisationCreationActivity.NewIntent(this, itemViewModel));
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Finish only marks this activity to close. StartActivity still runs afterwards and opens
        /// the consent screen in edit mode, and that screen's back handler opens a new overview.
        /// </summary>
        private void GoToEdit(object sender, EventArgs args)
        {
            Finish();
            StartActivity(CalendarSynchronisationActivity.NewIntent(this, new CalendarSynchronisationModel(true), true));
        }
        #endregion
    }
}
