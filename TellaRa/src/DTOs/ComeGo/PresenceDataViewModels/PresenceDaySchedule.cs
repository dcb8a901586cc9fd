using System;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums.ComeGo;

namespace TellaRa.DTOs.ComeGo.PresenceDataViewModels
{
    /// <summary>
    /// A child's presence template for one date, as the server returns it: arrival and departure,
    /// the check-out activity, spare time activity, remark and whether it repeats weekly.
    /// </summary>
    public class PresenceDaySchedule
    {
        public long? Id { get; set; }
        public PresenceDayOfWeek DayOfWeek { get; set; }
        public DateTime ByDate { get; set; }
        public DateTime? EntryTime { get; set; }
        public DateTime? ExitTime { get; set; }
        public bool IsDefaultEntryTime { get; set; }
        public bool IsDefaultExitTime { get; set; }
        public string ExitWith { get; set; }
        public string Comment { get; set; }
        public ActivityTypeEnum? ActivityType { get; set; }
        public DateTime? SelfDeciderStartTime { get; set; }
        public DateTime? SelfDeciderEndTime { get; set; }
        public SpareTimeActivityDTO SpareTimeActivity { get; set; }
        public string FullName { get; set; }
        public bool IsRepeating { get; set; }
        public DateTime? RepeatToDate { get; set; }
        public bool IsOnVacation { get; set; }
        public bool IsPlannedTimesOutsideOpeningHours { get; set; }
    }
}
