using TellaRa.Enums.ComeGo.EmployeeWeekOverview;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// Arrival and departure of a present child.
    /// </summary>
    public class ComeGoEmployeeWeekOverviewPresenceDetailsDto
    {
        public ComeGoEmployeeWeekOverviewTimeDto StartTime { get; set; }
        public ComeGoEmployeeWeekOverviewTimeDto EndTime { get; set; }
    }

    /// <summary>
    /// A time ("HH:mm") and whether it lies in the past, is planned, or is not given.
    /// </summary>
    public class ComeGoEmployeeWeekOverviewTimeDto
    {
        public string Timestamp { get; set; }
        public ComGoEmployeeWeekOverviewTenseEnum Tense { get; set; }
    }

    /// <summary>
    /// The vacation a child is on.
    /// </summary>
    public class ComeGoEmployeeWeekOverviewVacationDetailsDto
    {
        public long Id { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
