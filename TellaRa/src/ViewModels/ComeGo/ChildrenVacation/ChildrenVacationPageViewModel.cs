/*
 * Drives a paged list of children on vacation for a chosen date and group/department filter.
 * RefreshData restarts from page 0 and LoadMore fetches the next page of 20. Both call
 * GetChildrenVacation with a request built by GenerateActivityRequestModel and append item view
 * models to ChildrenVacationItem. A shared SingleThreadWaitQueueLock serialises the two calls, so
 * Page, ShouldLoadMore and the list are not changed by overlapping calls. Status and warning texts
 * come from the filter's institution data and the count the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.ComeGo.ChildrenVacation;
using TellaRa.SQLiteData.Managers;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ChildrenVacation
{
    public class ChildrenVacationPageViewModel : BaseViewModel
    {
        public static string VACATION_LIST_STATUS_TEXT => "COME_GO_CHILDREN_VACATION_STATUS".Translate();
        public static string INST_NOT_SUPPORT_WARNING => "COME_GO_CHILDREN_VACATION_INSTITUTION_NOT_SUPPORTED".Translate();

        public List<ChildVacationItemViewModel> ChildrenVacationItem { get; set; } = new List<ChildVacationItemViewModel>();
        
        private readonly SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();
        
        private readonly ComeGoServiceManager _comeGoServiceManager;

        /// <summary>
        /// Set to the current time at construction and sent as the request Date; it is a public
        /// field, so it can be changed before RefreshData to request another day.
        /// </summary>
        public DateTime DateFiltering = DateTime.Now;
        
        public ChildrenVacationPageViewModel()
        {
            Page = 0;
            _comeGoServiceManager = new ComeGoServiceManager();
            GroupAndDepartmentFilter = new ComeGoEmployeeDashboardFilteringViewModel(_comeGoServiceManager,
                new SQLiteCachingSettingsManager(),false);
        }
        
        public string VacationListWarningText
        {
            get
            {
                if (ShowInstitutionNotSupportComeGoWarning)
                {
                    return INST_NOT_SUPPORT_WARNING;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// True when no filtering data is loaded, or when none of its institution codes is among
        /// the selected institutions' codes. For example, selected codes {A, B} with filter codes
        /// {C} give true, while filter codes {B, C} give false.
        /// </summary>
        private bool ShowInstitutionNotSupportComeGoWarning
        {
            get
            {
                if (GroupAndDepartmentFilter.FilteringData == null)
                {
                    return true;
                }
                
                var allInstitutions = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode);
                var comeGoSupportedCode = GroupAndDepartmentFilter.FilteringData.Select(row => row.InstitutionCode);
                bool supportsCome = comeGoSupportedCode.Any(row => allInstitutions.Contains(row));

                return !supportsCome;
            }
        }

        public int NumberOfChildrenOnVacation { get; set; }
        public ComeGoEmployeeDashboardFilteringViewModel GroupAndDepartmentFilter { get; set; }
        
        public bool ShouldShowGroupFilterContainer
        {
            get => string.IsNullOrEmpty(VacationListWarningText);
        }
        
        /// <summary>
        /// The warning takes precedence over the count; otherwise the translated format gets
        /// NumberOfChildrenOnVacation as its single argument.
        /// </summary>
        public string CurrentStatusText
        {
            get
            {
                if (!string.IsNullOrEmpty(VacationListWarningText)) return VacationListWarningText;
                return string.Format(VACATION_LIST_STATUS_TEXT, NumberOfChildrenOnVacation);
            }
        }
        
        public int Page { get; set; }
        public bool ShouldLoadMore { get; set; }
        
        public async Task RefreshData()
        {
            // If the queue lock does not grant this call, it returns without touching any state.
            if (!await _singleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }

            try
            {
                // Paging is reset and the list emptied before fetching, so afterwards the list
                // holds only the first page.
                Page = 0;
                ChildrenVacationItem.Clear();
                ShouldLoadMore = true;
                
                ChildrenVacationResultModel result = null;
                // Without a selected group/department no request is made, result stays null, and
                // ShouldLoadMore ends up false.
                if (this.GroupAndDepartmentFilter.SelectingData!= null)
                {
                    result = await this._comeGoServiceManager.GetChildrenVacation(GenerateActivityRequestModel(Page));
                }

                if (result?.Children != null)
                {
                    // This is the response's Count, kept separately from how many items are loaded
                    // into the list.
                    NumberOfChildrenOnVacation = result.Count;

                    if (result.Children.Any())
                    {
                        ChildrenVacationItem.AddRange(result.Children.Select(x=>new ChildVacationItemViewModel(x)).ToList());
                    }
                }
                else
                {
                    ShouldLoadMore = false;
                }
            }
            finally
            {
                // Released in finally so that a failing request does not lock out later calls.
                _singleThreadQueue.Release();
            }
        }

        public async Task<List<int>> LoadMore()
        {
            if (!await _singleThreadQueue.CanContinueAndAwaitLock())
            {
                return new List<int>();
            }

            try
            {
                // The next page is computed separately and committed to Page only when it returns
                // children, so a page that comes back empty or throws leaves Page unchanged.
                var tempPage = Page + 1;
                
                var moreVacations = new List<ChildVacationItemViewModel>();
                ChildrenVacationResultModel results = await this._comeGoServiceManager.GetChildrenVacation(GenerateActivityRequestModel(tempPage));
                if (results?.Children != null && results.Children.Any())
                {
                    Page = tempPage;
                    moreVacations = results.Children.Select(x=>new ChildVacationItemViewModel(x)).ToList();
                    NumberOfChildrenOnVacation = results.Count;
                }
                else
                {
                    ShouldLoadMore = false;
                }
                
                ChildrenVacationItem.AddRange(moreVacations);
                // Passes the full list and the newly added items to
                // Utils.GetListIndexesFromOriginalList and returns its result to the caller.
                return Utils.GetListIndexesFromOriginalList(ChildrenVacationItem, moreVacations);
            }
            finally
            {
                _singleThreadQueue.Release();
            }
        }
        
        /// <summary>
        /// Turns a page number into limit and offset with a page size of 20, e.g. page 2 gives
        /// Offset 40 and Limit 20. It reads SelectingData, which must be non-null when this is
        /// called.
        /// </summary>
        private ChildrenVacationRequestModel GenerateActivityRequestModel(int page)
        {
            int pageSize = 20;
            int offset = (page) * pageSize;
            return new ChildrenVacationRequestModel()
            {
                Limit = pageSize,
                Offset = offset,
                DepartmentId = this.GroupAndDepartmentFilter.SelectingData.DepartmentId,
                GroupIds = this.GroupAndDepartmentFilter.SelectingData.GroupIds,
                Date = this.DateFiltering
            };
        }
    }
}
