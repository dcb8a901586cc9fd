using System.Collections.Generic;
using TellaRa.Models.ComeGo.ActivityList;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// One child's row in the week overview, with one activity per shown day.
    /// </summary>
    public class EmployeeWeekOverviewChildActivitiesDto
    {
        public ActivityListChildResultModel Child { get; set; }
        public List<EmployeeWeekOverviewActivityDto> Activities { get; set; } = new List<EmployeeWeekOverviewActivityDto>();
        public long? PresenceRegistrationId { get; set; }
        public bool PresenceRegistrationIsDefaultEntryTime { get; set; }
        public bool PresenceRegistrationIsDefaultExitTime { get; set; }
    }

    /// <summary>
    /// A child's presence on one day. Type names a ComeGoEmployeeWeekOverviewPresenceTypeEnum value;
    /// the details that match it are set.
    /// </summary>
    public class EmployeeWeekOverviewActivityDto
    {
        public string Date { get; set; }
        public string Type { get; set; }
        public ComeGoEmployeeWeekOverviewPresenceDetailsDto presenceDetails { get; set; }
        public ComeGoEmployeeWeekOverviewVacationDetailsDto vacationDetails { get; set; }
    }
}
