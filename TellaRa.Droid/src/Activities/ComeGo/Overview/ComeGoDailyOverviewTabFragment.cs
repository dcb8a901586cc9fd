/*
 * Shows one day's overview list for a guardian inside a tab. The fragment inflates its layout,
 * connects a RecyclerView to a DailyOverviewAdapter and registers itself as the view model's
 * DailyOverviewInterface. Through that interface the view model calls back into BindDataToView,
 * ReloadItemHandler, the progress-bar methods and the two navigation methods. Each load is started
 * on every resume and on each profile-bar filter message; the subscription made in OnViewCreated
 * is removed in OnDestroyView. Every callback posts its view work to the main thread, so the view
 * model can call them from a background thread.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.DailyOverviewTab;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.CustomViewPager;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.ParentsDailyOverview;
using ParentsDailyOverviewViewModel = TellaRa.ViewModels.ComeGo.ParentsDailyOverview.ParentsDailyOverviewViewModel;
using ParentsDailyOverviewItemViewModel = TellaRa.ViewModels.ComeGo.ParentsDailyOverview.ParentsDailyOverviewItemViewModel;
using TellaRa.ViewModels.Notification;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.ComeGo.Overview
{
    public class ComeGoDailyOverviewTabFragment:
        AulaBaseFragment,
        IParentsDailyOverview,
        IProgressBar
    {
        /// <summary>
        /// Resolved from the service locator once, when the fragment instance is constructed, so
        /// each fragment keeps the same view model for its lifetime.
        /// </summary>
        private readonly ParentsDailyOverviewViewModel _dailyOverviewViewModel =
            ServiceLocator.Current.GetInstance<ParentsDailyOverviewViewModel>();
        
        private TextView _tvCurrentDate;
        private RecyclerView _dailyOverviewRv;
        private DailyOverviewAdapter _dailyOverviewAdapter;
        private RelativeLayout _progressBar;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            
            var view = inflater.Inflate(Resource.Layout.come_go_guardian_overview_tab_daily_overview_fragment, container, false);
            return view;
        }
        
        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            
            // Must be set before any load runs, so the results of the loads started in OnResume
            // and by profile-bar messages are reported to this fragment's views.
            _dailyOverviewViewModel.DailyOverviewInterface = this;
            _tvCurrentDate = view.FindViewById<TextView>(Resource.Id.daily_overview_current_date);
            _dailyOverviewRv = view.FindViewById<RecyclerView>(Resource.Id.daily_overview_rv);
            _progressBar = view.FindViewById<RelativeLayout>(Resource.Id.tabLayoutProgress);

            _dailyOverviewAdapter = new DailyOverviewAdapter();
            _dailyOverviewRv.SetAdapter(_dailyOverviewAdapter);
            _dailyOverviewRv.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            // The date header is set only here, so it keeps showing the day the view was created
            // if the screen stays open past midnight.
            _tvCurrentDate.Text = DateUtils.GetFullDate(DateTime.Today).ToUpper();

            // Paired with the Unsubscribe in OnDestroyView so a recreated view does not leave an
            // extra handler registered.
            FilterProfileBarMessagingCenter.Subscribe(this, OnProfileBarChanged);
        }
        
        /// <summary>
        /// The message payload is ignored; any profile-bar change reloads the whole list.
        /// </summary>
        private async void OnProfileBarChanged(object o)
        {
            await _dailyOverviewViewModel.LoadDailyOverviewItemViewModel();
        }

        /// <summary>
        /// Runs on every resume, including the return from the pick-up form or spare-time activity
        /// started below, so changes made there are shown.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            await _dailyOverviewViewModel.LoadDailyOverviewItemViewModel();
        }
        
        public override void OnDestroyView()
        {
            // Unsubscribing before the base teardown stops filter messages from starting loads
            // whose results would target views that are being destroyed.
            FilterProfileBarMessagingCenter.Unsubscribe(this);
            base.OnDestroyView();
        }
        
        #region Progress Bar

        /// <summary>
        /// The null check covers calls that arrive before OnViewCreated has found the view. Gone,
        /// not Invisible, so the hidden overlay takes no layout space.
        /// </summary>
        private void ShowProgressBar(bool isShow)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_progressBar != null)
                {
                    _progressBar.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
                }
            });
        }

        public void StartProgressBar()
        {
            ShowProgressBar(true);
        }

        public void StopProgressBar()
        {
            ShowProgressBar(false);
        }
        
        #endregion
        
        /// <summary>
        /// The row position comes from the current ChildrenList; an item no longer in the list
        /// gives -1 and is ignored, so no unrelated row is refreshed. The index is taken before the
        /// post to the main thread.
        /// </summary>
        public void ReloadItemHandler(ParentsDailyOverviewItemViewModel itemViewModel)
        {
            var index = _dailyOverviewViewModel.ChildrenList.IndexOf(itemViewModel);
            if (index < 0) return;
            
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _dailyOverviewAdapter.NotifyItemChanged(index);
            });
        }
        
        /// <summary>
        /// Replaces the adapter's data with the whole ChildrenList and redraws every row, unlike
        /// ReloadItemHandler, which refreshes a single row.
        /// </summary>
        public void BindDataToView()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _dailyOverviewAdapter.SetData(_dailyOverviewViewModel.ChildrenList);
                _dailyOverviewAdapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Without a presence template no form is opened. The form view model is filled with the
        /// item's profile, opening hours and template before being passed into the intent for
        /// ComeGoPickUpInfoFormActivity.
        /// </summary>
        public void NavigateToPickUpInfoForm(ParentsDailyOverviewItemViewModel itemViewModel, TellaRa.Enums.ComeGo.ActivityTypeEnum pickUpType,bool shouldShowExitTimeAndRemark)
        {
            if (itemViewModel.PresenceTemplate == null) return;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var pickUpInfoFormPageViewModel = ServiceLocator.Current.GetInstance<ParentsPickUpInfoFormPageViewModel>();

                pickUpInfoFormPageViewModel.SetPickUpInfoFormData(new ParentsPickUpInfoFormPageViewModel.PickUpInfoFormArgument
                {
                    InstitutionProfile = itemViewModel.InstitutionProfile,
                    ActivityType = pickUpType,
                    OpeningHours = itemViewModel.OpeningHours,
                    PresenceTemplate = itemViewModel.PresenceTemplate,
                    ShouldShowRemarkAndExitTime = shouldShowExitTimeAndRemark
                });
                
                StartActivity(AulaBaseAppCompatActivity<ParentsPickUpInfoFormPageViewModel>.NewIntent<ComeGoPickUpInfoFormActivity>(Activity, pickUpInfoFormPageViewModel));
            });
        }
        
        /// <summary>
        /// The argument is passed unchanged into the intent that starts
        /// SpareTimeActivityFormActivity.
        /// </summary>
        public void NavigateToSpareTimeActivity(SpareTimeActivityFormPageViewModel.SpareTimeActivityFormArgument argument)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                StartActivity(AulaBaseAppCompatActivity<SpareTimeActivityFormPageViewModel.SpareTimeActivityFormArgument>.NewIntent<SpareTimeActivityFormActivity>(Activity, argument));
            });
        }
    }
}
