/*
 * Pages through children's activity records fetched from the ComeGo service manager, using the
 * filter's current selection, and keeps a selection of presence registration ids used to open an
 * edit form. RefreshData resets to page 0 and refills Activities. LoadMore requests the next page,
 * appends it and returns a list computed from the full and appended items. Both acquire
 * _singleThreadQueue, return early when it reports they cannot continue, and release it in
 * finally. A refresh scheduler is started in the constructor and stopped only in the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DomainService.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using TellaRa.Utils.TaskScheduler;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using I18NPortable;
using ResultModel = TellaRa.Models.ComeGo.ActivityList.ActivityListResultModel;
using FilterProfileBarMessagingCenter = TellaRa.Utils.MessagingCenter.FilterProfileBarMessagingCenter;

namespace TellaRa.ViewModels.ComeGo.ActivityList;

public class ActivityListPageViewModel : BaseViewModel
{
    public static string FILTER_AND_SORT_BUTTON_TEXT => "ACCESSIBILITY_FILTER_BTN".Translate();
    public static string ACTIVITY_LIST_PAGE_TITLE => "ACTIVITY_LIST_PAGE_TITLE".Translate().ToUpper();
    public static string ACTIVITY_LIST_AVAILABLE_PRESENSE_STATE => "ACTIVITY_LIST_AVAILABLE_PRESENSE_STATE".Translate();
    public static string ACTIVITY_LIST_SELECT_ALL => "ACTIVITY_LIST_CHILDREN_SELECT_ALL".Translate();
    public static string TABLET_NAME_HEADER => "ACTIVITY_LIST_TABLET_NAME_HEADER".Translate().ToUpper();
    public static string TABLET_STATUS_HEADER => "ACTIVITY_LIST_TABLET_STATUS_HEADER".Translate().ToUpper();
    public static string TABLET_ACTIVITY_HEADER => "ACTIVITY_LIST_TABLET_ACTIVITY_HEADER".Translate().ToUpper();
    public static string COME_GO_NO_DATA => "COME_GO_NOT_AVAILABLE".Translate();
    public static string COME_GO_NO_SEARCH_RESULT => "COME_GO_NO_SEARCH_RESULT".Translate();
    public static string ACTIVITY_LIST_ENTRY_TIME_NOT_SPECIFIED_TEXT => "ACTIVITY_LIST_ENTRY_TIME_NOT_SPECIFIED_TEXT".Translate();
    public static string ACTIVITY_LIST_EXIT_TIME_NOT_SPECIFIED_TEXT => "ACTIVITY_LIST_EXIT_TIME_NOT_SPECIFIED_TEXT".Translate();

    /// <summary>
    /// Rows requested per page. The offset is page times this value, so page 2 asks for rows
    /// starting at offset 40.
    /// </summary>
    private const int PAGE_SIZE = 20;
    /// <summary>
    /// Shared by RefreshData and LoadMore so that both go through the same wait queue before
    /// touching Page, Activities and the counts.
    /// </summary>
    private readonly SingleThreadWaitQueueLock _singleThreadQueue = new();
    private readonly IComeGoServiceManager _comeGoSm;
    private readonly ISQLiteCachingSettingsManager _sqliteCachingSettings;
    private readonly IComeGoEmployeeDashboardWeekOverviewDomainService _iComeGoEmployeeDomainService;

    /// <summary>
    /// Zero-based index of the last page successfully loaded. LoadMore dereferences it with `!`, so
    /// it must hold a value before LoadMore runs.
    /// </summary>
    public int? Page { get; set; } = 0;
    public AulaTaskScheduler? RefreshTaskScheduler;
    public List<ChildActivityItemViewModel> Activities { get; set; } = [];
    /// <summary>
    /// Holds presence registration ids, not child ids. Several rows can share one id, so one entry
    /// can stand for more than one row.
    /// </summary>
    public List<long> SelectedPresenceConfigurationIds { get; private set; } = [];
    
    public ActivityListPageViewModel(
        IComeGoServiceManager? comeGoSm = null,
        ISQLiteCachingSettingsManager? sqliteCachingSettings = null)
    {
        // Each dependency falls back to a concrete manager when none is passed in.
        _comeGoSm = comeGoSm ?? new ComeGoServiceManager();
        _sqliteCachingSettings = sqliteCachingSettings ?? new SQLiteCachingSettingsManager();
        // The filter is built from the same service and settings managers, and every request below
        // reads its SelectingData.
        Filter = new ComeGoEmployeeDashboardFilteringViewModel(_comeGoSm, _sqliteCachingSettings);

        // The scheduler is configured with a 10 minute interval between actions and a 60 second
        // interval between checks.
        RefreshTaskScheduler = new AulaTaskScheduler(
            intervalBetweenEachAction: TimeSpan.FromMinutes(10),
            intervalBetweenEachCheck: TimeSpan.FromSeconds(60)
        );
        RefreshTaskScheduler.Start();

        _iComeGoEmployeeDomainService = new ComeGoEmployeeDashboardWeekOverviewDomainService();
    }

    /// <summary>
    /// Runs only when the garbage collector finalizes the instance. It unsubscribes from the
    /// messaging center and stops and drops the scheduler.
    /// </summary>
    ~ActivityListPageViewModel()
    {
        FilterProfileBarMessagingCenter.Unsubscribe(this);

        RefreshTaskScheduler?.Stop();
        RefreshTaskScheduler = null;
    }

    /// <summary>
    /// IsNullOrWhiteSpace alone also covers null and empty. The result is true whenever the
    /// department/group text is blank.
    /// </summary>
    public bool HideInstitutionFilterBtn => string.IsNullOrEmpty(Filter.DepartmentAndGroupFilterText) || string.IsNullOrWhiteSpace(Filter.DepartmentAndGroupFilterText);
    public string NoDataLabel => HideInstitutionFilterBtn ? COME_GO_NO_DATA : COME_GO_NO_SEARCH_RESULT;

    public async Task RefreshData()
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock()) return;

        try
        {
            // The reset happens before the selection check, so the list is emptied and paging
            // restarts even when nothing can be requested.
            Page = 0;
            Activities.Clear();
            ShouldLoadMore = true;

            // GenerateActivityRequestModel dereferences SelectingData with `!`, so no request may
            // be built while it is null.
            if (Filter.SelectingData == null)
            {
                ShouldLoadMore = false;
                return;
            }

            // Page is 0 here, so the request carries Limit 20 and Offset 0.
            var activities = await _comeGoSm.GetActivityList(GenerateActivityRequestModel(Page));
            // A response whose Activities list is empty but not null still updates the counts and
            // leaves ShouldLoadMore true. Only a null response or a null list stops paging.
            if (activities is { Activities: not null })
            {
                if (activities.Activities.Any())
                    Activities.AddRange([.. activities.Activities.Select(act=> new ChildActivityItemViewModel(act, _iComeGoEmployeeDomainService))]);

                TotalNumberOfChildren = activities.TotalNumberOfChildren;
                NumberOfChildrenPresent = activities.NumberOfChildrenPresent;
            }
            else
            {
                ShouldLoadMore = false;
            }
        }
        finally
        {
            _singleThreadQueue.Release();
        }
    }

    /// <summary>
    /// A null page produces no Limit or Offset. Empty group, state and location selections and an
    /// ActivityTypeEnum.All next activity are sent as null rather than as values.
    /// </summary>
    private ActivityListRequestModel GenerateActivityRequestModel(int? page = null) => new()
    {
        Limit = page == null ? null : PAGE_SIZE,
        Offset = page == null ? null : page * PAGE_SIZE,
        DepartmentId = Filter.SelectingData!.DepartmentId,
        GroupIds = !Filter.SelectingData.GroupIds.Any() ? null : Filter.SelectingData.GroupIds,
        States = Filter.SelectingData.PresenceStatus.Any() ? [.. Filter.SelectingData.PresenceStatus] : null,
        NextActivity = Filter.SelectingData.NextActivity == ActivityTypeEnum.All ? null : Filter.SelectingData.NextActivity,
        LocationIds = Filter.SelectingData.LocationIds.Any() ? [.. Filter.SelectingData.LocationIds] : null,
        SortOn = Filter.SelectingData.Sorting,
        DailyNote = Filter.SelectingData.NoteFilter
    };



    public async Task<List<int>> LoadMore()
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock()) return [];

        try
        {
            // The next page is only tentative. Page advances only when that page returns rows, so
            // after an empty or null response, for example from Page 1, the same offset 40 is
            // requested again next time.
            var tempPage = Page!.Value + 1;
            var activities = await _comeGoSm.GetActivityList(GenerateActivityRequestModel(tempPage));

            var newActivities = new List<ChildActivityItemViewModel>();
            if (activities is { Activities: not null } && activities.Activities.Any())
            {
                Page = tempPage;

                newActivities = [.. activities.Activities.Select(act => new ChildActivityItemViewModel(act, _iComeGoEmployeeDomainService))];
                TotalNumberOfChildren = activities.TotalNumberOfChildren;
                NumberOfChildrenPresent = activities.NumberOfChildrenPresent;
            }
            else
            {
                // An empty or null page ends paging. newActivities stays empty, so the AddRange
                // below adds nothing.
                ShouldLoadMore = false;
            }

            Activities.AddRange(newActivities);

            // The utility receives the whole list after appending plus the appended items. When
            // the lock refuses entry, an empty list is returned instead.
            return this.Utils.GetListIndexesFromOriginalList(Activities, newActivities);
        }
        finally
        {
            _singleThreadQueue.Release();
        }

    }
    
    public bool ShouldLoadMore { get; set; }
    public ComeGoEmployeeDashboardFilteringViewModel Filter { get; set; }
    public int TotalNumberOfChildren { get; set; }
    public int NumberOfChildrenPresent { get; set; }

    /// <summary>
    /// With no children in total this reports false, even though the selection then holds nothing.
    /// </summary>
    public bool IsSelectedAll
    {
        // True only when the number of selected ids equals TotalNumberOfChildren.
        get =>
            TotalNumberOfChildren > 0 &&
            SelectedPresenceConfigurationIds.Count == TotalNumberOfChildren;
        set
        {
            if (value)
            {
                SelectedPresenceConfigurationIds.Clear();
                // The ids come only from rows already loaded into Activities. Distinct collapses
                // rows that share a presence registration id into one entry.
                SelectedPresenceConfigurationIds.AddRange(Activities.Select(child => child.PresenceRegistrationId).Distinct());
            }
            else
            {
                SelectedPresenceConfigurationIds.Clear();
            }
        }
    }

    public bool IsEditMode { get; set; }

    /// <summary>
    /// Status text is shown when the list is empty, when a warning exists, or when either count is
    /// non-zero.
    /// </summary>
    public bool ShouldShowStatusText => !Activities.Any() || !string.IsNullOrEmpty(Filter.ActivityListWarningText) || NumberOfChildrenPresent != 0 || TotalNumberOfChildren != 0;

    public string EditButtonText => IsEditMode ? "CANCEL".Translate() : "BUTTON_EDIT_SMALL".Translate();
    public bool ShouldShowEditButton => string.IsNullOrEmpty(Filter.ActivityListWarningText);
    public bool ShouldShowFilterContainer => ShouldShowEditButton && !IsEditMode;
    public bool ShouldShowNoSupportedInstitutionWarning => !string.IsNullOrEmpty(Filter.ActivityListWarningText);

    public string CurrentStatusText
    {
        get
        {
            // In edit mode the text shows the selected id count against the total, ahead of any
            // warning.
            if (IsEditMode)
                return string.Format("ACTIVITY_LIST_CURRENT_SELECTED_CHILD".Translate(), SelectedPresenceConfigurationIds.Count, TotalNumberOfChildren);

            var warningText = Filter.ActivityListWarningText;
            if (!string.IsNullOrEmpty(warningText))
                return warningText;

            // Without an active filter the text shows present against total. With a filter it
            // shows the total alone, using a separate text when that total is 0.
            if (Filter.FilterNotActive)
                return string.Format("ACTIVITY_LIST_CURRENT_STATUS_TEXT".Translate(), NumberOfChildrenPresent, TotalNumberOfChildren);

            return TotalNumberOfChildren > 0
                ? string.Format("ACTIVITY_LIST_CURRENT_FILTER_STATUS_TEXT".Translate(), TotalNumberOfChildren)
                : string.Format("ACTIVITY_LIST_CURRENT_FILTER_NO_CHILDREN_STATUS_TEXT".Translate(), TotalNumberOfChildren);
        }
    }

    public bool IsPresenceConfigurationIdSelected(ChildActivityItemViewModel child)
    {
        if (SelectedPresenceConfigurationIds is null)
            return false;

        // Matches by presence registration id, so every row sharing the id reports as selected
        // together.
        return SelectedPresenceConfigurationIds.Any(id => id == child.PresenceRegistrationId);
    }

    /// <summary>
    /// Toggles the row's presence registration id. Returns true when the id was just added and
    /// false when it was removed.
    /// </summary>
    public bool SelectChild(ChildActivityItemViewModel child)
    {
        if (!SelectedPresenceConfigurationIds.Contains(child.PresenceRegistrationId))
        {
            SelectedPresenceConfigurationIds.Add(child.PresenceRegistrationId);
            return true;
        }
        else
        {
            SelectedPresenceConfigurationIds.Remove(child.PresenceRegistrationId);
            return false;
        }
    }

    /// <summary>
    /// Collects section-0 index paths for every loaded row sharing the given presence registration
    /// id. The view can then refresh all of them together.
    /// </summary>
    public List<IndexPath> GetIndexPathsOfActivitiesWithSamePresenceConfiguration(ChildActivityItemViewModel selectedChildren)
    {
        var indexPaths = new List<IndexPath>();
        foreach (var child in Activities)
        {
            if (child.PresenceRegistrationId == selectedChildren.PresenceRegistrationId)
            {
                // IndexOf returns the position of the first occurrence of this item in Activities.
                int row = Activities.IndexOf(child);
                indexPaths.Add(new IndexPath(0, row));
            }
        }

        return indexPaths;
    }

    /// <summary>
    /// Each selected id is mapped to the first loaded row with that id. Ids with no loaded row are
    /// dropped before the form arguments are built.
    /// </summary>
    public ComeGoActivityEditFormPageViewModel GetEditFormPageViewModelBySelectedChildIds()
    {
        var children =
            SelectedPresenceConfigurationIds
                .Select(presenceConfigId =>
                {
                    var child = Activities.FirstOrDefault(x => x.PresenceRegistrationId == presenceConfigId);
                    if (child is null)
                        return null;
                    return new ComeGoActivityEditFormChildArguments
                    {
                        ChildId = child.InstProfileId,
                        PresenceConfigurationId = child.PresenceRegistrationId,
                        FullName = child.NameAndMetadataText,
                        EditablePresenceStates = child.EditablePresenceStates ?? [],
                        Status = child.PresenceState,
                    };
                })
                .Where(x => x is not null)
                .ToArray();

        // The department id is passed as a string. Filter.SelectingData must be non-null when this
        // runs.
        return ComeGoActivityEditFormPageViewModel.Create(
            children!,
            Filter.CurrentInstitutionCode,
            Filter.SelectingData.DepartmentId.ToString());
    }

    /// <summary>
    /// Empties the selection, which makes IsSelectedAll false and the edit-mode count 0.
    /// </summary>
    public void ResetSelectedPresenceConfigurationIdList() => SelectedPresenceConfigurationIds.Clear();
}
