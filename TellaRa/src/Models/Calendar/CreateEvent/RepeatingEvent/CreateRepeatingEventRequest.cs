/*
 * Adds recurrence rules to a simple event request, so it inherits the create-or-update profile id
 * switching.
 */
using System;
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.CreateEvent.RepeatingEvent
{
    public class CreateRepeatingEventRequest : SimpleEvent.CreateSimpleEventRequest
    {
        public int? OccurenceLimit { get; set; }
        public bool[] WeekdayMask { get; set; }
        public int? DayInMonth { get; set; }
        [Newtonsoft.Json.JsonIgnore] public RepeatType RepeatTypeEnum { get; set; }
        /// <summary>
        /// Derived from RepeatTypeEnum on each read; only this string is serialized.
        /// </summary>
        public string Pattern => RepeatTypeEnum.ToRepeatTypeString();
        public int Interval { get; set; }
        public DateTime? MaxDate { get; set; }
        public string OccurrenceDateTime { get; set; }
    }
}
