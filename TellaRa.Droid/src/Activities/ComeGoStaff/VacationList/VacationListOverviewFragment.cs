/*
 * Shows a pull-to-refresh list of children's vacations for staff, filtered by department and group
 * and by a single date. A ChildrenVacationPageViewModel holds the rows and the filter, and the
 * fragment registers itself as the filter's presenter. RefreshAll first loads the filter data,
 * which updates the filter button label and the date picker, and then loads the table rows into
 * VacationListAdapter. Reloads come from the first-module check at creation, OnMainModuleResume,
 * filter changes, profile-bar messages while _isShowing is true, date changes and pulls. Paging is
 * driven by the adapter's load-more callback, which appends rows and notifies only the inserted
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.ActivityList.VacationList;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.ChildrenVacation;
using AndroidX.SwipeRefreshLayout.Widget;

namespace TellaRa.Droid.Activities.ComeGoStaff.VacationList;

public class VacationListOverviewFragment : AulaBaseFragment, 
    IActivityListFilteringPresenter
{
    /// <summary>
    /// Replaced in every OnCreateView, so a recreated view never keeps the previous view model's
    /// rows or filter state.
    /// </summary>
    private ChildrenVacationPageViewModel _viewModel;
    private SwipeRefreshLayout _swipeRefreshView;
    private Button _institutionFilterBtn;
    private DateTimePickerLabelEditor _dateFilterBtn;
    private RecyclerView _vacationRv;
    private LinearLayout _groupFilterLayout;
    private RelativeLayout _progressBar;
    private TextView _statusTextView;
    private VacationListAdapter _adapter;
    private readonly HandlingStressClickHelper _stressClickHelper = new();
    /// <summary>
    /// Compared in OnCreateView with the profile's first configured module to decide whether to
    /// load at once.
    /// </summary>
    protected override string MainModuleType => "presence";
    private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new SingleTaskExecutionManager(
        TimeSpan.FromMilliseconds(500)
    );

    /// <summary>
    /// True while this module is on screen. It is set in OnCreateView when this is the first
    /// configured module and in OnMainModuleResume, and cleared in OnMainModulePause. Profile-bar
    /// messages trigger a reload only while it is true.
    /// </summary>
    private bool _isShowing;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    public override View OnCreateView(
        LayoutInflater inflater,
        ViewGroup container,
        Bundle savedInstanceState)
    {
        // The view model is created before CreateView and the listeners that read it. Registering
        // this fragment as the filter's presenter is how OnFilteringChanged is reached.
        _viewModel = new ChildrenVacationPageViewModel();
        _viewModel.GroupAndDepartmentFilter.SetPresenter(this);

        var view = inflater.Inflate(
            TellaRa.Droid.Resource.Layout.fragment_vacation_activities_list,
            container,
            false
        );

        // Order matters: SetupView and SetupListener use the views and the adapter that CreateView
        // looks up and creates.
        CreateView(view);
        SetupView();
        SetupListener();
        // Loading starts here only when the profile's first module to show is "presence".
        // Otherwise nothing is loaded until another trigger, such as OnMainModuleResume.
        var should_refresh_all = ProfileManager.Instance.Profile.PageConfiguration.FirstModuleConfiguredToShow ==
                                 MainModuleType;
        if (should_refresh_all)
        {
            _isShowing = true;
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                RefreshAll();
            });
        }

        return view;
    }

    /// <summary>
    /// Drives the swipe layout's own spinner. The separate _progressBar is set only through
    /// ShowProgressBar.
    /// </summary>
    private void StartLoading()
    {
        _swipeRefreshView.Refreshing = true;
    }

    private void StopLoading()
    {
        _swipeRefreshView.Refreshing = false;
    }

    /// <summary>
    /// Opens MasterDataActivity for the tapped child's institution profile with no group home,
    /// wrapped in _stressClickHelper.Run.
    /// </summary>
    public void OnChildRowClicked(ChildVacationItemViewModel viewModel)
    {
        _stressClickHelper.Run(() =>
        {
            var intent = MasterDataActivity.NewIntent(
                context: this.Context,
                institutionProfileId: viewModel.ChildInstituteProfileId,
                groupHomeId: null
            );
            StartActivity(intent);
        });
    }

    /// <summary>
    /// Looks up every view by id and attaches an adapter that is given this fragment, plus its
    /// layout manager. It then installs the pull handler.
    /// </summary>
    private void CreateView(View view)
    {
        _swipeRefreshView = view.FindViewById<SwipeRefreshLayout>(Resource.Id.FragmentVacationListOverview_swipeRefreshView);
        _institutionFilterBtn = view.FindViewById<Button>(Resource.Id.FragmentVacationListOverview_institutionFilterBtn);
        _dateFilterBtn = view.FindViewById<DateTimePickerLabelEditor>(Resource.Id.FragmentVacationListOverview_dateFilterBtn);
        _vacationRv = view.FindViewById<RecyclerView>(Resource.Id.FragmentVacationListOverview_vacationRv);
        _groupFilterLayout = view.FindViewById<LinearLayout>(Resource.Id.FragmentVacationListOverview_linearLayout2);
        _progressBar = view.FindViewById<RelativeLayout>(Resource.Id.FragmentActivityListSaml_progressBar);
        _statusTextView = view.FindViewById<TextView>(Resource.Id.FragmentVacationListOverview_statusTextView);
        _adapter = new VacationListAdapter(this);

        _vacationRv.SetAdapter(_adapter);
        _vacationRv.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context!));

        InitPullToRefresh();
    }

    private void InitPullToRefresh()
    {
        _swipeRefreshView.SetColorSchemeColors(Resource.Color.bright_blue);

        // A pull reloads only the table rows; filter data is left as it is.
        _swipeRefreshView.Refresh += async (a, c) =>
        {
            RefreshTableData();
        };
    }

    /// <summary>
    /// The subscription lasts from attach to detach, across pauses and view recreation. The
    /// callback checks _isShowing and moves to the UI thread through Activity before reloading
    /// everything.
    /// </summary>
    public override void OnAttach(Context context)
    {
        base.OnAttach(context);
        FilterProfileBarMessagingCenter.Subscribe(this, _ =>
        {
            if (_isShowing)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshAll();
                });
            }
        });
    }

    public override void OnDetach()
    {
        base.OnDetach();
        // Pairs with the subscription in OnAttach, so a detached fragment receives no more
        // profile-bar messages.
        FilterProfileBarMessagingCenter.Unsubscribe(this);
    }

    private void SetupView()
    {
        // The date filter picks a day only, with no time.
        _dateFilterBtn.PickerType = DateTimePickerType.Date;
    }

    public override void OnMainModuleResume()
    {
        base.OnMainModuleResume();
        // Each time the module returns to the screen, it is marked as showing and both the filter
        // data and the table reload.
        _isShowing = true;
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            RefreshAll();
        });
    }

    public override void OnMainModulePause()
    {
        base.OnMainModulePause();
        _isShowing = false;
    }

    /// <summary>
    /// This is async void so event callbacks and ExecuteOnMainThread can start it. The filter load
    /// completes before the table refresh begins, but callers can neither await the whole sequence
    /// nor observe its exceptions.
    /// </summary>
    private async void RefreshAll()
    {
        await LoadFilteringData();
        await RefreshTableData();
    }

    #region Logic
    /// <summary>
    /// Loads the department and group filter data, then copies the view model's date into the
    /// picker and rewrites both filter labels. The UI part is skipped when CheckIfShouldContinue
    /// returns false.
    /// </summary>
    private async Task LoadFilteringData()
    {
        await _viewModel.GroupAndDepartmentFilter.LoadFilteringData();
        if (!this.CheckIfShouldContinue())
            return;

        _dateFilterBtn.DateTime = _viewModel.DateFiltering;

        WriteFilteringText();
    }

    private void ShowProgressBar(bool isShow)
    {
        _progressBar.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Each handler is attached once per OnCreateView, to the views and adapter just created.
    /// </summary>
    private void SetupListener()
    {
        _institutionFilterBtn.Click += OnGroupFilterClicked;
        _adapter.OnLoadMoreDelegate += ShouldLoadMore;

        _dateFilterBtn.OnDateTimeChanged += OnDateFilterClicked;
    }

    /// <summary>
    /// Paging step called by the adapter. It returns at once when the view model reports nothing
    /// more to load. Otherwise the first delegate loads the next page and stores the new row
    /// indices, and the second applies them on the main thread. Because the second delegate reads
    /// loadMoreIndex written by the first, it relies on SingleTaskExecutionManager running them in
    /// the given order.
    /// </summary>
    private void ShouldLoadMore()
    {
        if (!_viewModel.ShouldLoadMore)
            return;

        List<int> loadMoreIndex = null;

        _singleTaskExecutionManager.RunTask(new SingleTaskExecutionManager.SingleTaskExecuteDelegate[]
        {
            async ctoken =>
            {
                loadMoreIndex = await _viewModel.LoadMore();
                this.CheckIfShouldContinue();
            },

            async ctoken =>
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    // A null or empty result means nothing was added, so no notification is sent.
                    // For indices [20, 21, 22] the insert is announced with start 20 and count 3,
                    // which assumes the indices are ascending and contiguous.
                    if (loadMoreIndex != null && loadMoreIndex.Any())
                    {
                        _adapter.SetData(_viewModel.ChildrenVacationItem);
                        _adapter.NotifyItemRangeInserted(
                            loadMoreIndex[0],
                            loadMoreIndex.Count
                        );
                    }
                });
            }
        });
    }
    #endregion

    /// <summary>
    /// Shows the spinner and reloads the view model's rows. It then replaces the adapter data
    /// wholesale, notifies a full change, and updates the status text and the group filter row
    /// before stopping the spinner. Everything after the await is skipped when
    /// CheckIfShouldContinue returns false.
    /// </summary>
    private async Task RefreshTableData()
    {
        StartLoading();

        await _viewModel.RefreshData();

        if (!this.CheckIfShouldContinue())
            return;

        _adapter.SetData(_viewModel.ChildrenVacationItem);
        _adapter.NotifyDataSetChanged();

        WriteStatusText();
        StopLoading();
    }

    private void WriteFilteringText()
    {
        _institutionFilterBtn.Text = _viewModel.GroupAndDepartmentFilter.DepartmentAndGroupFilterText;
        _dateFilterBtn.UpdateText();
    }

    /// <summary>
    /// The status text becomes visible after the first finished table load and then stays visible.
    /// The group filter row follows ShouldShowGroupFilterContainer on every refresh.
    /// </summary>
    private void WriteStatusText()
    {
        _statusTextView.Visibility = ViewStates.Visible;
        _statusTextView.Text = _viewModel.CurrentStatusText;

        _groupFilterLayout.Visibility = _viewModel.ShouldShowGroupFilterContainer
            ? ViewStates.Visible
            : ViewStates.Gone;
    }

    /// <summary>
    /// Stores the picked date in the view model and reloads only the table, not the filter data.
    /// DateTime is nullable here, so .Value throws InvalidOperationException if the picker holds no
    /// date.
    /// </summary>
    private async void OnDateFilterClicked()
    {
        _viewModel.DateFiltering = _dateFilterBtn.DateTime.Value;
        await RefreshTableData();
    }

    private void OnGroupFilterClicked(object sender, EventArgs e)
    {
        // While the institution-not-supported warning applies, the tap is ignored and no filtering
        // screen opens.
        if (_viewModel.GroupAndDepartmentFilter.ShowInstitutionNotSupportComeGoWarning)
            return;

        var intent = ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(Context!, _viewModel.GroupAndDepartmentFilter.GetDepartmentAndGroupFilteringPageViewModel());
        StartActivity(intent);
    }

    /// <summary>
    /// Presenter callback from the group and department filter. It reloads the filter data and the
    /// table on the main thread whatever the value of _isShowing.
    /// </summary>
    public void OnFilteringChanged()
    {
        ThreadingUtils.ExecuteOnMainThread(RefreshAll);
    }
}
