/*
 * Shows the general filter page for the activity list. NewIntent puts the page view model into a
 * static property, and OnCreate moves it into the instance, clears the static, registers this
 * activity as the model's presenter and fills a list adapter and the toolbar title from the model.
 * A back press goes through the dispatcher callback to the model's GoingBack, and the model then
 * closes the page through NavigateBack, which runs its completion handler before Finish.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.GeneralFiltering
{
    /// <summary>
    /// The general filter page (status, activity type, note and sorting); going back hands the
    /// selection to the page view model's delegate.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard |
        ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        Exported = false)]
    public class ActivityListGeneralFilteringActivity : AulaBaseAppCompatActivity, IActivityListGeneralFilteringPagePresenter
    {
        /// <summary>
        /// Hands the view model from NewIntent to OnCreate, since it is not put into the Intent.
        /// </summary>
        public static ActivityGeneralListFilteringPageViewModel PageViewModelStatic { get; set; }

        /// <summary>
        /// The instance copy used for the activity's whole life after OnCreate.
        /// </summary>
        public ActivityGeneralListFilteringPageViewModel PageViewModel;

        private ActivityListGeneralFilteringAdapter _adapter;
        private BackButtonPressedHandler _backHandler;

        public static Intent NewIntent(Context context, ActivityGeneralListFilteringPageViewModel pageViewModel)
        {
            // Only one model can be pending; a second NewIntent before OnCreate replaces the
            // first.
            PageViewModelStatic = pageViewModel;
            return new Intent(context, typeof(ActivityListGeneralFilteringActivity));
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PageViewModel = PageViewModelStatic;
            // Cleared once taken, so the static no longer refers to the model after the handoff.
            PageViewModelStatic = null;
            PageViewModel.SetPresenter(this);

            SetContentView(Resource.Layout.ComeGo_Overview_Filtering_General);
            // Registered with the dispatcher here and removed in OnDestroy.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            _adapter = new ActivityListGeneralFilteringAdapter(PageViewModel);
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            recyclerView.SetAdapter(_adapter);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            var title = toolbar.FindViewById<TextView>(Resource.Id.tvTitleToolbar);
            title.Text = PageViewModel.PageTitle;
            // The accessibility description is the title in lower case.
            title.ContentDescription = title.Text?.ToLower();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        public void OnBackButtonPressed()
        {
            PageViewModel.GoingBack();
        }

        public void NavigateBack(Action completionHandler)
        {
            // The completion handler runs before Finish, while the activity still exists.
            completionHandler?.Invoke();
            Finish();
        }
    }
}
