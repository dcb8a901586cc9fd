/*
 * Callback raised when the activity list filtering changes.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.Filtering;

public interface IActivityListFilteringPresenter
{
    void OnFilteringChanged();
}
