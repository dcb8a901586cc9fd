/*
 * Future day schedule for the employee week overview, copied field by field from the presence DTO
 * at construction. Entry and exit times and self-decider start and end times are kept as nullable
 * DateTime values, alongside the exit companion text and an optional activity type.
 */
using System;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    public class WeekOverviewFutureDateModel
    {
        /// <summary>
        /// Every property is copied directly, so a null daySchedule throws NullReferenceException
        /// on the first read.
        /// </summary>
        public WeekOverviewFutureDateModel(EmployeeWeekOverviewPresenceDto daySchedule)
        {
            EntryTime = daySchedule.EntryTime;
            ExitTime = daySchedule.ExitTime;
            ExitWith = daySchedule.ExitWith;
            ActivityType = daySchedule.ActivityType;
            SelfDeciderStartTime = daySchedule.SelfDeciderStartTime;
            SelfDeciderEndTime = daySchedule.SelfDeciderEndTime;
        }

        private DateTime? ParseStringToDateTime(string time)
        {
            if (string.IsNullOrEmpty(time))
                return null;
            return DateTime.Parse(time);
        }

        public DateTime? EntryTime { get; set; }

        public DateTime? ExitTime { get; set; }

        public DateTime? SelfDeciderStartTime { get; set; }

        public DateTime? SelfDeciderEndTime { get; set; }

        public string ExitWith { get; set; }

        public ActivityTypeEnum? ActivityType { get; set; }
    }
}
