/*
 * Tablet list of children for an employee's week overview. The base class fills the public
 * _shownChildrenList through ClearChildrenList and AddCellViewModelsFromDto. Each tablet cell is
 * built with the showing date, the week's presence days and the opening hours.
 * ShownChildrenCountTablet reports one row more than there are children. GetCell passes the cell
 * view to a row's view model. GoToThisWeek moves the date back to the current week and reloads.
 * Unlike the phone model, the constructor only stores the view interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview
{
    public class ComeGoEmployeeWeekOverviewTabletViewModel : ComeGoEmployeeWeekOverviewViewmodel
    {
        private IComeGoEmployeeWeekOverviewViewTabletInterface _weekOverviewViewInterface;

        /// <summary>
        /// With children there is one extra row, so three children give 4. With no children the
        /// count is 1.
        /// </summary>
        public int ShownChildrenCountTablet => NoDataToShow ? 1 : _shownChildrenList.Count + 1;

        public List<ComeGoEmployeeWeekChildCellTabletViewModel> _shownChildrenList = new List<ComeGoEmployeeWeekChildCellTabletViewModel>();

        public ComeGoEmployeeWeekOverviewTabletViewModel(
            IComeGoEmployeeWeekOverviewViewTabletInterface weekOverviewViewInterface, 
            IComeGoEmployeeDashboardWeekOverviewDomainService weekOverviewDomainService, 
            ComeGoServiceManager comeGoServiceManager, SQLiteCachingSettingsManager sqliteCachingSettings = null)
            : base(weekOverviewViewInterface, weekOverviewDomainService, comeGoServiceManager, sqliteCachingSettings)
        {
            _weekOverviewViewInterface = weekOverviewViewInterface;
        }

        public bool NoDataToShow => !(_shownChildrenList?.Any() ?? false);

        /// <summary>
        /// A row index equal to or beyond the list count, such as the extra row, is left untouched
        /// here.
        /// </summary>
        public void GetCell(int row, IComeGoEmployeeWeekTabletCellInterface cellViewInterface)
        {
            if (_shownChildrenList.Count > row)
            {
                _shownChildrenList[row].TabletCellCreated(cellViewInterface);
            }
        }

        public override void ClearChildrenList()
        {
            _shownChildrenList = new List<ComeGoEmployeeWeekChildCellTabletViewModel>();
        }

        internal override void AddCellViewModelsFromDto(
            List<EmployeeWeekOverviewChildActivitiesDto> childActivities)
        {
            // Appends to the existing list. It reads the inherited weekList, so weekList must be
            // set before this runs.
            foreach (EmployeeWeekOverviewChildActivitiesDto child in childActivities)
            {
                _shownChildrenList.Add(new ComeGoEmployeeWeekChildCellTabletViewModel(
                    _showingDate, child, weekList.PresenceDays, _weekOverviewDomainService, 
                    _weekOverviewViewInterface, OpeningHours));
            }
        }

        public async Task GoToThisWeek()
        {
            // The date is replaced and the label updated before ReloadData is awaited, so the
            // reload works from the new week start.
            _showingDate = _weekOverviewDomainService.GetCurrentWeekStartDate();
            _weekOverviewViewInterface.SetupChosenTimeText(_showingDate);
            await ReloadData();
        }
    }
}
