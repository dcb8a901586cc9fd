/*
 * Phone list of children for an employee's week overview. The constructor hands the view the
 * chosen date text from the inherited _showingDate and then calls InitiateFilterAndData. The base
 * class calls ClearChildrenList and AddCellViewModelsFromDto, which fill this class's own list
 * with phone cell view models. The view then reads ShownChildrenCount for its row count and calls
 * GetCell for each row, which passes the cell view to that row's view model.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview
{
    public class ComeGoEmployeeWeekOverviewPhoneViewModel : ComeGoEmployeeWeekOverviewViewmodel
    {
        private IComeGoEmployeeWeekOverviewViewPhoneInterface _weekOverviewViewInterface;
        private List<ComeGoEmployeeWeekChildCellPhoneViewModel> _shownChildrenList = new List<ComeGoEmployeeWeekChildCellPhoneViewModel>();

        public ComeGoEmployeeWeekOverviewPhoneViewModel(IComeGoEmployeeWeekOverviewViewPhoneInterface weekOverviewViewInterface, 
            IComeGoEmployeeDashboardWeekOverviewDomainService weekOverviewDomainService, 
            ComeGoServiceManager comeGoServiceManager, SQLiteCachingSettingsManager sqliteCachingSettings = null)
            : base(weekOverviewViewInterface, weekOverviewDomainService, comeGoServiceManager, sqliteCachingSettings)
        {
            _weekOverviewViewInterface = weekOverviewViewInterface;
            _weekOverviewViewInterface.SetupChosenTimeText(_showingDate);
            InitiateFilterAndData();
        }
        
        /// <summary>
        /// An empty list still gives one row, so no children yields 1 and three children yield 3.
        /// </summary>
        public int ShownChildrenCount => NoDataToShow ? 1 : _shownChildrenList.Count;

        /// <summary>
        /// A null or empty list both count as no data.
        /// </summary>
        public bool NoDataToShow => !(_shownChildrenList?.Any() ?? false);

        /// <summary>
        /// Rows past the end of the list are ignored, so the single row shown when there is no data
        /// gets nothing from here.
        /// </summary>
        public void GetCell(int row, IComeGoEmployeeWeekPhoneCellInterface cellViewInterface)
        {
            if (_shownChildrenList.Count > row)
            {
                _shownChildrenList[row].PhoneCellCreated(cellViewInterface);
            }
        }

        public override void ClearChildrenList()
        {
            // A fresh list is assigned instead of clearing the old one.
            _shownChildrenList = new List<ComeGoEmployeeWeekChildCellPhoneViewModel>();
        }

        /// <summary>
        /// Appends to whatever the list already holds, and nothing here empties it first. Each cell
        /// gets the inherited IsClosedDay value as it is at creation.
        /// </summary>
        internal override void AddCellViewModelsFromDto(
            List<EmployeeWeekOverviewChildActivitiesDto> childActivities)
        {
            foreach (EmployeeWeekOverviewChildActivitiesDto child in childActivities)
            {
                _shownChildrenList.Add(new ComeGoEmployeeWeekChildCellPhoneViewModel(
                    child, _weekOverviewDomainService, _weekOverviewViewInterface, IsClosedDay));
            }
        }
    }
}
