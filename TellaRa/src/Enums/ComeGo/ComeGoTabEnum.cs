/*
 * Identifies seven presence-area screens; members take the implicit values 0 through 6.
 */
namespace TellaRa.Enums.ComeGo;

public enum ComeGoTabEnum
{
    AbsenceTab,

    TimeTab,

    DailyOverview,

    PickupResponsible,

    OpeningHoursAndClosedDaysInstitutionListPage,

    OpeningHoursAndClosedDays,

    PlanningPage
}
