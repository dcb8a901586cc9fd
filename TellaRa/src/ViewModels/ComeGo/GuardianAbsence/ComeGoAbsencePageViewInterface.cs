/*
 * Absence page view. It refreshes the table and toggles loading state. It navigates to view or
 * edit a vacation by id and child, to create a new vacation, or to edit a vacation registration by
 * response id.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.ViewModels.ComeGo.GuardianAbsence;

namespace TellaRa.ViewModels.ComeGo.GuardianAbsence
{
    public interface ComeGoAbsencePageViewInterface
    {
        void RefreshTableView();
        void StopLoading();
        void StartLoading();
        void GoToEditVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child);
        void GoToVacation(long vacationId, ParentDailyOverviewInstitutionProfileDto child);
        void GoToCreateNewVacation();
        void GoToEditVacationRegistration(long responseId);
    }
}
