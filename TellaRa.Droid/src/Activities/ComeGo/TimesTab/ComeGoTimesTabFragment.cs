/*
 * Lists the parent's children and opens the times screen for the child that is tapped. Data loads
 * on every resume and again whenever the profile-filter message arrives. Each load shows the
 * progress bar and fetches children through the shared dashboard view model. It then either binds
 * the list or, when there is exactly one child, opens that child's times page directly and closes
 * the hosting activity. The chosen child id reaches the next activity through a static field that
 * is set just before StartActivity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo;
using TellaRa.DataManager;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    public class ComeGoTimesTabFragment : AulaBaseFragment, IProgressBar, IHasTitle
    {
        public string Title => ParentsPlanningPageViewModel.TEXT_TIMES_TAB_NAME;

        RecyclerView _timeTabRecyclerView;
        ComeGoTimesTabChooseChildAdapter _recyclerViewAdapter;
        OutOfBoundCatchingLinearLayoutManager _layoutManager;
        /// <summary>
        /// Taken from the service locator; ChildrensStatus is read from it after each fetch, and
        /// the adapter is handed that same list object.
        /// </summary>
        readonly ParentsDashboardViewModel _dashboardViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<ParentsDashboardViewModel>();

        ProgressBar _progressBar;
        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Subscription keyed on this fragment; the reload is posted to the main thread before
            // LoadData starts.
            FilterProfileBarMessagingCenter.Subscribe<object>(this, obj =>
                ThreadingUtils.ExecuteOnMainThread(async () => await LoadData()));
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs the load on a thread-pool thread, which is why every UI change in LoadData and
            // its helpers is posted to the main thread.
            Task.Run(LoadData);
        }

        private async Task LoadData()
        {
            try
            {
                // The finally block hides the bar again even if the fetch throws; the exception
                // still propagates to the caller.
                StartProgressBar();

                await _dashboardViewModel.FetchChildrenList(false);

                // When CheckIfShouldContinue returns false after the await, nothing is bound, but
                // the finally block still hides the progress bar.
                if (!this.CheckIfShouldContinue()) return;
                
                // With exactly one child, that child's times page opens directly. With zero, two
                // or more children, the list is bound, and zero children shows no rows.
                if (_dashboardViewModel.ChildrensStatus.Count == 1)
                    NavigateToTimesOfOnlySelectedChildAndDismissPage();
                else
                    BindData();
            }
            finally
            {
                StopProgressBar();
            }
        }

        private void BindData()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _recyclerViewAdapter.Children = _dashboardViewModel.ChildrensStatus;
                _recyclerViewAdapter.NotifyDataSetChanged();
            });
        }

        private void NavigateToTimesOfOnlySelectedChildAndDismissPage()
        {
            // The caller has already checked Count == 1, so First() has an item. The id is read
            // here so that the posted lambda captures the value.
            var childInstProfileId = _dashboardViewModel.ChildrensStatus.First().UniStudentId;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                NavigateToTimesPageOfChildHandler(childInstProfileId);
                // Finishing the host activity right after starting the times page means going back
                // from that page does not return to a one-row list.
                Activity?.Finish();
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.ComeGo_AssignedChildrenList_Fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.ComeGo_AssignedChildrenList_ProgressBar);
            _timeTabRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.ComeGo_AssignedChildrenListRecyclerView);
            _recyclerViewAdapter = new ComeGoTimesTabChooseChildAdapter();
            _recyclerViewAdapter.OnItemClick += OnChildClick;
            _layoutManager = new OutOfBoundCatchingLinearLayoutManager(Activity);

            _timeTabRecyclerView.SetAdapter(_recyclerViewAdapter);
            _timeTabRecyclerView.SetLayoutManager(_layoutManager);
        }

        private void OnChildClick(ComeGoConfigurationChildViewModel childStatus)
        {
            _stressClickHelper.Run(() =>
            {
                // Tapped children without a name open nothing.
                if (!string.IsNullOrEmpty(childStatus.UniStudent.Name))
                    NavigateToTimesPageOfChildHandler(childStatus.UniStudentId);
            });
        }

        void NavigateToTimesPageOfChildHandler(long childInstProfileId)
        {
            Intent intent = new Intent(Activity, typeof(ComeGoViewTimesActivity));
            // Static hand-off that ComeGoViewTimesActivity.OnCreate reads and resets to -1, so it
            // must be set before StartActivity.
            ComeGoViewTimesActivity.ChildInstProfileId = childInstProfileId;
            StartActivity(intent);
        }

        /// <summary>
        /// The null check covers calls before OnViewCreated has found the bar; the visibility
        /// change itself is posted to the main thread.
        /// </summary>
        public void StartProgressBar()
        {
            if (_progressBar != null)
            {
                ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Visible);
            }
        }

        /// <summary>
        /// Same guard and main-thread posting as StartProgressBar.
        /// </summary>
        public void StopProgressBar()
        {
            if (_progressBar != null)
            {
                ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Gone);
            }
        }
    }
}
