/*
 * Base for each repeat choice shown in a selection list. Each subclass supplies a translated
 * label, which also serves as Text, AccessibilityText and ToString, and decides how it writes
 * itself into resource query parameters. The series' original start and end times are copied in
 * from an event.
 */
using TellaRa.Enums.Calendar;
using TellaRa.Interfaces;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Resources.RequestModels;
using System;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar.Repeat
{
    public abstract class RepeatTypeData : BaseViewModel, ISelection, IControlWithText, ICloneable
    {
        public RepeatType RepeatType { get; set; }

        public DateTime? OriginalStartDateTime { get; set; }

        public DateTime? OriginalEndDateTime { get; set; }

        public abstract string DisplayText { get; }

        public string Text => DisplayText;

        public bool IsSelected { get; set; }

        public string AccessibilityText => DisplayText;

        public virtual void UpdateOccurenceData(EventBaseClass ev)
        {
        }

        public override string ToString()
        {
            return DisplayText;
        }

        public abstract void BindTo(GetCalendarResourcesParameters getResourceParameters);

        public void SetOriginalDateTime(EventBaseClass ev)
        {
            // Reads ev.Repeating without a null check, so callers must pass an event that repeats.
            OriginalStartDateTime = ev.Repeating.OriginalStartDateTime;
            OriginalEndDateTime = ev.Repeating.OriginalEndDateTime;
        }

        public virtual object Clone()
        {
            // Shallow copy; subclasses extend it and then reassign their own fields.
            return (RepeatTypeData)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            // Objects of different runtime classes are never equal, even when their RepeatType
            // matches.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var more = (RepeatTypeData)obj;

            return RepeatType == more.RepeatType;
        }
    }
}
