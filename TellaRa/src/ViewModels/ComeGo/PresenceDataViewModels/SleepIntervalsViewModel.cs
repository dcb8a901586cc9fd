/*
 * Holds one sleep interval with a required start and an optional end, and builds a display string
 * for it on demand.
 */
using System;
using TellaRa.Utils;
using static I18NPortable.Extensions;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class SleepIntervalsViewModel
    {
        public int Id { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Interval is rebuilt on every read from StartTime and EndTime, so changes to either show
        /// up at once.
        /// </summary>
        public string Interval
        {
            get
            {
                var startTimeString = DateUtils.GetTime(StartTime);
                var dashLabel = " - ";
                // When EndTime has no value, a translated placeholder takes the end's place,
                // giving a string such as the start time, " - ", then that text.
                var endTimeString =
                    EndTime.HasValue ? DateUtils.GetTime(EndTime) : "COME_GO_DAILY_OVERVIEW_NO_END_SLEEP_TIME".Translate();
                
                return $"{startTimeString}{dashLabel}{endTimeString}";
            }
        }
    }
}
