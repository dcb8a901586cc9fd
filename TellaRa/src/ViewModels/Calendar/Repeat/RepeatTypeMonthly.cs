/*
 * Models a monthly repeat on a fixed day of the month and supplies the day numbers a picker
 * offers, from 1 up to the last day of the start month. The chosen day is added to the resource
 * query and to the create-event request after the base occurrence fields. It also takes part in
 * cloning and equality.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Resources.RequestModels;
using System;
using System.Collections.Generic;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public class RepeatTypeMonthly : RepeatTypeOccurence
    {
        private const int FirstDayOfMonth = 1;

        public static string DayInMonthTitleText
        {
            get { return "CALENDAR_LABEL_EVENT_REPEAT_THE".Translate().ToUpper(); }
        }

        public override string DisplayText
        {
            get { return "CALENDAR_TITLE_MONTHLY_EVENT".Translate(); }
        }

        public int LastDayOfMonth { get; set; }

        public int DayInMonth { get; set; }

        public RepeatTypeMonthly(DateTime? occurenceStartTime = null)
        {
            RepeatType = RepeatType.Monthly;

            if (occurenceStartTime.HasValue)
            {
                DayInMonth = occurenceStartTime.Value.Day;

                // Day 1 of the start month, plus one month, minus one second, is the last moment
                // of that month, so its Day is the month length. For example, a start on day 10 of
                // a 30-day month gives DayInMonth 10 and LastDayOfMonth 30.
                var cal = new DateTime(occurenceStartTime.Value.Year, occurenceStartTime.Value.Month, 1);
                cal = cal.AddMonths(1).AddSeconds(-1);

                LastDayOfMonth = cal.Day;
            }
            else
            {
                // Without a start date, day 1 is chosen and all 31 days are offered.
                DayInMonth = FirstDayOfMonth;
                LastDayOfMonth = 31;
            }
        }

        public override void BindTo(GetCalendarResourcesParameters dto)
        {
            if (IsOneOccurrenceOfSeries)
            {
                return;
            }

            base.BindTo(dto);
            dto.DayInMonth = DayInMonth;
        }

        public override void BindDataForCreateEventDto(CreateRepeatingEventRequest dto)
        {
            base.BindDataForCreateEventDto(dto);
            dto.DayInMonth = DayInMonth;
        }

        public List<int> GetDaysList()
        {
            var list = new List<int>();

            // Both ends are inclusive, so LastDayOfMonth 30 yields 30 entries, 1 through 30.
            for (int i = FirstDayOfMonth; i <= LastDayOfMonth; i++)
            {
                list.Add(i);
            }

            return list;
        }

        public override object Clone()
        {
            var copy = (RepeatTypeMonthly)base.Clone();
            copy.DayInMonth = DayInMonth;
            return copy;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is RepeatTypeMonthly more))
            {
                return false;
            }

            return base.Equals(more) && DayInMonth == more.DayInMonth;
        }
    }
}
