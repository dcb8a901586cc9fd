/*
 * Base view contract for the employee week overview. It sets presence, chosen date and group
 * filter texts, and opens the times page for a date, activity and index. It also inserts rows by
 * index, refreshes or clears the table, toggles loading and marks a closed day with a text.
 */
using System;
using System.Collections.Generic;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

public interface IComeGoEmployeeWeekOverviewViewBaseInterface
{
    void SetupPresenceIndicatorText(string presenceIndicatorText);

    void SetupChosenTimeText(DateTime chosenTimeText);

    void SetupGroupFilterText(string groupFilterText);

    void OpenTimesPage(DateTime date, EmployeeWeekOverviewChildActivitiesDto activity, int selectedIndex);
    void InsertNewPageData(List<int> indexList);
    void RefreshTableView();
    void ClearTableView();
    void StopLoading();
    void StartLoading();

    void SetCloseDay(bool isClosedDay, string text);
}
