using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// One page of the staff week overview: a row of activities per child, and the number of
    /// children present on each day of the period.
    /// </summary>
    public class GetPresenceOverviewDto
    {
        public List<EmployeeWeekOverviewChildActivitiesDto> ChildActivities { get; set; } = new List<EmployeeWeekOverviewChildActivitiesDto>();
        public List<WeekOverviewPresenceDaysDto> PresenceDays { get; set; } = new List<WeekOverviewPresenceDaysDto>();
    }
}
