/*
 * Shows a parent's vacation and vacation-request lists for the presence module as one sectioned
 * RecyclerView, with a loading spinner over it. OnViewCreated finds the views, then builds a
 * ComeGoAbsencePageViewModel that gets this fragment as its view interface, and an adapter that
 * reads every section and cell from that view model. OnResume asks the view model to fetch data,
 * and the view model is expected to call back into RefreshTableView and the spinner methods. The
 * GoTo methods are the navigation targets for cell and button taps. The vacation screen gets its
 * view model and child through static properties on AbsenceVacationActivity, set just before
 * StartActivity.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.DomainService.ComeGo.AbsencePage;
using TellaRa.DTOs.ComeGo;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders;
using TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;
using CommonServiceLocator;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    public class VacationRequestPageFragment : AulaBaseFragment, ComeGoAbsencePageViewInterface, IProgressBar, IHasTitle
    {
        public string Title => ParentsPlanningPageViewModel.TEXT_VACATION_REQUEST_TAB_NAME;

        protected override string MainModuleType => "presence";
        /// <summary>
        /// One helper instance wraps all four navigation methods, so every tap-driven navigation
        /// from this fragment goes through the same object.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        private ComeGoServiceManager _comeGoServiceManager = new();
        private ComeGoAbsenceDomainService _comeGoAbsenceDomainService = new ComeGoAbsenceDomainService();
        /// <summary>
        /// Resolved from the service locator when the fragment is constructed, not injected, so it
        /// must be registered before this fragment is created.
        /// </summary>
        private readonly ParentsDashboardViewModel _parentsDashboardViewModel =
            ServiceLocator.Current.GetInstance<ParentsDashboardViewModel>();
        /// <summary>
        /// Null until OnViewCreated runs, and OnResume and every navigation method use it without a
        /// check.
        /// </summary>
        private ComeGoAbsencePageViewModel _absencePageViewModel;

        private RecyclerView _absenceTabContainerRecyclerView;
        private RelativeLayout _spinner;
        private AbsenceTabContainerRecyclerViewAdapter _absenceTabContainerRecyclerViewAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_comego_absence_container, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            CreateView(view);
            
            // This is built after CreateView because the view model holds this fragment as its
            // view interface. That means its callbacks can reach _spinner and the adapter.
            _absencePageViewModel = new ComeGoAbsencePageViewModel(_comeGoAbsenceDomainService,_comeGoServiceManager, _parentsDashboardViewModel, this);

            _absenceTabContainerRecyclerViewAdapter = new AbsenceTabContainerRecyclerViewAdapter(_absencePageViewModel);

            _absenceTabContainerRecyclerView.SetAdapter(_absenceTabContainerRecyclerViewAdapter);
            // The list uses a custom linear layout manager rather than the stock
            // LinearLayoutManager.
            _absenceTabContainerRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
        }

        /// <summary>
        /// async void is the only shape an override of OnResume can take. Any exception from
        /// FetchDataAsync is therefore not returned to a caller. The fetch runs again on every
        /// resume, so the lists reload when the user comes back from a vacation screen.
        /// </summary>
        public override async void OnResume()
        {   
            base.OnResume();
            await _absencePageViewModel.FetchDataAsync();
        }

        private void CreateView(View view)
        {
            _absenceTabContainerRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.absence_container_recycle_view);
            _spinner = view.FindViewById<RelativeLayout>(Resource.Id.loadingSpinnerAbsence);
        }

        public void RefreshTableView()
        {
            // The view model may call this from a background continuation, so NotifyDataSetChanged
            // is handed to the main thread.
            ThreadingUtils.ExecuteOnMainThread(_absenceTabContainerRecyclerViewAdapter.NotifyDataSetChanged);
        }

        public void StopLoading()
        {
            // The visibility check runs on the calling thread, and only the change is sent to the
            // main thread. This skips a post when the spinner is already hidden, or when the view
            // is not yet created and _spinner is still null.
            if (_spinner != null && _spinner.Visibility != ViewStates.Gone)
            {
                ThreadingUtils.ExecuteOnMainThread( () =>
                {
                    _spinner.Visibility = ViewStates.Gone;
                });
            }
        }

        public void StartLoading()
        {
            if (_spinner != null && _spinner.Visibility != ViewStates.Visible)
            {
                ThreadingUtils.ExecuteOnMainThread( () =>
                {
                    _spinner.Visibility = ViewStates.Visible;
                });
            }
        }

        /// <summary>
        /// Opens an existing vacation in edit mode. Unlike GoToVacation, it goes ahead only when
        /// ShouldCreateVacation returns true.
        /// </summary>
        public void GoToEditVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child)
        {
            _stressClickHelper.Run(() =>
            {
                if (_absencePageViewModel.ShouldCreateVacation())
                {
                    Intent absenceVacationIntent = new Intent(Activity, typeof(AbsenceVacationActivity));
                    absenceVacationIntent.PutExtra("IsEditMode", true);
                    absenceVacationIntent.PutExtra("IsCreateMode", false);
                    absenceVacationIntent.PutExtra("VacationId", vacationId);
                    // The activity reads these static properties rather than intent extras, so
                    // they must be assigned before StartActivity. Each navigation overwrites the
                    // previous values.
                    AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationFor());
                    AbsenceVacationActivity.Child = child;
                    StartActivity(absenceVacationIntent);
                }
            });
        }

        /// <summary>
        /// Fetches the stored request for responseId before navigating. A null result leaves the
        /// user on this page with no feedback.
        /// </summary>
        public void GoToEditVacationRegistration(long responseId)
        {
            // The lambda is async, so the helper only sees the Task it returns and the activity
            // starts after the network call completes.
            _stressClickHelper.Run(async () =>
            {
                var existingVacationRequest =  await _comeGoServiceManager.GetExistingVacationRequest(responseId);
                if (existingVacationRequest != null)
                {
                    var intent =
                        GuardianRegisterVacationOnEmployeeRequestActivity.NewIntent(this.Context,
                            existingVacationRequest, false, responseId);
                    StartActivity(intent);
                }
            });
        }

        /// <summary>
        /// Create mode passes no VacationId. It sets IsEditMode and IsCreateMode both to true.
        /// </summary>
        public void GoToCreateNewVacation()
        {
            _stressClickHelper.Run(() =>
            {
                if (_absencePageViewModel.ShouldCreateVacation())
                {
                    Intent absenceVacationIntent = new Intent(Activity, typeof(AbsenceVacationActivity));
                    absenceVacationIntent.PutExtra("IsEditMode", true);
                    absenceVacationIntent.PutExtra("IsCreateMode", true);
                    // Create mode uses ChildrenToCreateVacationWithCustodyFor, whereas the edit
                    // and view paths use ChildrenToCreateVacationFor.
                    AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationWithCustodyFor());
                    StartActivity(absenceVacationIntent);
                }
            });   
        }

        /// <summary>
        /// A read-only view: both mode flags are false and no ShouldCreateVacation check is made.
        /// </summary>
        public void GoToVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child)
        {
            _stressClickHelper.Run(() =>
            {
                Intent absenceVacationIntent = new Intent(Activity, typeof(AbsenceVacationActivity));
                absenceVacationIntent.PutExtra("IsEditMode", false);
                absenceVacationIntent.PutExtra("IsCreateMode", false);
                absenceVacationIntent.PutExtra("VacationId", vacationId);
                AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationFor());
                AbsenceVacationActivity.Child = child;
                StartActivity(absenceVacationIntent);
            });
        }

        /// <summary>
        /// IProgressBar callers reach the same spinner as the ComeGoAbsencePageViewInterface
        /// loading calls.
        /// </summary>
        public void StartProgressBar()
        {
            StartLoading();
        }

        public void StopProgressBar()
        {
            StopLoading();
        }
    }
}
