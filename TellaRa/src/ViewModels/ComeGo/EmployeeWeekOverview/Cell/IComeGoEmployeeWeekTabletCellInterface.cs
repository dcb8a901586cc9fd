/*
 * Tablet cell of the employee week overview. Activities and presence days are each set together
 * with opening hours, and colors are set from a date. It takes two click callbacks: one receives a
 * date, an activity DTO and an index, the other a date for the presence label.
 */
using System;
using System.Collections.Generic;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.Cell;

public interface IComeGoEmployeeWeekTabletCellInterface
{
    void SetCellData(EmployeeWeekOverviewChildActivitiesDto Activities, List<OpeningHoursDto> openingHours);

    void SetImageAndName(ImageViewModel profilePicture, string name, string meta, string nameString,
        Action<DateTime, EmployeeWeekOverviewChildActivitiesDto, int> cellClicked);

    void SetPresenceDayMetaData(List<WeekOverviewPresenceDaysDto> PresenceDays, List<OpeningHoursDto> openingHours);

    void SetTextAndColors(DateTime date);

    void SetPresenceLabelClickAction(Action<DateTime> specificDate);
}
