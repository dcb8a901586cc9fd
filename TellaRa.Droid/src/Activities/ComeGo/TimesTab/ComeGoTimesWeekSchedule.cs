/*
 * Pairs one week's day schedules with its week number; both public fields are set once in the
 * constructor.
 */
using System.Collections.Generic;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    public class ComeGoTimesWeekSchedule
    {
        public List<PresenceDaySchedule> Week;
        public int WeekNumber;

        public ComeGoTimesWeekSchedule(List<PresenceDaySchedule> week, int weekNumber)
        {
            Week = week;
            WeekNumber = weekNumber;
        }
    }
}
