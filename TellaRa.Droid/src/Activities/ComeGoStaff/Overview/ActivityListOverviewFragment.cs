/*
 * Shows the staff's list of children with their presence for the chosen departments and groups,
 * and drives filtering, paging and editing of that list. The page view model is created once per
 * fragment and holds the filters, the selection, the edit mode and the loaded rows; every view
 * rebuild re-registers this fragment as the filter's presenter and gets a fresh adapter over the
 * same model. Every state change ends in RefreshList, which rebuilds the adapter and sets every
 * control from the view model on the main thread. The filter pages and the edit form are separate
 * activities, each started with a view model taken from this page's model.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Droid.Activities.ActivityList.Overview;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.DepartmentAndGroupsFiltering;
using TellaRa.Droid.Activities.ComeGoStaff.Overview.Filter.GeneralFiltering;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ComeGo.ActivityList;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;

namespace TellaRa.Droid.Activities.ComeGoStaff.Overview
{
    /// <summary>
    /// The staff's activity list: the children of the chosen department and groups with their
    /// presence, filtered and sorted by the page's filters. In edit mode rows are selected and the
    /// edit form opens for all selected children; otherwise a row opens the form for its child.
    /// </summary>
    public class ActivityListOverviewFragment : AulaBaseFragment, IActivityListFilteringPresenter
    {
        protected override string MainModuleType => "presence";

        /// <summary>
        /// One instance is shared by the filter, profile and edit-form navigations, so they all go
        /// through the same Run call.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private ActivityListPageViewModel _viewModel;
        /// <summary>
        /// Typed as the base adapter so the phone and tablet variants are used alike for load-more,
        /// ResetData and NotifyDataSetChanged.
        /// </summary>
        private BaseActivityListAdapter _adapter;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private RecyclerView _recyclerView;
        private TextView _statusText;
        private Button _departmentFilterButton;
        private Button _generalFilterButton;
        private Button _editButton;
        private Button _editSelectedButton;
        private CheckBox _selectAllCheckBox;
        private View _filterContainer;
        private View _editContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the fragment framework attaches the returned view
            // itself.
            return inflater.Inflate(Resource.Layout.activity_list_overview_fragment, container, false);
        }

        /// <summary>
        /// Being async void, the framework does not wait for the loads at the end; the view is
        /// shown at once and filled when ReloadData finishes.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.activity_list_swipe_refresh);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.activity_list_recycler_view);
            _statusText = view.FindViewById<TextView>(Resource.Id.activity_list_status_text);
            _filterContainer = view.FindViewById(Resource.Id.activity_list_filter_container);
            _departmentFilterButton = view.FindViewById<Button>(Resource.Id.activity_list_department_filter_button);
            _generalFilterButton = view.FindViewById<Button>(Resource.Id.activity_list_general_filter_button);
            _editButton = view.FindViewById<Button>(Resource.Id.activity_list_edit_button);
            _editContainer = view.FindViewById(Resource.Id.activity_list_edit_container);
            _selectAllCheckBox = view.FindViewById<CheckBox>(Resource.Id.activity_list_select_all);
            _editSelectedButton = view.FindViewById<Button>(Resource.Id.activity_list_edit_selected_button);

            // Kept for the fragment's life: the pager rebuilds the view when its tabs are set
            // again, and the chosen filters and sorting stay.
            _viewModel ??= new ActivityListPageViewModel();
            // Done on every view creation so the filter reports back to the current fragment,
            // whose OnFilteringChanged reloads the list.
            _viewModel.Filter.SetPresenter(this);

            _adapter = DeviceManager.Instance.IsTablet
                ? new ActivityListTabletAdapter(this, _viewModel)
                : new ActivityListAdapter(this, _viewModel);
            // OnLoadMore ignores the request while ShouldLoadMore is false.
            _adapter.OnLoadMoreDelegate += OnLoadMore;
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            _recyclerView.SetAdapter(_adapter);

            _generalFilterButton.Text = ActivityListPageViewModel.FILTER_AND_SORT_BUTTON_TEXT;
            _selectAllCheckBox.Text = ActivityListPageViewModel.ACTIVITY_LIST_SELECT_ALL;
            _editSelectedButton.Text = ActivityListPageViewModel.ACTIVITY_LIST_AVAILABLE_PRESENSE_STATE;
            _swipeRefreshLayout.Refresh += async (sender, args) => await ReloadData();
            // Each filter page gets its own page view model from this page's filter; the general
            // filter activity takes it through a static property, not through the Intent.
            _departmentFilterButton.Click += (sender, args) => _stressClickHelper.Run(() =>
                StartActivity(ActivityListDepartmentAndGroupsFilteringActivity.NewIntent(Context, _viewModel.Filter.GetDepartmentAndGroupFilteringPageViewModel())));
            _generalFilterButton.Click += (sender, args) => _stressClickHelper.Run(() =>
                StartActivity(ActivityListGeneralFilteringActivity.NewIntent(Context, _viewModel.Filter.GetActivityListGeneralFilteringPageViewModel())));
            // Toggles the mode; SetEditMode also clears the selection and redraws.
            _editButton.Click += (sender, args) => SetEditMode(!_viewModel.IsEditMode);
            _selectAllCheckBox.Click += (sender, args) =>
            {
                // The view model decides which rows IsSelectedAll covers; RefreshList redraws the
                // rows and reads the check state back from the model.
                _viewModel.IsSelectedAll = _selectAllCheckBox.Checked;
                RefreshList();
            };
            _editSelectedButton.Click += (sender, args) => OpenEditForm();

            // The filtering data is awaited first, so the first reload runs with the department
            // and group filters already loaded.
            await _viewModel.Filter.LoadFilteringData();
            await ReloadData();
        }

        /// <summary>
        /// Called by the adapters, which were given this fragment when they were built.
        /// </summary>
        public void OnChildRowClicked(ChildActivityItemViewModel child)
        {
            if (child == null)
                return;

            // In edit mode a click only changes the selection and redraws; the form opens later
            // through the edit-selected button.
            if (_viewModel.IsEditMode)
            {
                _viewModel.SelectChild(child);
                RefreshList();
                return;
            }

            // Outside edit mode a row edits its own child only.
            _viewModel.ResetSelectedPresenceConfigurationIdList();
            _viewModel.SelectChild(child);
            OpenEditForm();
        }

        public void OnProfilePictureOfChildClicked(ChildActivityItemViewModel child)
        {
            if (child == null)
                return;

            // The profile page is opened for the child's institution profile id; the second
            // argument is passed as null.
            _stressClickHelper.Run(() => StartActivity(MasterDataActivity.NewIntent(Context, child.InstProfileId, null)));
        }

        /// <summary>
        /// async void because it is a presenter callback; the caller does not wait for the reload.
        /// </summary>
        public async void OnFilteringChanged()
        {
            await ReloadData();
        }

        private void OpenEditForm()
        {
            // Returns without navigating when nothing is selected; RefreshList also disables the
            // edit-selected button in that case.
            if (_viewModel.SelectedPresenceConfigurationIds.Count == 0)
                return;

            // The completion handler clears the selection and leaves edit mode, and SetEditMode
            // redraws the list.
            _stressClickHelper.Run(() => StartActivity(ComeGoActivityEditFormActivity.NewIntent(Context,
                _viewModel.GetEditFormPageViewModelBySelectedChildIds(),
                () =>
                {
                    _viewModel.ResetSelectedPresenceConfigurationIdList();
                    SetEditMode(false);
                })));
        }

        private void SetEditMode(bool isEditMode)
        {
            _viewModel.IsEditMode = isEditMode;
            // Edit mode starts and ends with nothing selected; a row opened alone before leaves
            // its child in the selection.
            _viewModel.ResetSelectedPresenceConfigurationIdList();
            RefreshList();
        }

        /// <summary>
        /// The refresh indicator is set on the main thread both before and after the await, because
        /// the continuation after RefreshData may not run on the main thread.
        /// </summary>
        private async Task ReloadData()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _swipeRefreshLayout.Refreshing = true);
            await _viewModel.RefreshData();
            ThreadingUtils.ExecuteOnMainThread(() => _swipeRefreshLayout.Refreshing = false);
            RefreshList();
        }

        /// <summary>
        /// async void because it is raised as a delegate by the adapter.
        /// </summary>
        private async void OnLoadMore()
        {
            if (!_viewModel.ShouldLoadMore)
                return;

            // LoadMore returns the indexes of the added rows; an empty result means nothing new
            // arrived, so the redraw is skipped.
            var newIndexes = await _viewModel.LoadMore();
            if (newIndexes.Count > 0)
                RefreshList();
        }

        private void RefreshList()
        {
            // The whole adapter is reset instead of notifying single ranges, so each control here
            // always reflects the view model as it is now.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _adapter.ResetData();
                _adapter.NotifyDataSetChanged();

                _statusText.Text = _viewModel.CurrentStatusText;
                _statusText.Visibility = _viewModel.ShouldShowStatusText ? ViewStates.Visible : ViewStates.Gone;
                _filterContainer.Visibility = _viewModel.ShouldShowFilterContainer ? ViewStates.Visible : ViewStates.Gone;
                _departmentFilterButton.Text = _viewModel.Filter.DepartmentAndGroupFilterText;
                _editButton.Text = _viewModel.EditButtonText;
                _editButton.Visibility = _viewModel.ShouldShowEditButton ? ViewStates.Visible : ViewStates.Gone;
                _editContainer.Visibility = _viewModel.IsEditMode ? ViewStates.Visible : ViewStates.Gone;
                _selectAllCheckBox.Checked = _viewModel.IsSelectedAll;
                // Matches the guard in OpenEditForm: the button is enabled only while at least one
                // child is selected.
                _editSelectedButton.Enabled = _viewModel.SelectedPresenceConfigurationIds.Count > 0;
            });
        }
    }
}
