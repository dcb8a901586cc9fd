/*
 * View actions the department and group filtering page needs: reload the list and go back.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;

public interface IDepartmentAndGroupFilteringPagePresenter
{
    void ReloadListView();
    void NavigateBack();
}
