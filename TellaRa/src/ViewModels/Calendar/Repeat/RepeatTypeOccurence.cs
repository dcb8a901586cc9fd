/*
 * Shared base for repeat rules that produce a series, holding how the series ends: an end date, an
 * occurrence limit, or neither. The factory fills these from an event's repeat settings.
 * Subclasses write them into query parameters or a create-event request before adding their own
 * field, and clone and compare them alongside the base RepeatType.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar.CreateEvent.RepeatingEvent;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Resources.RequestModels;
using TellaRa.Utils;
using I18NPortable;
using TellaRa.Utils.ValidationPattern.Attributes;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public abstract class RepeatTypeOccurence : RepeatTypeData
    {
        private List<TimeslotInOccurence> _timeslotsData;

        #region Public Methods

        public override void BindTo(GetCalendarResourcesParameters dto)
        {
            // Writes the repeat type and both end conditions. Subclasses call this first and then
            // set their own interval or day.
            dto.RepeatTypeEnum = RepeatType;
            dto.MaxDate = OccurenceEndDate;
            dto.OccurenceLimit = OccurenceLimit;
        }


        public virtual void BindDataForCreateEventDto(CreateRepeatingEventRequest dto)
        {
            dto.RepeatTypeEnum = RepeatType;
            dto.MaxDate = OccurenceEndDate;
            dto.OccurenceLimit = OccurenceLimit;
        }

        public override void UpdateOccurenceData(EventBaseClass ev)
        {
            // Requires ev.Repeating to be non-null, which the factory ensures before calling.
            OccurenceEndDate = ev.Repeating.MaxDate;
            OccurenceLimit = ev.Repeating.OccurenceLimit;
            LastOccurrenceDate = ev.Repeating.LastOccurrenceDate;
        }

        public DateTime? OccurrenceStartDate { get; set; }

        public DateTime? OccurenceEndDate { get; set; }

        public bool NeverEnd
        {
            // Never-ending means no end date and a limit of exactly 0. A limit that is still null,
            // as on an object never assigned one, does not count.
            get { return (OccurenceEndDate == null && OccurenceLimit == 0); }

            set
            {
                // Assigning false is ignored, leaving any end date and limit as they are.
                if (!value)
                {
                    return;
                }
                
                OccurenceEndDate = null;
                OccurenceLimit = 0;
            }
        }

        private int? _occurenceLimit;

        public int? OccurenceLimit
        {
            get { return _occurenceLimit; }

            // Null is stored as 0, the value NeverEnd treats as having no limit.
            set { _occurenceLimit = value ?? 0; }
        }

        public bool IsOneOccurrenceOfSeries { get; set; }

        public DateTime? LastOccurrenceDate { get; set; }

        #endregion

        /// <summary>
        /// Validation rule: a limit of 2000 passes, 2001 fails with the given message key, and null
        /// also passes.
        /// </summary>
        [IsTrue(ErrorMessageKey = "CALENDAR_OCCURENCE_LIMIT_ERROR_WARNING")]
        public bool OccurenceLimitBelow2000 => OccurenceLimit <= 2000 || OccurenceLimit == null;

        public virtual string OccurenceLimitTitleText => "CALENDAR_CREATE_EVENT_REPEAT_TYPE_OCCURENCE_LIMIT_TITLE".Translate().ToUpper();

        public virtual string OccurenceLimitTitleWarning => "CALENDAR_CREATE_EVENT_REPEAT_TYPE_OCCURENCE_LIMIT_WARNING".Translate();

        public static string OccurenceEndDateTitleText => "MESSAGE_LABEL_AUTO_ENDDATE".Translate().ToUpper();

        public static string OccurenceNeverEndTitleText => "CALENDAR_CREATE_EVENT_REPEAT_TYPE_OCCURENCE_NEVER_END_TITLE".Translate().ToUpper();

        #region ICloneable

        public override object Clone()
        {
            var copy = (RepeatTypeOccurence)base.Clone();
            copy.OccurrenceStartDate = OccurrenceStartDate;
            copy.OccurenceEndDate = OccurenceEndDate;
            copy.OccurenceLimit = OccurenceLimit;
            // Runs after the end date and limit are copied. When true it sets them to null and 0,
            // which they already hold, so the copy stays consistent.
            copy.NeverEnd = NeverEnd;
            copy.IsOneOccurrenceOfSeries = IsOneOccurrenceOfSeries;
            
            return copy;
        }

        #endregion

        #region object override

        public override bool Equals(object obj)
        {
            if (!(obj is RepeatTypeOccurence more))
            {
                return false;
            }
            
            // Limits must be equal. End dates match when both are null, or when both are set and
            // DateUtils.CompareDates returns 0 for them.
            if (base.Equals(more) &&
                OccurenceLimit == more.OccurenceLimit &&
                ((OccurenceEndDate == null && more.OccurenceEndDate == null) ||
                 (OccurenceEndDate != null &&
                  more.OccurenceEndDate != null &&
                  DateUtils.CompareDates(OccurenceEndDate.Value, more.OccurenceEndDate.Value) == 0)))
            {
                return NeverEnd == more.NeverEnd;
            }

            return false;
        }

        #endregion
    }
}
