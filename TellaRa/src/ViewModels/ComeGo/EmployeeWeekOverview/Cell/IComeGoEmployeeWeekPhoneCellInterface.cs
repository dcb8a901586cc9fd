/*
 * Phone cell of the employee week overview. It sets name, metadata, content, picture and gray
 * background, and takes a click callback with date, activity and index.
 */
using System;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;

public interface IComeGoEmployeeWeekPhoneCellInterface
{
    void SetTextAndImage(string name, string metadata, string content, ImageViewModel profilePicture, bool shouldGrayBackground,
        EmployeeWeekOverviewChildActivitiesDto activityDto, Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> cellClicked);
}
