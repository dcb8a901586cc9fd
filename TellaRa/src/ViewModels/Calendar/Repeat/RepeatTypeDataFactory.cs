/*
 * Turns an event's repeat settings into the matching repeat view model. It then fills in the
 * occurrence end conditions and the original start and end times from the same event.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.Event;
using System.Linq;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public static class RepeatTypeDataFactory
    {
        public static RepeatTypeData CreateRepeatTypeData(EventBaseClass ev)
        {
            if (ev.Repeating == null)
            {
                // Events without repeat settings return here, before the later steps that read
                // ev.Repeating.
                return new RepeatTypeNever() { RepeatType = RepeatType.Never };
            }

            var repeatType = ev.Repeating.Pattern.ToRepeatTypeEnum();

            RepeatTypeData repeatTypeData = null;
            switch (repeatType)
            {
                case RepeatType.Daily:
                    // A missing interval passes 0, which the Interval setter turns into 1.
                    repeatTypeData = new RepeatTypeDaily()
                    {
                        Interval = ev.Repeating.Interval ?? 0
                    };
                    break;

                case RepeatType.Weekly:
                    repeatTypeData = new RepeatTypeWeekly(ev.Repeating.WeekdayMask?.ToList());
                    break;

                case RepeatType.Monthly:
                    // A missing day falls back to 1. The constructor gets no date, so
                    // LastDayOfMonth stays 31.
                    repeatTypeData = new RepeatTypeMonthly()
                    {
                        DayInMonth = ev.Repeating.DayInMonth ?? 1
                    };
                    break;

                default:
                    // Any other pattern keeps its converted RepeatType on a Never object, so
                    // Equals still tells it apart from a plain Never.
                    repeatTypeData = new RepeatTypeNever
                    {
                        RepeatType = repeatType
                    };
                    break;
            }

            repeatTypeData.UpdateOccurenceData(ev);
            repeatTypeData.SetOriginalDateTime(ev);

            return repeatTypeData;
        }
    }
}
