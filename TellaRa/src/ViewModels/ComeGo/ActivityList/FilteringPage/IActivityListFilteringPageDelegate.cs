/*
 * Receives the status filtering result when the filtering page finishes.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage;

public interface IActivityListFilteringPageDelegate
{
    void OnFinish(ActivityListStatusFilteringResult result);
}
