/*
 * Wraps an EventType as a selectable item whose text is the translated name of its meeting type.
 * Two items are equal when their types match.
 */
using I18NPortable;
using TellaRa.Enums.Calendar;
using System;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting
{
    public class ConversationMeetingTypeViewModel : SelectionControl, IEquatable<ConversationMeetingTypeViewModel>
    {
        public ConversationMeetingTypeViewModel(EventType type)
        {
            Type = type;
        }

        public EventType Type { get; set; }

        public override string ToString()
        {
            switch (Type)
            {
                case EventType.SchoolHomeMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_school_home_meeting".Translate();
                case EventType.ParentalMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_parental_meeting".Translate();
                case EventType.PerformanceMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_performance_meeting".Translate();
                // Any EventType other than the three meeting types shows as an empty string.
                default:
                    return string.Empty;
            }
        }

        public override string Text => ToString();

        public override bool Equals(object? obj)
        {
            // Non-matching types and null give false. Otherwise the comparison goes to the typed
            // overload, which compares only Type.
            return (obj is ConversationMeetingTypeViewModel other) && Equals(other);
        }

        public bool Equals(ConversationMeetingTypeViewModel other)
        {
            if (other == null)
                return false;

            return Type == other.Type;
        }
    }
}
