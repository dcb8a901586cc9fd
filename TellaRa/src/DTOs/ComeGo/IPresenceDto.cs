/*
 * Describes one presence record for a given date. It holds an optional id, entry and exit times
 * with flags for whether each is the default, who the child leaves with, a comment, an optional
 * activity type, a self-decider time window and a spare-time activity.
 */
using System;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums.ComeGo;

namespace TellaRa.DTOs.ComeGo
{
    public class IPresenceDto
    {
        public long? Id { get; set; }
        public DateTime? EntryTime { get; set; }
        public DateTime? ExitTime { get; set; }
        public string ExitWith { get; set; }
        public DateTime ByDate { get; set; }
        public string Comment { get; set; }
        public bool IsDefaultEntryTime { get; set; }
        public bool IsDefaultExitTime { get; set; }
        public ActivityTypeEnum? ActivityType { get; set; }
        public DateTime? SelfDeciderStartTime { get; set; }
        public DateTime? SelfDeciderEndTime { get; set; }
        public SpareTimeActivityDTO SpareTimeActivity { get; set; }
    }
}
