/*
 * Shows the absence tab as a RecyclerView whose adapter is driven by a ComeGoAbsencePageViewModel.
 * The fragment also acts as that view model's view: it refreshes the list, toggles a loading
 * spinner and opens the vacation and help screens. OnViewCreated builds the view model with this
 * fragment as its view, wires up the adapter and subscribes to profile-filter messages, and
 * OnDestroyView unsubscribes them again. The view model's IsShowing flag is set on resume and
 * cleared when the view is destroyed, and a filter change only triggers a reload while the flag is
 * set. Vacation screens receive their view model and child through static fields on
 * AbsenceVacationActivity, which are assigned just before each StartActivity.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.AbsenceTab.ViewHolders;
using TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation;
using TellaRa.Droid.Activities.Help;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.DTOs.ComeGo;
using TellaRa.DomainService.ComeGo.AbsencePage;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.ViewModels.Help.HelpWebView;

namespace TellaRa.Droid.Activities.ComeGo.AbsenceTab
{
    public class AbsenceTabFragment : AulaBaseFragment, ComeGoAbsencePageViewInterface, IProgressBar
    {
        /// <summary>
        /// The vacation navigation methods run their work through this helper.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private ComeGoAbsencePageViewModel _absencePageViewModel;
        private RecyclerView _absenceTabContainerRecyclerView;
        private RelativeLayout _spinner;
        private AbsenceTabContainerRecyclerViewAdapter _absenceTabContainerRecyclerViewAdapter;
        private ComeGoServiceManager _comeGoServiceManager = new ComeGoServiceManager();
        private ComeGoAbsenceDomainService _comeGoAbsenceDomainService = new ComeGoAbsenceDomainService();
        /// <summary>
        /// Created with a null argument and handed to the page view model in OnViewCreated.
        /// </summary>
        private ParentsDashboardViewModel _parentsDashboardViewModel = new ParentsDashboardViewModel(null);

        protected override string MainModuleType => "presence";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_absence_tab, container, false);
        }

        public override void OnViewCreated(View view, Bundle? savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // This must run first, because the RecyclerView found here is used just below and the
            // spinner is used by the loading methods.
            CreateView(view);

            // The fragment passes itself as the view interface, so the view model can call back
            // into RefreshTableView, the loading methods and the navigation methods.
            _absencePageViewModel = new ComeGoAbsencePageViewModel(_comeGoAbsenceDomainService, _comeGoServiceManager, _parentsDashboardViewModel, this);
            _absenceTabContainerRecyclerViewAdapter = new AbsenceTabContainerRecyclerViewAdapter(_absencePageViewModel);

            _absenceTabContainerRecyclerView.SetAdapter(_absenceTabContainerRecyclerViewAdapter);
            _absenceTabContainerRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));

            // Subscribing only after the view model exists matters because OnFilteringChanged
            // dereferences it. The matching unsubscribe is in OnDestroyView, so each view lifetime
            // holds one subscription.
            AttachEvents();
        }

        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();
            // Marks the page as visible so filter changes reload it; OnResume sets it too, so both
            // resume paths mark the page.
            _absencePageViewModel.IsShowing = true;
        }

        public override void OnResume()
        {
            base.OnResume();
            _absencePageViewModel.IsShowing = true;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            DetachEvents();
            // Cleared so that a filter message arriving after the view is gone does not start a
            // reload.
            _absencePageViewModel.IsShowing = false;
        }

        private void DetachEvents()
        {
            FilterProfileBarMessagingCenter.Unsubscribe(this);
        }

        private void AttachEvents()
        {
            FilterProfileBarMessagingCenter.Subscribe(this, (obj) => OnFilteringChanged());
        }

        private void OnFilteringChanged()
        {
            if (_absencePageViewModel.IsShowing)
            {
                // ChildFilterChanged runs on a thread-pool thread, which is why RefreshTableView
                // and the loading methods post their UI work through ThreadingUtils.
                Task.Run(_absencePageViewModel.ChildFilterChanged);
            }
        }

        private void CreateView(View view)
        {
            _absenceTabContainerRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.absence_tab_container_list);
            _spinner = view.FindViewById<RelativeLayout>(Resource.Id.absence_tab_loading_spinner);
        }

        public void RefreshTableView()
        {
            // NotifyDataSetChanged touches views, so it is posted through ThreadingUtils instead
            // of running on the caller's thread.
            ThreadingUtils.ExecuteOnMainThread(_absenceTabContainerRecyclerViewAdapter.NotifyDataSetChanged);
        }

        public void StopLoading()
        {
            // Posting is skipped when the spinner is already hidden or the view was never created.
            if (_spinner != null && _spinner.Visibility != ViewStates.Gone)
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _spinner.Visibility = ViewStates.Gone;
                });
        }

        public void StartLoading()
        {
            if (_spinner != null && _spinner.Visibility != ViewStates.Visible)
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _spinner.Visibility = ViewStates.Visible;
                });
        }

        /// <summary>
        /// Opens the vacation screen in edit mode (IsEditMode true, IsCreateMode false) for an
        /// existing vacation, but only when ShouldCreateVacation allows it; otherwise the tap does
        /// nothing.
        /// </summary>
        public void GoToEditVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child)
        {
            _stressClickHelper.Run(() =>
            {
                if (_absencePageViewModel.ShouldCreateVacation())
                {
                    var intent = new Android.Content.Intent(Activity, typeof(AbsenceVacationActivity));
                    intent.PutExtra("IsEditMode", true);
                    intent.PutExtra("IsCreateMode", false);
                    intent.PutExtra("VacationId", vacationId);
                    // These static fields carry objects that the intent cannot hold, and they are
                    // set right before StartActivity so the new activity reads the values from
                    // this tap.
                    AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationFor());
                    AbsenceVacationActivity.Child = child;
                    StartActivity(intent);
                }
            });
        }

        public void GoToEditVacationRegistration(long responseId)
        {
            // The lambda is async: the existing request is fetched first, and a null result opens
            // nothing.
            _stressClickHelper.Run(async () =>
            {
                var selectedVacation = await _comeGoServiceManager.GetExistingVacationRequest(responseId);

                if (selectedVacation != null)
                {
                    var intent = GuardianRegisterVacationOnEmployeeRequestActivity
                        .NewIntent(Context, selectedVacation, false, responseId);
                    StartActivity(intent);
                }
            });
        }

        public void GoToCreateNewVacation()
        {
            _stressClickHelper.Run(() =>
            {
                if (_absencePageViewModel.ShouldCreateVacation())
                {
                    var intent = new Android.Content.Intent(Activity, typeof(AbsenceVacationActivity));
                    intent.PutExtra("IsEditMode", true);
                    intent.PutExtra("IsCreateMode", true);
                    // Create mode (both flags true) passes no VacationId and uses only the
                    // children with custody, unlike the edit and view paths.
                    AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationWithCustodyFor());
                    StartActivity(intent);
                }
            });
        }

        /// <summary>
        /// Opens a read-only view (both flags false); unlike GoToEditVacation, it does not check
        /// ShouldCreateVacation.
        /// </summary>
        public void GoToVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child)
        {
            _stressClickHelper.Run(() =>
            {
                var intent = new Android.Content.Intent(Activity, typeof(AbsenceVacationActivity));
                intent.PutExtra("IsEditMode", false);
                intent.PutExtra("IsCreateMode", false);
                intent.PutExtra("VacationId", vacationId);
                AbsenceVacationActivity.VacationViewModel = new ParentsVacationComeGoViewModel(_absencePageViewModel.ChildrenToCreateVacationFor());
                AbsenceVacationActivity.Child = child;
                StartActivity(intent);
            });
        }

        public void GoToHelpPage(HelpWebViewModel helpText)
        {
            var intent = HelpWebActivity.NewIntent(Context, helpText);
            Context.StartActivity(intent);
        }
        
        /// <summary>
        /// The IProgressBar members forward to the spinner methods, so both interfaces drive the
        /// same spinner.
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
