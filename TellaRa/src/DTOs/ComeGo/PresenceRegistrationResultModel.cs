using System.Collections.Generic;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// A child's presence registration for today, as staff edit it: status, location, sleep
    /// intervals and the planned check-out. Times are strings as the server sends them.
    /// </summary>
    public class PresenceRegistrationResultModel
    {
        public long Id { get; set; }
        public SimpleInstitutionProfile InstitutionProfile { get; set; }
        public PresenceStatusEnum Status { get; set; }
        public PresenceStatusEnum[] EditablePresenceStates { get; set; }
        public PresenceLocationDto Location { get; set; }
        public List<SleepIntervalResultModel> SleepIntervals { get; set; } = new List<SleepIntervalResultModel>();
        public string CheckInTime { get; set; }
        public string CheckOutTime { get; set; }
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
        public string ExitWith { get; set; }
        public ActivityTypeEnum? ActivityType { get; set; }
        public string SelfDeciderStartTime { get; set; }
        public string SelfDeciderEndTime { get; set; }
        public bool IsDefaultEntryTime { get; set; }
        public bool IsDefaultExitTime { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// One sleep of a child; an open interval has no EndTime. Times are "HH:mm:ss".
    /// </summary>
    public class SleepIntervalResultModel
    {
        public long Id { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
