/*
 * Shows a list where the user picks a department and toggles groups to filter the activity list.
 * NewIntent puts nothing on the intent and stores the page view model in a static property, and
 * OnCreate moves it into the PageViewModel field. OnCreate then registers the activity as
 * presenter, builds the views and fills the list. The adapter reads PageViewModel from this
 * activity, so the field must be set before BindViews runs. Back presses go to the view model,
 * which can call back into ReloadListView or NavigateBack through the presenter interface.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;

using DepartmentCompactViewModel =
    TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department.FilteringDepartmentViewModel;

using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard |
        ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        Exported = false)]
    public class ActivityListDepartmentAndGroupsFilteringActivity : AulaBaseAppCompatActivity, IDepartmentAndGroupFilteringPagePresenter
    {
        /// <summary>
        /// Handoff slot holding one pending view model. A second NewIntent call before the first
        /// activity's OnCreate replaces the value, so both activities would read the later one.
        /// </summary>
        public static DepartmentAndGroupFilteringPageViewModel PageViewModelStatic { get; set; }

        /// <summary>
        /// Instance copy that the adapter reads on every count, bind and click, so it always sees
        /// the value held here and not the static.
        /// </summary>
        public DepartmentAndGroupFilteringPageViewModel PageViewModel;

        private Toolbar _toolbar;
        private RecyclerView _recyclerView;
        private TextView _tvTitleToolbar;
        private ActivityListDepartmentAndGroupsFilteringActivityAdapter _adapter;
        private BackButtonPressedHandler _backHandler;

        /// <summary>
        /// Only the static property carries the view model, so the caller must start this intent
        /// before making another NewIntent call.
        /// </summary>
        public static Intent NewIntent(Context context, DepartmentAndGroupFilteringPageViewModel pageViewModel)
        {
            var intent = new Intent(context, typeof(ActivityListDepartmentAndGroupsFilteringActivity));
            PageViewModelStatic = pageViewModel;
            return intent;
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If the activity is recreated without a fresh NewIntent call, this value is null and
            // the activity finishes.
            PageViewModel = PageViewModelStatic;
            // Cleared as soon as it is read, so the static no longer holds the view model and a
            // later creation cannot pick up one meant for an earlier screen.
            PageViewModelStatic = null;
            if (PageViewModel == null)
            {
                Finish();
                return;
            }
            // Registered before any list work, so the view model can already call ReloadListView
            // or NavigateBack on this activity.
            PageViewModel.SetPresenter(this);

            SetContentView(Resource.Layout.ComeGo_Overview_Filtering_DepartmentAndGroups);
            // Back presses reach OnBackButtonPressed through the dispatcher callback, which
            // OnDestroy removes again.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);
            BindViews();
            ReloadListView();
        }

        protected override void OnDestroy()
        {
            // Null-conditional because OnCreate can finish early, before the handler is created.
            _backHandler?.Remove();
            base.OnDestroy();
        }

        private void BindViews()
        {
            _adapter = new ActivityListDepartmentAndGroupsFilteringActivityAdapter(this);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);
            CreateToolbar();
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.colorBlueDark);

            SetSupportActionBar(_toolbar);
            // The default action bar title is hidden because the custom TextView in the toolbar
            // shows the title.
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = (TextView)_toolbar.FindViewById(Resource.Id.tvTitleToolbar);
            _tvTitleToolbar.Text = DepartmentAndGroupFilteringPageViewModel.PAGE_TITLE;
            _tvTitleToolbar.ContentDescription = DepartmentAndGroupFilteringPageViewModel.PAGE_TITLE.ToLower();
            _tvTitleToolbar.SetTextColor(Android.Graphics.Color.White);

        }

        /// <summary>
        /// The adapter keeps its own copies of the department and group arrays, so BoundData must
        /// re-read them before the full redraw or the list would show the old contents.
        /// </summary>
        public void ReloadListView()
        {
            _adapter.BoundData();
            _adapter.NotifyDataSetChanged();
        }

        public void NavigateBack()
        {
            Finish();
        }

        /// <summary>
        /// Does not finish the activity itself; leaving happens only if the view model calls
        /// NavigateBack.
        /// </summary>
        public void OnBackButtonPressed()
        {
            PageViewModel.BackButtonPressed();
        }
    }
}
