/*
 * Tablet variant of the week-overview child cell. It keeps the day being shown, the presence-day
 * data and the opening hours, and hands them to the tablet cell view when the cell is created.
 * Taps on the cell and on the presence label are routed to the tablet week-overview view.
 */
using System;
using System.Collections.Generic;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.ServiceManagers;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell
{
    public class ComeGoEmployeeWeekChildCellTabletViewModel : ComeGoEmployeeWeekChildCellBaseViewModel
    {
        public static string PRESENCE_COMING => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING".Translate();
        public static string PRESENCE_FUTURE_TENSE => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING_FUTURE_TENSE".Translate();
        public static string PRESENCE_NOW_TENSE => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_COMING_CURRENT_TENSE".Translate();
        private IComeGoEmployeeWeekTabletCellInterface _cellViewInterface;
        private IComeGoEmployeeWeekOverviewViewTabletInterface _tabletViewInterface;
        private EmployeeWeekOverviewChildActivitiesDto Activities;
        private List<WeekOverviewPresenceDaysDto> PresenceDays;
        private DateTime ShowingDate;
        private List<OpeningHoursDto> OpeningHours;

        public ComeGoEmployeeWeekChildCellTabletViewModel(
            DateTime showingDate,
            EmployeeWeekOverviewChildActivitiesDto childActivityDto,
            List<WeekOverviewPresenceDaysDto> presenceDaysDto,
            IComeGoEmployeeDashboardWeekOverviewDomainService weekOverviewDomainService,
            IComeGoEmployeeWeekOverviewViewTabletInterface weekOverviewViewInterface, List<OpeningHoursDto> openingHours) : base(childActivityDto, weekOverviewDomainService)
        {
            // These values are only stored here; TabletCellCreated reads them later.
            Activities = childActivityDto;
            PresenceDays = presenceDaysDto;
            ShowingDate = showingDate;
            _tabletViewInterface = weekOverviewViewInterface;
            OpeningHours = openingHours;
        }

        /// <summary>
        /// Keeps the cell interface, then pushes in turn the cell data, the image and name with the
        /// click callback, the presence-day metadata, the texts and colors for ShowingDate, and
        /// finally the presence-label click action.
        /// </summary>
        public void TabletCellCreated(IComeGoEmployeeWeekTabletCellInterface cellViewInterface)
        {
            _cellViewInterface = cellViewInterface;
            cellViewInterface.SetCellData(Activities, OpeningHours);
            cellViewInterface.SetImageAndName(ProfilePicture, NameText, MetadataText, FullName(), CellClicked);
            cellViewInterface.SetPresenceDayMetaData(PresenceDays, OpeningHours);
            cellViewInterface.SetTextAndColors(ShowingDate);
            cellViewInterface.SetPresenceLabelClickAction(PresenceLabelClicked);
        }

        /// <summary>
        /// Forwards the date from a presence-label tap to the tablet view; the phone subclass
        /// ignores these taps.
        /// </summary>
        public override void PresenceLabelClicked(DateTime date)
            => _tabletViewInterface.OpenPresenceLabel(date);

        public override void CellClicked(DateTime date, EmployeeWeekOverviewChildActivitiesDto activity,
            int selectedIndex)
        {
            _tabletViewInterface.OpenTimesPage(date, activity, selectedIndex);
        }

        /// <summary>
        /// Always adds the parentheses, e.g. name Ida and metadata 3A give "Ida (3A)".
        /// </summary>
        private string FullName() => NameText + " (" + MetadataText + ")";

        public override void SetContentString(ComeGoEmployeeWeekOverviewPresenceDetailsDto presentDto)
        {
            //This does nothing on purpose - Only here to use with the Phone cell view
        }
    }
}
