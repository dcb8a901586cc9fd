/*
 * Lists vacation registrations for staff, with a department and group filter button, a create
 * button and pull-to-refresh. VacationRegistrationOverviewViewModel holds the list, paging and
 * filter state. It receives this fragment as IVacationRegistrationOverviewViewModelInterface, and
 * the public members here are the callbacks through which it toggles the spinner, updates the
 * header and buttons, and refreshes, clears or extends the list. The view model outlives view
 * recreation, while views, adapter and handlers are rebuilt in OnViewCreated and removed in
 * OnDestroyView. Reloads happen on resume when the filters changed, on pulls, and on filter or
 * profile-bar changes while IsShowing is true.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using TellaRa.DomainService.ComeGo;
using TellaRa.Droid.Activities.Calendar.Vacation.Details;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.RequestRegisterVacation;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.RequestRegisterVacation;
using TellaRa.ViewModels.ComeGo.VacationRegistrationOverview;
using AndroidX.SwipeRefreshLayout.Widget;

namespace TellaRa.Droid.Activities.ComeGoStaff.VacationRegistrationOverview; 
public class VacationRegistrationOverviewFragment : AulaBaseFragment, 
    IActivityListFilteringPresenter, IVacationRegistrationOverviewViewModelInterface 
{
    protected override string MainModuleType => "presence";

    private Button _institutionFilterBtn;
    private ImageView _createVacationRegistrationBtn;
    private RecyclerView _vacationRegistrationOverviewRecyclerView;
    private VacationRegistrationOverviewListAdapter _vacationRegistrationOverviewListAdapter;
    private SwipeRefreshLayout _swipeRefreshView;
    private LinearLayout _headerLl;
    private VacationRegistrationOverviewViewModel _vacationRegistrationOverviewViewModel;
    private readonly HandlingStressClickHelper _stressClickHelper = new();

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        return inflater.Inflate(Resource.Layout.fragment_vacation_registration_overview, container, false);
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        
        // Views must be looked up before RegisterEvents attaches handlers to them.
        CreateView(view);
        RegisterEvents();

        // ??= keeps the existing view model when only the view is recreated, so its list and
        // filter state persist. The adapter is always rebuilt around it for the new RecyclerView.
        _vacationRegistrationOverviewViewModel ??= new VacationRegistrationOverviewViewModel(this, new ComeGoServiceManager(),
            new ComeGoEmployeeDashboardWeekOverviewDomainService(), null);
        _vacationRegistrationOverviewViewModel.Filter.SetPresenter(this);
        _vacationRegistrationOverviewListAdapter = new VacationRegistrationOverviewListAdapter(_vacationRegistrationOverviewViewModel);
        _vacationRegistrationOverviewRecyclerView.SetAdapter(_vacationRegistrationOverviewListAdapter);
        _vacationRegistrationOverviewRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context!));
    }

    public override void OnMainModuleResume()
    {
        base.OnMainModuleResume();
        
        ReloadData();
    }

    public override void OnResume()
    {
        base.OnResume();
        
        ReloadData();
    }

    /// <summary>
    /// Shared by OnResume and OnMainModuleResume. It reloads only when the view model's
    /// _filtersChanged flag is set, and marks the view model as showing in every case, which lets
    /// profile-bar messages trigger refreshes.
    /// </summary>
    private void ReloadData()
    {
        if (_vacationRegistrationOverviewViewModel._filtersChanged)
        {
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                await _vacationRegistrationOverviewViewModel.ReloadData();
            });
        }

        _vacationRegistrationOverviewViewModel.IsShowing = true;
    }

    public override void OnMainModulePause()
    {
        // Clearing IsShowing stops profile-bar messages from refreshing the list while the module
        // is off screen.
        _vacationRegistrationOverviewViewModel.IsShowing = false;
        base.OnMainModulePause();
    }

    public override void OnDestroyView()
    {
        // Handlers and the messaging-center subscription are removed before the view is torn down,
        // so they do not stay attached to the old views.
        DetachEvents();
        base.OnDestroyView();
    }

    private void CreateView(View view)
    {
        _institutionFilterBtn = view.FindViewById<Button>(Resource.Id.FragmentVacationListOverview_institutionFilterBtn);
        _vacationRegistrationOverviewRecyclerView =
            view.FindViewById<RecyclerView>(Resource.Id.FragmentVacationListOverview_vacationRegistrationOverviewRv);
        _createVacationRegistrationBtn =
            view.FindViewById<ImageView>(Resource.Id.FragmentVacationListOverview_createVacationRegistrationBtn);
        _swipeRefreshView = view.FindViewById<SwipeRefreshLayout>(Resource.Id.FragmentVacationListOverview_swipeRefreshView);
        _headerLl = view.FindViewById<LinearLayout>(Resource.Id.FragmentVacationListOverview_headerLl);
    }

    /// <summary>
    /// Runs on the main thread, like the other view-updating callbacks, and shows or hides the
    /// create button according to ShowCreateBtn.
    /// </summary>
    public void SetCreateButtonVisibility()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _createVacationRegistrationBtn.SetVisibility(_vacationRegistrationOverviewViewModel.ShowCreateBtn);
        });
    }

    /// <summary>
    /// Sets the filter button label. Both the button and its header row are hidden when
    /// HideInstitutionFilterBtn is true.
    /// </summary>
    public void SetupGroupFilterText(string groupFilterText)
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _institutionFilterBtn.Text = groupFilterText;
            _institutionFilterBtn.SetVisibility(!_vacationRegistrationOverviewViewModel.HideInstitutionFilterBtn);
            _headerLl.SetVisibility(!_vacationRegistrationOverviewViewModel.HideInstitutionFilterBtn);
        });
    }

    /// <summary>
    /// Reached from the filter presenter and from the profile-bar subscription; the view model
    /// decides what to reload.
    /// </summary>
    public async void OnFilteringChanged()
    {
        await _vacationRegistrationOverviewViewModel.FilterChanged();
    }

    public void RefreshTableView()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _vacationRegistrationOverviewListAdapter.NotifyDataSetChanged();
        });
    }

    private void RegisterEvents()
    {
        _institutionFilterBtn.Click += OnFilterBtnClicked;
        _createVacationRegistrationBtn.Click += OnCreateVacationRegistrationBtn;
        InitPullToRefresh();
        // The subscription is tied to the view's lifetime, since DetachEvents removes it, and it
        // acts only while the view model's IsShowing is true.
        FilterProfileBarMessagingCenter.Subscribe(this, _ => 
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                if (_vacationRegistrationOverviewViewModel.IsShowing)
                {
                    OnFilteringChanged();
                }
            })
        );
    }

    private void InitPullToRefresh()
    {
        _swipeRefreshView.SetColorSchemeColors(Resource.Color.bright_blue);
        _swipeRefreshView.Refresh += OnRefreshSwipedAsync;
    }

    /// <summary>
    /// The handler returns at once. The reload and the full table notification run inside the async
    /// lambda given to _stressClickHelper.
    /// </summary>
    private void OnRefreshSwipedAsync(object sender, EventArgs e)
    {
        _stressClickHelper.Run(async () =>
        {
            await _vacationRegistrationOverviewViewModel.ReloadData();
            RefreshTableView();
        });
    }

    private void OnFilterBtnClicked(object sender, EventArgs e)
    {
        var intent = ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(Context!, _vacationRegistrationOverviewViewModel.Filter.GetDepartmentAndGroupFilteringPageViewModel());
        StartActivity(intent);
    }

    private void OnCreateVacationRegistrationBtn(object sender, EventArgs e)
    {
        // Each tap starts the request and register screen with a fresh page view model.
        StartActivity(RequestRegisterVacationActivity.NewIntent(Context!, new RequestRegisterVacationPageViewModel()));
    }

    private void DetachEvents()
    {
        _institutionFilterBtn.Click -= OnFilterBtnClicked;
        _createVacationRegistrationBtn.Click -= OnCreateVacationRegistrationBtn;
        _swipeRefreshView.Refresh -= OnRefreshSwipedAsync;
        FilterProfileBarMessagingCenter.Unsubscribe(this);
    }

    public void StopLoading()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _swipeRefreshView.Refreshing = false;
        });
    }

    public void StartLoading()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _swipeRefreshView.Refreshing = true;
        });
    }

    /// <summary>
    /// Does not move to the main thread. It notifies only the new rows, shifted by one: for
    /// indexList [10, 11] it announces two items from adapter position 11. The list must be
    /// non-empty, because indexList[0] is read.
    /// </summary>
    public void InsertNewPageData(List<int> indexList)
    {
        _vacationRegistrationOverviewListAdapter.NotifyItemRangeInserted(indexList[0] + 1, indexList.Count);
    }

    /// <summary>
    /// Empties the view model's list and redraws. With no registrations shown, the adapter switches
    /// to its no-data cell.
    /// </summary>
    public void ClearTableView()
    {
        _vacationRegistrationOverviewViewModel.ClearVacationRegistrationList();
        _vacationRegistrationOverviewListAdapter.NotifyDataSetChanged();
    }

    public void EditVacationRegistrationClicked(int vacationRegistrationId)
    {
        // The int id is widened to long, the type parameter of the AulaBaseAppCompatActivity used
        // here.
        StartActivity(AulaBaseAppCompatActivity<long>.NewIntent<VacationRegistrationOverviewActivity>(Context!, vacationRegistrationId));
    }
}
