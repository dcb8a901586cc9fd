using System;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.Calendar.Event;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// A child's presence template for one date as staff edit it: times, pickup, spare time
    /// activity, remark, and the vacation the child is on, if any.
    /// </summary>
    public class EmployeeWeekOverviewPresenceDto
    {
        public long? Id { get; set; }
        public DateTime? EntryTime { get; set; }
        public DateTime? ExitTime { get; set; }
        public string ExitWith { get; set; }
        public ActivityTypeEnum? ActivityType { get; set; }
        public DateTime? SelfDeciderStartTime { get; set; }
        public DateTime? SelfDeciderEndTime { get; set; }
        public string Comment { get; set; }
        public SpareTimeActivityDTO SpareTimeActivity { get; set; }
        public bool IsOnVacation { get; set; }
        public EventDetailsDto Vacation { get; set; }
    }
}
