/*
 * View for the presence children distribution: loading state, header text, list setup and an info
 * text shown when distribution is disabled.
 */
namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

public interface IPresenceChildrenDistributionViewInterface
{
    void StartLoading();
    void StopLoading();

    void SetupHeaderBarText(string headerBarTitle);

    void InitializeList();

    void ShowInfoTextOnDisableDistribution(string infoString);
}
