/*
 * Tablet week overview view, adding the presence label for a given date.
 */
using System;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

public interface IComeGoEmployeeWeekOverviewViewTabletInterface : IComeGoEmployeeWeekOverviewViewBaseInterface
{
    void OpenPresenceLabel(DateTime specificDate);
}
