/*
 * Represents a daily repeat rule whose only extra state is a day interval, which is kept at 1 or
 * more. It writes that interval into the resource query and the create-event request after its
 * base has written the shared occurrence fields. Cloning and equality are extended to cover the
 * interval.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Resources.RequestModels;
using System;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public class RepeatTypeDaily : RepeatTypeOccurence
    {
        private int _interval;

        public RepeatTypeDaily()
        {
            RepeatType = RepeatType.Daily;
            Interval = 1;
        }

        public int Interval
        {
            get { return _interval; }

            set
            {
                // Zero or negative input is stored as 1: 0 and -3 both become 1, while 4 stays 4.
                // The factory relies on this when an event carries no interval.
                _interval = value <= 0 ? 1 : value;
            }
        }

        public override void BindTo(GetCalendarResourcesParameters dto)
        {
            // A single occurrence of a series sends no repeat filters, so the query parameters are
            // left as they were.
            if (IsOneOccurrenceOfSeries)
            {
                return;
            }

            base.BindTo(dto);
            dto.Interval = Interval;
        }

        public override void BindDataForCreateEventDto(CreateRepeatingEventRequest dto)
        {
            base.BindDataForCreateEventDto(dto);
            dto.Interval = Interval;
        }

        public override string DisplayText
        {
            get { return "CALENDAR_TITLE_DAILY_EVENT".Translate(); }
        }

        public static string IntervalTitleText
        {
            get { return "CALENDAR_LABEL_EVENT_REPEAT_DAY".Translate().ToUpper(); }
        }

        public override object Clone()
        {
            var copy = (RepeatTypeDaily)base.Clone();
            copy.Interval = Interval;
            return copy;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is RepeatTypeDaily more))
            {
                return false;
            }

            return base.Equals(more) && Interval == more.Interval;
        }
    }
}
