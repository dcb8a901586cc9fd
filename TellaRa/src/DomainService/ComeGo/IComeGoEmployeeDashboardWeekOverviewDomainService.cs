using System;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.ViewModels;

namespace TellaRa.DomainService.ComeGo
{
    /// <summary>
    /// Rules of the staff week overview and vacation registration overview: which dates can be
    /// shown, how cells are shaded and worded, and who may handle vacation requests.
    /// </summary>
    public interface IComeGoEmployeeDashboardWeekOverviewDomainService
    {
        bool CheckIfCellShouldBeGray(ComeGoEmployeeWeekOverviewPresenceTypeEnum type, bool isClosed);
        DateTime GetClosestValidDateFromWantedDate(DateTime wantedDate, bool isTablet);
        DateTime GetNextValidDay(DateTime currentDay, bool isTablet);
        void SetBackgroundShadeOnProfileImage(ImageViewModel imageViewmodel, bool ShouldGray);
        DateTime GetTabletStartTime(DateTime StartTime);
        DateTime GetTabletEndTime(DateTime EndTime);
        string WeekNumberForDisplay(DateTime ShowingDate, DateTime DefaultDate = default);
        DateTime GetCurrentWeekStartDate();
        bool CanEditDeleteAndCreateVacationRegistration(string institutionCode);
        string GetContentStringWithDefaultTime(ComeGoEmployeeWeekOverviewPresenceDetailsDto presenceDetailsDto);
        string GetPeriodString(DateTime startDate, DateTime endDate);
    }
}
