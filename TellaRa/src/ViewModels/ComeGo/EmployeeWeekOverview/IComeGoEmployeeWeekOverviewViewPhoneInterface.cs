namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

/// <summary>
/// The phone view of the employee week overview, which shows one day at a time.
/// </summary>
public interface IComeGoEmployeeWeekOverviewViewPhoneInterface : IComeGoEmployeeWeekOverviewViewBaseInterface
{
}
