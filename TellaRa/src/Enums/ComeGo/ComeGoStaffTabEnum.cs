/*
 * Four staff tabs, numbered 0 through 3 in the order listed.
 */
namespace TellaRa.Enums.ComeGo;

public enum ComeGoStaffTabEnum
{
    ActivityList,
    WeekOverview,
    VacationRegistrationOverview,
    OpeningHoursAndClosedDays
}
