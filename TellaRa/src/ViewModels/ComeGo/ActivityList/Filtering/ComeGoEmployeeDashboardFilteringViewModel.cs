/*
 * Keeps the Come/Go activity list's filter selection in step with the server's filter options, the
 * local cache and other filter view models. LoadFilteringData fetches the options, keeps the rows
 * for the profile's selected institutions, and restores the cached department and group choice or
 * builds a default one. The filter pages are built from FilteringData and SelectingData, and they
 * report back through the two OnFinish methods. TriggerFilterChange then writes the selection to
 * the cache, broadcasts the change and tells the presenter. Other instances receive the broadcast
 * in OnFilterChanged and reload their selection from the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.Institutions;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.SQLiteData.Models.CachingSettingsModel;
using TellaRa.Utils.MessagingCenter.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.Filtering
{
    public partial class ComeGoEmployeeDashboardFilteringViewModel : IDepartmentAndGroupFilteringDelegate, IActivityListFilteringPageDelegate
    {
        #region Private properties
        
        IActivityListFilteringPresenter _presenter;
        private readonly IComeGoServiceManager _comeGoSm;
        private readonly ISQLiteCachingSettingsManager _cachingManager;
        /// <summary>
        /// When true, ValidateCurrentSelectingData accepts any selection, so a cached selection is
        /// never cleared for not matching the current options.
        /// </summary>
        private readonly bool _shouldSkipValidateFilteringData;
        /// <summary>
        /// After LoadFilteringData this holds only rows whose institution code is among the
        /// profile's selected institutions. It starts empty rather than null.
        /// </summary>
        public ActivityFilterResultModel[] FilteringData = [];

        #endregion

        #region Public properties

        /// <summary>
        /// The current filter choice. Null means there is no valid selection; the cache was empty,
        /// or the cached choice failed validation.
        /// </summary>
        public ComeGoFilteringModel SelectingData;

        public void SetPresenter(IActivityListFilteringPresenter presenter)
        {
            _presenter = presenter;
        }

        public static string INST_NOT_SUPPORT_WARNING => "COME_GO_CHILDREN_VACATION_INSTITUTION_NOT_SUPPORTED".Translate();

        public string ActivityListWarningText
        {
            get
            {
                if (!ShowInstitutionNotSupportComeGoWarning)
                {
                    return string.Empty;
                }

                return INST_NOT_SUPPORT_WARNING;
            }
        }

        /// <summary>
        /// The warning shows when no row belongs to a selected institution. Because
        /// LoadFilteringData already drops rows for unselected institutions, after a load this
        /// amounts to FilteringData being empty; for example, two server rows for institutions that
        /// are not selected leave an empty array and the warning shows.
        /// </summary>
        public bool ShowInstitutionNotSupportComeGoWarning
        {
            get
            {
                if (FilteringData == null)
                {
                    return true;
                }

                var allInstitutions = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode);
                return !FilteringData.Any(row => allInstitutions.Contains(row.InstitutionCode));
            }
        }

        /// <summary>
        /// Cleared after the first LoadFilteringData, so sorting, note and status defaults are
        /// applied only on the first load and later reloads keep the user's choices.
        /// </summary>
        private bool _isFirstLoad = true;

        #endregion


        #region Initializations/Destructions

        public ComeGoEmployeeDashboardFilteringViewModel(IComeGoServiceManager comeGoSm, ISQLiteCachingSettingsManager cachingManager, bool shouldSkipValidateFilteringData = false)
        {
            _comeGoSm = comeGoSm;
            _cachingManager = cachingManager;
            _shouldSkipValidateFilteringData = shouldSkipValidateFilteringData;
            // Subscribes to filter-change broadcasts. The finalizer removes the subscription, so
            // it stays active until this object is collected.
            DepartmentAndGroupsFilteringMessagingCenter.SubscribeFilterChange(this, OnFilterChanged);
        }

        ~ComeGoEmployeeDashboardFilteringViewModel()
        {
            DepartmentAndGroupsFilteringMessagingCenter.Unsubscribe(this);
        }

        #endregion

        #region Instance's touch down methods

        /// <summary>
        /// Broadcast handler. TriggerFilterChange sends with this as the sender, so an instance
        /// skips its own broadcast and only reloads from the cache when another instance changed
        /// the filter.
        /// </summary>
        private async void OnFilterChanged(object sender)
        {
            if (FilteringData == null || sender.Equals(this))
            {
                return;
            }

            await FetchFilteringDataFromLocal(FilteringData);
            _presenter?.OnFilteringChanged();
        }

        /// <summary>
        /// FetchFilteringDataFromLocal runs before the default check, so a valid cached department
        /// and group choice wins over a generated one.
        /// </summary>
        public async Task LoadFilteringData()
        {
            var activeInstitutionCodes = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode).ToList();
            var allFilteringData = await _comeGoSm.GetActivityFilter();
            FilteringData = allFilteringData.Where(d => activeInstitutionCodes.Contains(d.InstitutionCode)).ToArray();
            await FetchFilteringDataFromLocal(FilteringData);
            // No usable cached choice while options exist. A default is built and written to the
            // cache. Sorting, note, status and activity defaults are set after that write.
            if (SelectingData == null && FilteringData.Any())
            {
                SelectingData = GenerateDefaultDepartmentAndGroupSelectingData(FilteringData);
                await _cachingManager.InsertOrUpdateComeGoFiltering(SelectingData);
                SetupDefaultSortingStatusAndActivitySelectingData(ref SelectingData);
                _isFirstLoad = false;
                return;
            }

            // A cached selection was restored on the first load. Only its department, group and
            // institution came from the cache, so the remaining fields are reset to defaults here.
            if (SelectingData != null && _isFirstLoad)
            {
                SetupDefaultSortingStatusAndActivitySelectingData(ref SelectingData);
            }

            _isFirstLoad = false;
        }

        /// <summary>
        /// Accepts the selection only if its institution is in the data, its department belongs to
        /// that institution, and every selected group ID appears in some department of that
        /// institution. Every selected presence state must also be offered by the institution. An
        /// empty or null group list and an empty status list pass.
        /// </summary>
        private bool ValidateCurrentSelectingData(ComeGoFilteringModel selectingData, ActivityFilterResultModel[] filteringData)
        {
            if (_shouldSkipValidateFilteringData)
            {
                return true;
            }

            // Make sure it contains your institution
            var institutionFilteringData = filteringData.FirstOrDefault(f => f.InstitutionCode == selectingData.InstitutionCode);
            if (institutionFilteringData == null)
            {
                return false;
            }

            // Make sure department id and group ids contain your settings
            if (!institutionFilteringData.Departments.Any(dp => dp.Id == selectingData.DepartmentId))
            {
                return false;
            }

            if (selectingData.GroupIds != null && selectingData.GroupIds.Any())
            {
                // Group IDs are gathered from all departments of the institution, not only the
                // selected one. With departments 1 (groups 10, 11) and 2 (group 20), department 1
                // with groups [11, 20] passes.
                var allGroupIds = institutionFilteringData.Departments.SelectMany(d => d.FilteringGroups.Select(gr => gr.Id)).Distinct();
                if (!selectingData.GroupIds.All(grId => allGroupIds.Contains(grId)))
                {
                    return false;
                }
            }

            if (selectingData.PresenceStatus.Any() && !selectingData.PresenceStatus.All(ps => institutionFilteringData.PresenceStates.Contains(ps)))
            {
                return false;
            }

            if (selectingData.NextActivity != ActivityTypeEnum.All && !selectingData.PresenceStatus.All(ps => institutionFilteringData.PresenceStates.Contains(ps)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restores only the department, department group, institution and group IDs from the
        /// cache. Any existing sorting, note, status and location values on SelectingData stay as
        /// they were. The selection becomes null when the cache holds nothing or the merged result
        /// fails validation.
        /// </summary>
        private async Task FetchFilteringDataFromLocal(ActivityFilterResultModel[] filteringData)
        {
            var data = await _cachingManager.GetComeGoFiltering();
            if (data == null)
            {
                SelectingData = null;
                return;
            }

            if (SelectingData == null)
            {
                SelectingData = GenerateDefaultDepartmentAndGroupSelectingData(FilteringData);
            }

            SelectingData.DepartmentId = data.DepartmentId;
            SelectingData.DepartmentGroupId = data.DepartmentGroupId;
            SelectingData.InstitutionCode = data.InstitutionCode;
            SelectingData.GroupIds = data.GroupIds;

            if (SelectingData != null && !ValidateCurrentSelectingData(SelectingData, filteringData))
            {
                SelectingData = null;
            }
        }

        /// <summary>
        /// Builds one entry per department across all institutions, each tagged with its
        /// institution code, so departments from different institutions appear in one list.
        /// SelectingData is dereferenced and must be set.
        /// </summary>
        public DepartmentAndGroupFilteringPageViewModel GetDepartmentAndGroupFilteringPageViewModel()
        {
            var args = new DepartmentAndGroupFilteringArguments();
            var injectedFilteringData = FilteringData?.ToArray() ?? [];
            var departments = new List<FilteringDepartmentViewModel>();
            foreach (var inst in injectedFilteringData)
            {
                foreach (var dep in inst.Departments)
                {
                    var vm = new FilteringDepartmentViewModel(inst.InstitutionCode, dep);
                    departments.Add(vm);
                }
            }

            args.Departments = departments.ToArray();
            args.SelectedDepartmentId = SelectingData.DepartmentId;
            args.SelectedGroupIds = SelectingData.GroupIds;

            return new DepartmentAndGroupFilteringPageViewModel(args, this);
        }

        /// <summary>
        /// The status and activity-type sources come from the selected institution's options. The
        /// current selection is passed in as the preselected values.
        /// </summary>
        public ActivityGeneralListFilteringPageViewModel GetActivityListGeneralFilteringPageViewModel()
        {
            var activityStatusArg = new ActivityListStatusFilteringArguments();
            var (presenceStatusSource, activityTypesSource) = GetPresenceStatusSource();
            activityStatusArg.ActivityTypesSource = activityTypesSource;
            activityStatusArg.PresenceStatusSource = presenceStatusSource;
            activityStatusArg.SelectedStatus = SelectingData.PresenceStatus;
            activityStatusArg.SelectedActivityType = SelectingData.NextActivity;
            activityStatusArg.SelectedSorting = SelectingData.Sorting;
            activityStatusArg.SelectedNoteFilter = SelectingData.NoteFilter;
            activityStatusArg.SelectedLocationIds = SelectingData.LocationIds;
            return new ActivityGeneralListFilteringPageViewModel(activityStatusArg, this, false);
        }

        /// <summary>
        /// Same as the activity list page, except the caller supplies the status list and no
        /// activity types are offered.
        /// </summary>
        public ActivityGeneralListFilteringPageViewModel GetWeekOverviewListGeneralFilteringPageViewModel(IComeGoActivityListStatusFilterListItem[] customStatusSource)
        {
            var activityStatusArg = new ActivityListStatusFilteringArguments();
            activityStatusArg.ActivityTypesSource = [];
            activityStatusArg.PresenceStatusSource = customStatusSource;
            activityStatusArg.SelectedStatus = SelectingData.PresenceStatus;
            activityStatusArg.SelectedActivityType = SelectingData.NextActivity;
            activityStatusArg.SelectedSorting = SelectingData.Sorting;
            activityStatusArg.SelectedNoteFilter = SelectingData.NoteFilter;
            activityStatusArg.SelectedLocationIds = SelectingData.LocationIds;
            return new ActivityGeneralListFilteringPageViewModel(activityStatusArg, this, true);
        }

        /// <summary>
        /// Picks the first department of the profile's own institution when that institution is in
        /// the data; otherwise the first department found in any institution. A DepartmentId of 0
        /// marks "not chosen yet", so later departments never overwrite the first match. For
        /// example, with A (departments 5, 6) and B (department 9) and the profile in B, the result
        /// is 9; with the profile in neither, it is 5.
        /// </summary>
        private ComeGoFilteringModel GenerateDefaultDepartmentAndGroupSelectingData(ActivityFilterResultModel[] filteringData)
        {
            var result = new ComeGoFilteringModel();

            var injectedFilteringData = filteringData.ToArray();
            var defaultInstitutionCode = injectedFilteringData.FirstOrDefault(x => x.InstitutionCode == ProfileManager.Instance.Profile.InstitutionProfile.InstitutionCode)?.InstitutionCode;
            foreach (var inst in injectedFilteringData)
            {
                foreach (var dep in inst.Departments)
                {
                    if (result.DepartmentId == 0)
                    {
                        if (defaultInstitutionCode == null || defaultInstitutionCode == inst.InstitutionCode)
                        {
                            result.DepartmentId = dep.Id;
                            result.DepartmentGroupId = dep.DepartmentGroupId;
                            result.InstitutionCode = inst.InstitutionCode;
                        }
                    }
                }
            }

            // Fallback for when the profile's institution is present but has no departments. The
            // loop then matched nothing, so the first department of the first institution is used.
            if (result.DepartmentId == 0 && injectedFilteringData.Any() && injectedFilteringData.First().Departments?.Any() == true)
            {
                var firstInst = injectedFilteringData.First();
                result.DepartmentId = firstInst.Departments.First().Id;
                result.DepartmentGroupId = firstInst.Departments.First().DepartmentGroupId;
                result.InstitutionCode = firstInst.InstitutionCode;
            }

            return result;
        }

        private void SetupDefaultSortingStatusAndActivitySelectingData(ref ComeGoFilteringModel comeGoFilteringModel)
        {
            comeGoFilteringModel.Sorting = ActivityListSortingEnum.NextActivityDate;
            comeGoFilteringModel.NoteFilter = ActivityListNoteEnum.All;
            comeGoFilteringModel.PresenceStatus = [];
            comeGoFilteringModel.NextActivity = ActivityTypeEnum.All;
        }

        /// <summary>
        /// Returns the status list and activity types for the selected institution only. Activity
        /// types always begin with All. When there is no data, no selection or no matching
        /// institution, both arrays are empty and the list does not even contain All.
        /// </summary>
        private (IComeGoActivityListStatusFilterListItem[] statuses, ActivityTypeEnum[] activities) GetPresenceStatusSource()
        {
            var result = (statuses: Array.Empty<IComeGoActivityListStatusFilterListItem>(), activities: Array.Empty<ActivityTypeEnum>());

            var filteringStatus = new List<IComeGoActivityListStatusFilterListItem>();
            var filteringActivityTypes = new List<ActivityTypeEnum> { ActivityTypeEnum.All };
            if (FilteringData == null || SelectingData == null)
            {
                return result;
            }

            var filteringData = FilteringData.FirstOrDefault(inst => inst.InstitutionCode == SelectingData.InstitutionCode);
            if (filteringData == null)
            {
                return result;
            }

            // Sections are appended in a fixed order: present, out of school, not present,
            // absence. Each section appears only when at least one of its statuses is offered.
            filteringActivityTypes.AddRange(filteringData.PresenceNextActivities);
            var availableStatus = filteringData.PresenceStates;
            BuildCheckInTypes(ref filteringStatus, availableStatus, filteringData.Locations);
            BuildOutOfSchoolTypes(ref filteringStatus, availableStatus);
            BuildLeaveTypes(ref filteringStatus, availableStatus);
            BuildAbsence(ref filteringStatus, availableStatus);

            return new(filteringStatus.ToArray(), filteringActivityTypes.ToArray());
        }

        private void BuildAbsence(ref List<IComeGoActivityListStatusFilterListItem> presenceStatuses, PresenceStatusEnum[] availableStatus)
        {
            var typesToCheck = new[]
            {
                PresenceStatusEnum.ReportedAbsence,
                PresenceStatusEnum.Sick
            };
            var statusItems = BuildPresenceStatusFilteringSection(availableStatus, typesToCheck, "COME_GO_EDIT_ACTIVITY_FORM_LEAVE_TYPE_TITLE".Translate());
            presenceStatuses.AddRange(statusItems);
        }

        private void BuildLeaveTypes(ref List<IComeGoActivityListStatusFilterListItem> presenceStatuses, PresenceStatusEnum[] availableStatus)
        {
            var typesToCheck = new[]
            {
                PresenceStatusEnum.NotPresent,
                PresenceStatusEnum.CheckedOut
            };
            var statusItems = BuildPresenceStatusFilteringSection(availableStatus, typesToCheck, "COME_GO_EDIT_ACTIVITY_FORM_NOT_PRESENT_TYPE_TITLE".Translate());
            presenceStatuses.AddRange(statusItems);
        }

        private void BuildOutOfSchoolTypes(ref List<IComeGoActivityListStatusFilterListItem> presenceStatuses, PresenceStatusEnum[] availableStatus)
        {
            var typesToCheck = new[]
            {
                PresenceStatusEnum.FieldTrip,
                PresenceStatusEnum.SpareTimeActivity
            };
            var statusItems = BuildPresenceStatusFilteringSection(availableStatus, typesToCheck, "COME_GO_EDIT_ACTIVITY_FORM_OUT_OF_SCHOOL_TYPE_TITLE".Translate());
            presenceStatuses.AddRange(statusItems);
        }

        /// <summary>
        /// Adds a present section when Present, PhysicalPlacement or Sleeping is offered. Its
        /// children are Present, then one entry per physical location when PhysicalPlacement is
        /// offered, then Sleeping. If only PhysicalPlacement is offered and there are no locations,
        /// the header is added with no children.
        /// </summary>
        private void BuildCheckInTypes(ref List<IComeGoActivityListStatusFilterListItem> presenceStatuses,
            PresenceStatusEnum[] availableStatus, PhysicalLocationResultModel[] locations)
        {
            var statusItems = new List<IComeGoActivityListStatusFilterListItem>();
            ComeGoActivityListStatusFilterListHeaderItem headerItem;
            if (availableStatus.Any(x => x is PresenceStatusEnum.Present or PresenceStatusEnum.PhysicalPlacement or PresenceStatusEnum.Sleeping))
            {
                headerItem = new ComeGoActivityListStatusFilterListHeaderItem { Text = "COME_GO_EDIT_ACTIVITY_FORM_PRESENT_TYPE_TITLE".Translate() };
                statusItems.Add(headerItem);
            }
            else
            {
                return;
            }

            var childItems = new List<IComeGoActivityListStatusFilterListInnerItem>();
            ShouldInsertPresenceStatus(ref childItems, availableStatus, headerItem, PresenceStatusEnum.Present);
            if (availableStatus.Contains(PresenceStatusEnum.PhysicalPlacement))
            {
                foreach (var loc in locations)
                {
                    var innerLocationItem = new ComeGoActivityListStatusFilterListInnerLocationItem
                    {
                        Text = loc.Name,
                        LocationId = loc.Id,
                        ParentItem = headerItem
                    };
                    childItems.Add(innerLocationItem);
                }
            }
            ShouldInsertPresenceStatus(ref childItems, availableStatus, headerItem, PresenceStatusEnum.Sleeping);

            // The header keeps its children for grouping, and the children are also added to the
            // flat list right after the header, so the list reads header, child, child.
            headerItem.ChildFilteringItems = childItems.ToArray();
            statusItems.AddRange(childItems);
            presenceStatuses.AddRange(statusItems);
        }

        /// <summary>
        /// A header with the given title followed by one item for each of the statuses that is
        /// available, in the given order; nothing when none of them is available.
        /// </summary>
        private static List<IComeGoActivityListStatusFilterListItem> BuildPresenceStatusFilteringSection(PresenceStatusEnum[] availableStatus,
            PresenceStatusEnum[] typesToCheck, string title)
        {
            var statusItems = new List<IComeGoActivityListStatusFilterListItem>();
            if (!availableStatus.Any(typesToCheck.Contains))
            {
                return statusItems;
            }

            var headerItem = new ComeGoActivityListStatusFilterListHeaderItem { Text = title };
            statusItems.Add(headerItem);
            var childItems = new List<IComeGoActivityListStatusFilterListInnerItem>();
            foreach (var type in typesToCheck)
            {
                ShouldInsertPresenceStatus(ref childItems, availableStatus, headerItem, type);
            }

            headerItem.ChildFilteringItems = childItems.ToArray();
            statusItems.AddRange(childItems);
            return statusItems;
        }

        /// <summary>
        /// Adds an item for the status, linked to its header, only when the institution offers it.
        /// </summary>
        private static void ShouldInsertPresenceStatus(ref List<IComeGoActivityListStatusFilterListInnerItem> childItems, PresenceStatusEnum[] availableStatus, ComeGoActivityListStatusFilterListHeaderItem headerItem,
            PresenceStatusEnum presenceStatusEnum)
        {
            if (availableStatus.Contains(presenceStatusEnum))
            {
                childItems.Add(new ComeGoActivityListStatusFilterListInnerPresenceStatusItem { PresenceStatusEnum = presenceStatusEnum, ParentItem = headerItem });
            }
        }

        /// <summary>
        /// Dereferences SelectingData without a null check, so it needs a selection to be present.
        /// </summary>
        public string CurrentInstitutionCode => SelectingData.InstitutionCode;

        /// <summary>
        /// Only the next-activity type, presence states and locations count as active filters.
        /// Sorting, note filter and the department or group choice leave this true.
        /// </summary>
        public bool FilterNotActive
        {
            get
            {
                if (SelectingData == null)
                {
                    return true;
                }

                if (SelectingData.NextActivity != ActivityTypeEnum.All)
                {
                    return false;
                }

                if (SelectingData.PresenceStatus.Any() || SelectingData.LocationIds.Any())
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Combines the main group name of the selected department with the group count. For
        /// example, "Blue + 2 &lt;groups&gt;", or the name followed by a single space when no extra
        /// groups are selected.
        /// </summary>
        public string DepartmentAndGroupFilterText
        {
            get
            {
                if (SelectingData != null)
                {
                    return DepartmentFilterString + " " + GroupCountString;
                }

                return string.Empty;
            }
        }

        public string DepartmentFilterString
        {
            get
            {
                // Looks the department up by ID across all institutions and returns the first
                // match. It is empty when the ID is not found.
                return FilteringData.SelectMany(x => x.Departments).FirstOrDefault(x => x.Id == SelectingData.DepartmentId)?.MainGroup.Name ?? string.Empty;
            }
        }

        /// <summary>
        /// Assumes GroupIds is not null. With three IDs the result is "+ 3 " followed by the
        /// translated group label.
        /// </summary>
        public string GroupCountString
        {
            get
            {
                if (SelectingData.GroupIds.Any())
                {
                    return $"+ {SelectingData.GroupIds.Length} {"SEARCH_RECIPIENT_GROUP".Translate()}";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Result from the department and group page. The group IDs are copied into a new array
        /// before the change is saved and broadcast.
        /// </summary>
        public async void OnFinish(DepartmentAndGroupFilteringResult result)
        {
            SelectingData.InstitutionCode = result.InstitutionCode;
            SelectingData.DepartmentId = result.DepartmentId;
            SelectingData.GroupIds = result.GroupIds.ToArray();
            await TriggerFilterChange();
        }

        /// <summary>
        /// Result from the general filter page. All five fields are replaced at once, then saved
        /// and broadcast.
        /// </summary>
        public async void OnFinish(ActivityListStatusFilteringResult result)
        {
            SelectingData.Sorting = result.SelectedSorting;
            SelectingData.NoteFilter = result.SelectedNoteFiler;
            SelectingData.NextActivity = result.SelectedActivityType;
            SelectingData.LocationIds = result.SelectedLocationIds;
            SelectingData.PresenceStatus = result.SelectedPresenceStatus;
            await TriggerFilterChange();
        }

        /// <summary>
        /// The cache is written before the broadcast because other instances respond by reading the
        /// cache in OnFilterChanged. Notifying first could let them read the old selection. Unlike
        /// OnFilterChanged, the presenter is called without a null check, so SetPresenter must have
        /// been called before either OnFinish runs.
        /// </summary>
        private async Task TriggerFilterChange()
        {
            await _cachingManager.InsertOrUpdateComeGoFiltering(SelectingData);
            DepartmentAndGroupsFilteringMessagingCenter.NotifyFilterChanged(this);
            _presenter.OnFilteringChanged();
        }

        #endregion
    }
}
