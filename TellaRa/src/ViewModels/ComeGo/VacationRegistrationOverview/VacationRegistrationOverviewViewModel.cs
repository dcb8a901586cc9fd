/*
 * Drives the employee list of vacation registrations in pages of 20, filtered by department and
 * groups. On construction it loads the filter and then the first page. Later pages are appended
 * through LoadNextPage, and the view is told which rows are new. All fetches pass through
 * FetchDataAsync, which holds a single-entry queue lock. _loadNewData decides whether a result
 * replaces the list or is appended to it. When the screen becomes visible again, the data is
 * reloaded if it is older than five minutes or the filter changed while hidden. Every UI update
 * goes through the view interface passed to the constructor.
 */
using TellaRa.ServiceManagers;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using TellaRa.Resx;
using TellaRa.Utils;
using TellaRa.Models.Institutions;
using TellaRa.DomainService.ComeGo;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.VacationRegistrationOverview.Cell;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.SQLiteData.Managers;
using System;
using Newtonsoft.Json.Linq;
using I18NPortable;
using TellaRa.Extensions;
using System.Collections.Concurrent;
using TellaRa.ViewModels.VacationRegistrationOverview.Cell;

namespace TellaRa.ViewModels.ComeGo.VacationRegistrationOverview {
    public class VacationRegistrationOverviewViewModel : BaseViewModel {
        public ComeGoServiceManager _comeGoServiceManager;

        public static string VACATION_REGISTRATION_OVERVIEW_DEADLINE => "COME_GO_VACATION_REGISTRATION_OVERVIEW_DEADLINE".Translate();
        public static string COME_GO_NO_DATA => "COME_GO_NOT_AVAILABLE".Translate();
        public static string COME_GO_NO_SEARCH_RESULT => "COME_GO_NO_SEARCH_RESULT".Translate();

        public TellaRa.SQLiteData.Managers.SQLiteCachingSettingsManager _sqliteCachingSettings;

        /// <summary>
        /// True until a first page has loaded. While true, the next result replaces the list
        /// instead of extending it, and LoadNextPage does nothing.
        /// </summary>
        public bool _loadNewData = true;
        public SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();

        /// <summary>
        /// MinValue makes timeSinceLastUpdate very large until the first successful load.
        /// </summary>
        public DateTime timeOfLastDataUpdate = DateTime.MinValue;
        public TimeSpan timeSinceLastUpdate => DateTime.Now - timeOfLastDataUpdate;

        public bool _initialLoadingDone = false;
        public bool _isAllDataLoaded = false;
        public int _currentPage = 0;

        /// <summary>
        /// Holds every registration loaded so far across pages, used to work out the row indexes of
        /// each new page.
        /// </summary>
        public GetVacationRegistrationOverviewDto _rawLoadedData;
        public GetVacationRegistrationOverviewDto newlyLoadedVacationRegistrationData;
        public List<VacationRegistrationOverviewCellViewModel> _shownVacationRegistrationList = new List<VacationRegistrationOverviewCellViewModel>();


        private readonly IVacationRegistrationOverviewViewModelInterface _vacationRegistrationOverviewInterface;
        protected IComeGoEmployeeDashboardWeekOverviewDomainService _employeeDashboardDomainService;

        #region Filter

        public ComeGoEmployeeDashboardFilteringViewModel Filter { get; set; }

        public int ShownVacationRegistrationCount
            => _shownVacationRegistrationList.Count;

        public bool HasPermissionToEditPresence =>
            PermissionUtils.HasRightOnInstitution(PermissionEnum.EDIT_PRESENCE_TEMPLATES, Filter.CurrentInstitutionCode);

        /// <summary>
        /// Set by FilterChanged while the screen is hidden, so that the next show reloads.
        /// </summary>
        public bool _filtersChanged = false;
        #endregion

        #region Object Life cycle

        /// <summary>
        /// Without a caching settings manager, a new one is created. InitiateFilterAndData is
        /// started without awaiting, so the constructor returns before the filter and data have
        /// loaded.
        /// </summary>
        public VacationRegistrationOverviewViewModel(IVacationRegistrationOverviewViewModelInterface vacationRegistrationOverviewInterface, ComeGoServiceManager comeGoServiceManager, IComeGoEmployeeDashboardWeekOverviewDomainService employeeDashboardDomainService, SQLiteCachingSettingsManager sqliteCachingSettings = null) {


            _comeGoServiceManager = comeGoServiceManager;
            _vacationRegistrationOverviewInterface = vacationRegistrationOverviewInterface;
            _sqliteCachingSettings = sqliteCachingSettings ?? new SQLiteCachingSettingsManager();
            _employeeDashboardDomainService = employeeDashboardDomainService;

            Filter = new ComeGoEmployeeDashboardFilteringViewModel(_comeGoServiceManager, _sqliteCachingSettings, false);
            InitiateFilterAndData();
        }
        #endregion


        #region ServiceCall param
        /// <summary>
        /// page is zero-based, and offset = page * 20; page 2 gives offset 40, the 41st record
        /// onward. An empty group selection sends null FilterGroups instead of an empty list.
        /// </summary>
        public ComeGoGetVacationRegistrationOverviewRequestDto GenerateActivityRequestModel(int page) {
            var limit = 20;
            var offset = page * 20;
            var departmentId = Filter.SelectingData.DepartmentId;
            var filterGroups = Filter.SelectingData.GroupIds.Any() ? Filter.SelectingData.GroupIds.ToList() : null;
            return new ComeGoGetVacationRegistrationOverviewRequestDto() {
                Limit = limit,
                Offset = offset,
                DepartmentId = departmentId,
                FilterGroups = filterGroups
            };
        }

        #endregion

        #region UI properties
        /// <summary>
        /// The create button needs a non-empty filter text and the HANDLE_VACATION_REQUESTS right
        /// on at least one selected institution.
        /// </summary>
        public bool ShowCreateBtn {
            get {
                var hasText = !string.IsNullOrEmpty(Filter.DepartmentAndGroupFilterText);
                var hasRight = ProfileManager.Instance.SelectedInstitutions.Any(institution => PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_VACATION_REQUESTS, institution.InstitutionCode));
                return hasText && hasRight;
            }
        }

        public bool HideInstitutionFilterBtn {
            get => string.IsNullOrEmpty(Filter.DepartmentAndGroupFilterText)
                || string.IsNullOrWhiteSpace(Filter.DepartmentAndGroupFilterText);
        }

        public bool NoDataToShow => !_shownVacationRegistrationList.Any();
        /// <summary>
        /// With no department or group filter text there is nothing to search, so the generic
        /// no-data message is shown; otherwise the message says the search found nothing.
        /// </summary>
        public string NoDataLabel => HideInstitutionFilterBtn ? COME_GO_NO_DATA : COME_GO_NO_SEARCH_RESULT;

        bool _isShowing = false;
        public bool IsShowing {
            get => _isShowing;
            // Showing the screen before the first load is done only updates the create button and
            // the filter text; the initial load handles the data.
            set {
                if (value == true) {
                    if (_initialLoadingDone) {
                        // The refresh runs on a background task, and the table is refreshed after
                        // the fetch completes. The setter itself doesn't wait for it.
                        if (timeSinceLastUpdate > TimeSpan.FromMinutes(5) || _filtersChanged ) {
                            _filtersChanged = false;
                            _loadNewData = true;
                            Task.Run(async () => {
                                await FetchDataAsync();
                                _vacationRegistrationOverviewInterface.RefreshTableView();
                            });
                        }
                    }

                    _vacationRegistrationOverviewInterface.SetCreateButtonVisibility();
                    _vacationRegistrationOverviewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
                }
                _isShowing = value;
            }
        }

        #endregion

        /// <summary>
        /// An empty list still yields one row, for the no-data cell; GetCell leaves that row alone
        /// because the list is empty.
        /// </summary>
        public int VacationRegistrationCellCount() {
            if (NoDataToShow) {
                return 1; // For the 'No Data' cell
            }
            return ShownVacationRegistrationCount;
        }


        #region UI actions

        public async Task ReloadData() {
            _loadNewData = true;
            await FetchDataAsync(0);
            _vacationRegistrationOverviewInterface.RefreshTableView();
        }

        /// <summary>
        /// Reloads the filter options between StartLoading and StopLoading, then updates the create
        /// button, since the choices can change the institutions involved.
        /// </summary>
        private async Task LoadFilterData() {
            _vacationRegistrationOverviewInterface.StartLoading();
            await Filter.LoadFilteringData();
            _vacationRegistrationOverviewInterface.SetCreateButtonVisibility();
            _vacationRegistrationOverviewInterface.StopLoading();
        }

        /// <summary>
        /// While visible, the list is cleared and page 0 is fetched at once. While hidden, only the
        /// filter is reloaded, and _filtersChanged defers the data fetch to the next time IsShowing
        /// is set to true.
        /// </summary>
        public async Task FilterChanged() {
            if (IsShowing) {
                await LoadFilterData();
                _loadNewData = true;
                await FetchDataAsync(0, true);
                _vacationRegistrationOverviewInterface.RefreshTableView();
                _vacationRegistrationOverviewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
            }
            else {
                await LoadFilterData();
                _filtersChanged = true;
                _vacationRegistrationOverviewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
            }
        }

        public void ClearVacationRegistrationList() {
            _shownVacationRegistrationList = new List<VacationRegistrationOverviewCellViewModel>();
        }

        public async Task InitiateFilterAndData() {
            _vacationRegistrationOverviewInterface.StartLoading();

            await Filter.LoadFilteringData();

            // Not awaited, so the lines below run while FilterChanged may still be loading.
            FilterChanged();

            _vacationRegistrationOverviewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
            _vacationRegistrationOverviewInterface.SetCreateButtonVisibility();

            _vacationRegistrationOverviewInterface.StopLoading();
            _initialLoadingDone = true;
        }
        #endregion

        #region Fetch and display Data

        /// <summary>
        /// Returns the row indexes added by this call, or an empty list when the lock can't be
        /// taken, every page is already loaded, no selection exists or nothing came back. Once the
        /// lock is taken, the finally block releases it and stops the loading indicator on every
        /// exit path.
        /// </summary>
        async Task<List<int>> FetchDataAsync(int pageToLoad = 0, bool reloadAll = false) {
            if (!await _singleThreadQueue.CanContinueAndAwaitLock()) {
                return new List<int>();
            }
            try {
                if (reloadAll) {
                    ClearVacationRegistrationList();
                }

                // A fresh load clears the all-loaded flag. An append after the last page has been
                // reached returns immediately.
                if (_loadNewData) {
                    _isAllDataLoaded = false;
                }
                else {
                    if (_isAllDataLoaded) {
                        return new List<int>();
                    }
                }
                _vacationRegistrationOverviewInterface.StartLoading();
                newlyLoadedVacationRegistrationData = null;
                if (Filter.SelectingData != null) {
                    newlyLoadedVacationRegistrationData = await _comeGoServiceManager.GetVacationRegistrationOverview(GenerateActivityRequestModel(pageToLoad));
                }
                else {
                    _vacationRegistrationOverviewInterface.ClearTableView();
                }

                if (newlyLoadedVacationRegistrationData != null) {
                    // A page with fewer or more than 20 items is taken as the end of the data. A
                    // last page of exactly 20 items leaves the flag unset, so the next page
                    // request comes back empty and sets it then.
                    if (newlyLoadedVacationRegistrationData.VacationRegistrations.Count != 20) {
                        _isAllDataLoaded = true;
                    }

                    // ApplyLoadedDataToTheView must run before _loadNewData is cleared, because it
                    // reads the flag to choose between replacing and appending.
                    var newCellIndexes = ApplyLoadedDataToTheView(newlyLoadedVacationRegistrationData);
                    timeOfLastDataUpdate = DateTime.Now;
                    _loadNewData = false;
                    // _currentPage advances only after a successful load, so a failed next page is
                    // requested again with the same number.
                    _currentPage = pageToLoad;
                    return newCellIndexes;
                }
            } finally {
                _vacationRegistrationOverviewInterface.StopLoading();
                this._singleThreadQueue.Release();
            }
            return new List<int>();
        }

        /// <summary>
        /// Requests the page after _currentPage and tells the view to insert only the rows that
        /// were added.
        /// </summary>
        public async Task LoadNextPage() {
            if (_loadNewData) {
                return;
            }

            var newCellIndexes = await FetchDataAsync(_currentPage + 1);
            if (newCellIndexes.Count == 0) {
                return;
            }
            _vacationRegistrationOverviewInterface.InsertNewPageData(newCellIndexes);
        }



        /// <summary>
        /// Replace or append must act on both _rawLoadedData and _shownVacationRegistrationList
        /// together, so that row positions in the view stay matched to the raw data. The returned
        /// indexes are the positions of the new items in the raw list. After a first page of 20, a
        /// second page yields positions 20 onward.
        /// </summary>
        List<int> ApplyLoadedDataToTheView(GetVacationRegistrationOverviewDto newlyLoadedVacationRegistrationData) {
            if (_loadNewData) {
                _shownVacationRegistrationList = new List<VacationRegistrationOverviewCellViewModel>();
                _rawLoadedData = newlyLoadedVacationRegistrationData;
            }
            else {
                _rawLoadedData.VacationRegistrations.AddRange(newlyLoadedVacationRegistrationData.VacationRegistrations);
            }
            _shownVacationRegistrationList.AddRange(CreateCellViewModelsFromDtoData(newlyLoadedVacationRegistrationData.VacationRegistrations));
            
            return this.Utils.GetListIndexesFromOriginalList(_rawLoadedData.VacationRegistrations, newlyLoadedVacationRegistrationData.VacationRegistrations);
        }

        IEnumerable<VacationRegistrationOverviewCellViewModel> CreateCellViewModelsFromDtoData(List<VacationRegistrationsDto> vacationRegistrations) {
            var activityCellList = new List<VacationRegistrationOverviewCellViewModel>();
            foreach (var vacationRegistration in vacationRegistrations) {
                activityCellList.Add(new VacationRegistrationOverviewCellViewModel(vacationRegistration, _vacationRegistrationOverviewInterface, _employeeDashboardDomainService));
            }
            return activityCellList;
        }

        #endregion

        #region cell

        /// <summary>
        /// Rows beyond the list are ignored, which also covers the no-data row and a row requested
        /// during a reload.
        /// </summary>
        public void GetCell(int row, IVacationRegistrationOverviewCellInterface cellViewInterface) {
            if (_shownVacationRegistrationList.Count > row) {
                _shownVacationRegistrationList[row].VacationRegistrationCellCreated(cellViewInterface);
            }
        }

        #endregion
    }
}
