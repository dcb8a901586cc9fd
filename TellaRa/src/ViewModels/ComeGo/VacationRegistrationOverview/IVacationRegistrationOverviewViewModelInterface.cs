/*
 * Contract for a vacation registration overview view. It covers filter text, paged row insertion,
 * refreshing and clearing the table, loading state, editing by id, and create-button visibility.
 */
namespace TellaRa.ViewModels.ComeGo.VacationRegistrationOverview;

public interface IVacationRegistrationOverviewViewModelInterface
{
    void SetupGroupFilterText(string groupFilterText);
    /// <summary>
    /// Receives the indexes of the rows to insert, not the rows themselves.
    /// </summary>
    void InsertNewPageData(List<int> indexList);
    void RefreshTableView();
    void ClearTableView();
    void StopLoading();
    void StartLoading();
    void EditVacationRegistrationClicked(int vacationRegistrationId);
    void SetCreateButtonVisibility();
}
