/*
 * Contract through which a list of institutions is pushed to a view, and through which the view is
 * asked to open one institution's overview page.
 */
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

public interface OpeningHoursAndClosedDaysInstitutionListInterface
{
    void UpdateInstitutionList(List<Institution> institutions);
    
    void GoToOpeningHoursAndClosedDaysOverviewPage(Institution institution);
}
