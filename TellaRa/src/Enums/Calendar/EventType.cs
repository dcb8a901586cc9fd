/*
 * Converts calendar enums to and from lowercase snake_case string keys and into translated display
 * labels. Each helper class holds a string-to-enum dictionary. Parsing looks the key up and falls
 * back to a fixed default (Unknown, Never or Waiting). The reverse direction scans the same
 * dictionary for the value and yields null when it is absent. Labels come from I18NPortable's
 * Translate on resource keys, either on each call in switch statements or once, when
 * ResponseTypeHelpers is first initialised.
 */
using I18NPortable;

namespace TellaRa.Enums.Calendar {
    public static class EventTypeUtils {
        /// <summary>
        /// There are 13 entries, one per parsable event type. Keys are matched with the default
        /// ordinal, case-sensitive comparer, so "Holiday" parses to Unknown while "holiday" parses
        /// to Holiday. Each enum value appears once, so the reverse lookup in ToEventTypeString
        /// finds exactly one key.
        /// </summary>
        private static readonly Dictionary<String, EventType> EventTypeDictionary = new Dictionary<string, EventType>() {
            { "event", EventType.Event},
            { "holiday", EventType.Holiday},
            { "presence_holiday", EventType.PresenceHoliday},
            { "vacation_registration", EventType.VacationRegistration},
            { "birthday", EventType.Birthday},
            { "meeting", EventType.Meeting},
            { "other", EventType.Other},
            { "excursion", EventType.Excursion},
            { "school_home_meeting", EventType.SchoolHomeMeeting},
            { "class_meeting", EventType.ClassMeeting},
            { "performance_meeting", EventType.PerformanceMeeting},
            { "parental_meeting", EventType.ParentalMeeting},
            { "lesson", EventType.Lesson},
        };

        /// <summary>
        /// These are the three meeting kinds that ToFriendlyGroupString gathers under the shared
        /// meetings label; Meeting and ClassMeeting are not among them.
        /// </summary>
        public static readonly List<EventType> MeetingType = new List<EventType> {
            EventType.ParentalMeeting,
            EventType.SchoolHomeMeeting,
            EventType.PerformanceMeeting
        };

        /// <summary>
        /// Null and any unrecognised key both give Unknown, so the result does not distinguish a
        /// missing value from an unsupported one.
        /// </summary>
        public static EventType ToEventTypeEnum(this String eventType) {
            if (eventType == null) {
                return EventType.Unknown;
            }

            // ContainsKey guards the indexer, which would otherwise throw KeyNotFoundException for
            // an unlisted key such as "vacation".
            return !EventTypeDictionary.ContainsKey(eventType) ? EventType.Unknown : EventTypeDictionary[eventType];
        }
        
        /// <summary>
        /// Reverse lookup by linear scan. Unknown and every value without an entry, for example
        /// Vacation or TaskReminder, convert to null, while ClassMeeting gives "class_meeting".
        /// </summary>
        public static String ToEventTypeString(this EventType eventType) {
            return !EventTypeDictionary.ContainsValue(eventType) ? null : EventTypeDictionary.FirstOrDefault(x => { return x.Value == eventType; } ).Key;
        }
        
        /// <summary>
        /// Translate runs on each call. Holiday and PresenceHoliday share one label, and Meeting
        /// reuses the meetings filter label. Everything else, including ClassMeeting, Other and
        /// Unknown, falls to the "other" label.
        /// </summary>
        public static String ToFriendlyString(this EventType eventType) {
            switch (eventType) {
                case EventType.Event:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_event".Translate();
                case EventType.Holiday:
                case EventType.PresenceHoliday:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_holiday".Translate();
                case EventType.VacationRegistration:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_vacation_registration".Translate();
                case EventType.Excursion:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_excursion".Translate();
                case EventType.SchoolHomeMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_school_home_meeting".Translate();
                case EventType.ParentalMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_parental_meeting".Translate();
                case EventType.PerformanceMeeting:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_performance_meeting".Translate();
                case EventType.Birthday:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_birthday".Translate();
                case EventType.Lesson:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_lesson".Translate();
                case EventType.Meeting:
                    return "CALENDAR_FILTER_OPTION_MEETINGS".Translate();
                default:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_other".Translate();
            }
        }
        
        /// <summary>
        /// Gives coarser labels for grouping. The meeting case lists the same three values as
        /// MeetingType. Event, Birthday, Meeting, ClassMeeting and every other unlisted type get
        /// the generic event-types label.
        /// </summary>
        public static String ToFriendlyGroupString(this EventType eventType) {
            switch (eventType) {
                case EventType.VacationRegistration:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_vacation_registration".Translate();
                case EventType.Holiday:
                case EventType.PresenceHoliday:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_holiday".Translate();
                case EventType.Lesson:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES_ENUM_lesson".Translate();
                case EventType.SchoolHomeMeeting:
                case EventType.ParentalMeeting:
                case EventType.PerformanceMeeting:
                    return "CALENDAR_FILTER_OPTION_MEETINGS".Translate();
                default:
                    return "CALENDAR_TOOLBAR_EVENT_TYPES".Translate();
            }
        }
        
    }

    

    /// <summary>
    /// Uses the same lookup pattern as EventTypeUtils, but the fallback for null or unmatched
    /// strings is Never.
    /// </summary>
    public static class RepeatTypeHelpers {
        public static Dictionary<String, RepeatType> DocumentTypeDictionary = new Dictionary<string, RepeatType>() {
            { "never", RepeatType.Never},
            { "daily", RepeatType.Daily},
            { "weekly", RepeatType.Weekly},
            { "monthly", RepeatType.Monthly},
        };
        
        /// <summary>
        /// Example: "yearly" is not a key, so it yields Never, the same as null. Keys are
        /// case-sensitive, so "Weekly" also yields Never.
        /// </summary>
        public static RepeatType ToRepeatTypeEnum(this String repeatType) {
            if (repeatType == null) {
                return RepeatType.Never;
            }

            return !DocumentTypeDictionary.ContainsKey(repeatType) ? RepeatType.Never : DocumentTypeDictionary[repeatType];
        }
        
        /// <summary>
        /// All four RepeatType members are keys, so only a value cast from an undefined integer
        /// returns null here.
        /// </summary>
        public static String ToRepeatTypeString(this RepeatType repeatType) {
            return !DocumentTypeDictionary.ContainsValue(repeatType) ? null : DocumentTypeDictionary.FirstOrDefault(x => { return x.Value == repeatType; } ).Key;
        }
    }

    

    /// <summary>
    /// Parses participation responses with Waiting as the fallback and maps each response to a
    /// translated title.
    /// </summary>
    public static class ResponseTypeHelpers {
        public static Dictionary<String, ResponseType> ResponseTypeDictionary = new Dictionary<string, ResponseType>() {
            { "waiting", ResponseType.Waiting},
            { "declined", ResponseType.Declined},
            { "accepted", ResponseType.Accepted},
            { "tentative", ResponseType.Tentative},
        };
        /// <summary>
        /// This is a static field initialiser, so the four titles are translated once, when
        /// ResponseTypeHelpers is first initialised, and ToFriendlyString returns text in the
        /// language active at that moment.
        /// </summary>
        public static Dictionary<ResponseType, String> FriendlyStringDictionary = new Dictionary<ResponseType, String>() {
            { ResponseType.Waiting, "CALENDAR_RESPONSE_AWAITING_TITLE".Translate()},
            { ResponseType.Declined, "CALENDAR_RESPONSE_NOT_PARTICIPATE_TITLE".Translate()},
            { ResponseType.Accepted, "CALENDAR_RESPONSE_PARTICIPATE_TITLE".Translate()},
            { ResponseType.Tentative, "CALENDAR_RESPONSE_TENTATIVE".Translate()},
        };
        
        /// <summary>
        /// Null and unrecognised strings such as "maybe" both yield Waiting, the same result as a
        /// real "waiting" key.
        /// </summary>
        public static ResponseType ToResponseTypeEnum(this String repeatType) {
            if (repeatType == null) {
                return ResponseType.Waiting;
            }

            return !ResponseTypeDictionary.ContainsKey(repeatType) ? ResponseType.Waiting : ResponseTypeDictionary[repeatType];
        }
        
        public static String ToResponseTypeString(this ResponseType repeatType) {
            return !ResponseTypeDictionary.ContainsValue(repeatType) ? null : ResponseTypeDictionary.FirstOrDefault(x => { return x.Value == repeatType; } ).Key;
        }
        
        /// <summary>
        /// Plain dictionary read. Every ResponseType member has a title, so null comes back only
        /// for a value cast from an undefined integer.
        /// </summary>
        public static String ToFriendlyString(this ResponseType repeatType) {
            return !FriendlyStringDictionary.ContainsKey(repeatType) ? null : FriendlyStringDictionary[repeatType];
        }
    }

    /// <summary>
    /// Calendar event types. The server keys of the listed ones are in EventTypeUtils; the rest
    /// have none and convert to null.
    /// </summary>
    public enum EventType {
        /// <summary>
        /// Unknown is the first member, value 0, so default(EventType) equals what ToEventTypeEnum
        /// returns for null or unrecognised keys.
        /// </summary>
        Unknown,
        Event,
        Holiday,
        PresenceHoliday,
        VacationRegistration,
        Birthday,
        Meeting,
        Other,
        Excursion,
        SchoolHomeMeeting,
        ClassMeeting,
        PerformanceMeeting,
        ParentalMeeting,
        Lesson,
        Unknown_Event,
        Vacation,
        ConversationMeeting,
        TeacherMeeting,
        HandlingMeeting,
        ViewLesson,
        ResourceBooking,
        YouthEducationEvent,
        ActivityListRequest,
        PersonalEvent,
        PreschoolGroupEvent,
        SchoolEvent,
        MeetingWithGuardian,
        MeetingWithEmployee,
        MeetingWithGuardians,
        MeetingWithEmployees,
        TaskReminder,
    }

    /// <summary>
    /// Never is 0, so default(RepeatType) matches the ToRepeatTypeEnum fallback.
    /// </summary>
    public enum RepeatType {
        Never,
        Daily,
        Weekly,
        Monthly,
    }

    /// <summary>
    /// Waiting is 0, so default(ResponseType) matches the ToResponseTypeEnum fallback.
    /// </summary>
    public enum ResponseType {
        Waiting,
        Declined,
        Accepted,
        Tentative,
    }
}
