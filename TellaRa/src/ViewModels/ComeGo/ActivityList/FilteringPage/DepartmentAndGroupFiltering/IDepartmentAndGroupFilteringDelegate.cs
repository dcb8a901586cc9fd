/*
 * Receives the department and group filtering result when that page finishes.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;

public interface IDepartmentAndGroupFilteringDelegate
{
    void OnFinish(DepartmentAndGroupFilteringResult result);
}
