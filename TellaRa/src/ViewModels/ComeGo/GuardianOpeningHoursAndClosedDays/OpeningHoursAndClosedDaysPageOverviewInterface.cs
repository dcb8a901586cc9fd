/*
 * Contract for a page view that starts and stops a loading state and refreshes its table.
 */
namespace TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

public interface OpeningHoursAndClosedDaysPageOverviewInterface
{
    void StartLoading();
    
    void StopLoading();

    void RefreshTableView();
}
