/*
 * Registers AutoMapper conversions between calendar enums and their string forms, plus maps from
 * resource models to the resource view model and from that view model to an id-only object. Four
 * static dictionaries each act as the single table for one enum and are read in both directions:
 * enum-to-string looks up the key, while string-to-enum lowercases the input and searches the
 * values. Unrecognised input falls back to a fallback enum value or an empty string instead of
 * failing the lookup. CreateMap is the public entry point that adds both groups of maps to one
 * configuration.
 */
using TellaRa.Models;
using TellaRa.Models.Calendar.CreateEvent.Resources;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar.Resource;
using AutoMapper;
using TellaRa.Models.Resources;

namespace TellaRa.Mapper.Group
{
    public static class EventMapper
    {
        /// <summary>
        /// Each value is the lowercase string form of its key. The string-to-enum converter
        /// compares lowercased input against these values exactly, so a value containing capitals
        /// here could never be matched. EventType.Unknown has no entry, so it converts to an empty
        /// string, and an empty string converts back to Unknown.
        /// </summary>
        private static readonly Dictionary<EventType, string> EventTypeToStringDictionary = new()
        {
            { EventType.Event, "event" },
            { EventType.Holiday, "holiday" },
            { EventType.PresenceHoliday, "presence_holiday" },
            { EventType.Birthday, "birthday" },
            { EventType.Meeting, "meeting" },
            { EventType.Other, "other" },
            { EventType.Excursion, "excursion" },
            { EventType.VacationRegistration, "vacation_registration" },
            { EventType.SchoolHomeMeeting, "school_home_meeting" },
            { EventType.ClassMeeting, "class_meeting" },
            { EventType.PerformanceMeeting, "performance_meeting" },
            { EventType.ParentalMeeting, "parental_meeting" },
            { EventType.Lesson, "lesson" }
        };

        /// <summary>
        /// Any RepeatType not listed converts to an empty string, which converts back to Never, so
        /// such a value becomes Never after a round trip.
        /// </summary>
        private static readonly Dictionary<RepeatType, string> RepeatTypeToStringDictionary = new()
        {
            { RepeatType.Never, "never" },
            { RepeatType.Daily, "daily" },
            { RepeatType.Weekly, "weekly" },
            { RepeatType.Monthly, "monthly" }
        };

        /// <summary>
        /// Unlike the other tables, these strings are camelCase. That is why the string-to-role
        /// converter lowercases both sides before comparing.
        /// </summary>
        private static readonly Dictionary<ParticipantRole, string> ParticipantRoleToStringDictionary = new()
        {
            { ParticipantRole.HelpTeacher, "helpTeacher" },
            { ParticipantRole.PrimaryTeacher, "primaryTeacher" },
            { ParticipantRole.SubstituteTeacher, "substituteTeacher" }
        };

        /// <summary>
        /// LessonStatus.StatusNotFound is not listed, so it converts to an empty string, and that
        /// string converts back to StatusNotFound.
        /// </summary>
        private static readonly Dictionary<LessonStatus, string> LessonStatusToStringDict = new()
        {
            { LessonStatus.Absent, "absent" },
            { LessonStatus.Cancelled, "cancelled" },
            { LessonStatus.Normal, "normal" },
            { LessonStatus.Substitute, "substitute" },
            { LessonStatus.ToBeDeleted, "to_be_deleted" },
            { LessonStatus.WillBeUpdated, "will_be_updated" }
        };

        /// <summary>
        /// Adds the resource maps, then the enum converters, to the configuration being built.
        /// </summary>
        public static void CreateMap(IMapperConfigurationExpression cfg)
        {
            CreateMapForResource(cfg);
            CreateMapForEnums(cfg);
        }

        private static void CreateMapForEnums(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<string, RepeatType>().ConvertUsing((repeatType, _) =>
            {
                // Lowercasing makes the input case-insensitive: "Weekly" becomes "weekly" and
                // resolves to RepeatType.Weekly, while unknown text such as "yearly" falls back to
                // Never.
                repeatType = repeatType.ToLower();

                if (!RepeatTypeToStringDictionary.ContainsValue(repeatType))
                {
                    return RepeatType.Never;
                }

                // This reverse lookup scans the entries linearly. The values are unique, so the
                // first match is the only one.
                return RepeatTypeToStringDictionary.FirstOrDefault(x => x.Value == repeatType).Key;
            });

            cfg.CreateMap<RepeatType, string>().ConvertUsing((repeatType, _) =>
            {
                if (!RepeatTypeToStringDictionary.ContainsKey(repeatType))
                {
                    return "";
                }

                return RepeatTypeToStringDictionary.FirstOrDefault(x => x.Key == repeatType).Value.ToLower();
            });

            cfg.CreateMap<string, EventType>().ConvertUsing((eventType, _) =>
            {
                // For example, "Holiday" becomes "holiday" and resolves to EventType.Holiday,
                // while any unlisted string becomes EventType.Unknown.
                eventType = eventType.ToLower();

                if (!EventTypeToStringDictionary.ContainsValue(eventType))
                {
                    return EventType.Unknown;
                }

                return EventTypeToStringDictionary.FirstOrDefault(x => x.Value == eventType).Key;
            });

            cfg.CreateMap<EventType, string>().ConvertUsing((eventType, _) =>
            {
                if (!EventTypeToStringDictionary.ContainsKey(eventType))
                {
                    return string.Empty;
                }

                return EventTypeToStringDictionary.FirstOrDefault(x => x.Key == eventType).Value;
            });

            cfg.CreateMap<string, ParticipantRole>().ConvertUsing((role, _) =>
            {
                role = role.ToLower();

                // Both sides are lowercased because the table holds camelCase. "PrimaryTeacher"
                // lowercases to "primaryteacher", which equals "primaryTeacher" lowercased, so it
                // yields PrimaryTeacher. No match gives NotChosen.
                if (!ParticipantRoleToStringDictionary.Values.Any(x => x.ToLower() == role))
                {
                    return ParticipantRole.NotChosen;
                }

                return ParticipantRoleToStringDictionary.FirstOrDefault(x => x.Value.ToLower() == role).Key;
            });

            // Returns the camelCase value as stored, so SubstituteTeacher gives
            // "substituteTeacher". NotChosen has no entry and gives an empty string.
            cfg.CreateMap<ParticipantRole, string>().ConvertUsing((role, _) =>
            {
                if (!ParticipantRoleToStringDictionary.ContainsKey(role))
                {
                    return string.Empty;
                }

                return ParticipantRoleToStringDictionary.FirstOrDefault(x => x.Key == role).Value;
            });

            cfg.CreateMap<LessonStatus, string>().ConvertUsing((status, _) =>
            {
                if (!LessonStatusToStringDict.ContainsKey(status))
                {
                    return string.Empty;
                }

                return LessonStatusToStringDict.FirstOrDefault(z => z.Key == status).Value;
            });

            cfg.CreateMap<string, LessonStatus>().ConvertUsing((status, _) =>
            {
                // "To_Be_Deleted" lowercases to "to_be_deleted" and maps to ToBeDeleted. Anything
                // unlisted yields StatusNotFound.
                status = status.ToLower();

                if (!LessonStatusToStringDict.ContainsValue(status))
                {
                    return LessonStatus.StatusNotFound;
                }

                return LessonStatusToStringDict.FirstOrDefault(x => x.Value == status).Key;
            });
        }

        private static void CreateMapForResource(IMapperConfigurationExpression cfg)
        {
            // Other members map by matching name. The participant counts, Removable and
            // AdditionalEndText are ignored, so this map leaves them at whatever value the view
            // model already holds.
            cfg.CreateMap<CreateEventResource?, ResourceViewModel>()
                .ForMember(dest => dest.NumberOfAdultParticipants, opt => opt.Ignore())
                .ForMember(dest => dest.NumberOfChildParticipants, opt => opt.Ignore())
                .ForMember(dest => dest.Removable, opt => opt.Ignore())
                .ForMember(dest => dest.AdditionalEndText, opt => opt.Ignore());

            // A stored Resource supplies fewer matching members, so the display name, short name,
            // category and occurrence counts are ignored as well.
            cfg.CreateMap<Resource?, ResourceViewModel>()
            .ForMember(dest => dest.DisplayName, opt => opt.Ignore())
                .ForMember(dest => dest.ShortName, opt => opt.Ignore())
                .ForMember(dest => dest.ResourceCategory, opt => opt.Ignore())
                .ForMember(dest => dest.NumberOfAvailableOccurrences, opt => opt.Ignore())
                .ForMember(dest => dest.NumberOfOccurrences, opt => opt.Ignore())
                .ForMember(dest => dest.NumberOfAdultParticipants, opt => opt.Ignore())
                .ForMember(dest => dest.NumberOfChildParticipants, opt => opt.Ignore())
                .ForMember(dest => dest.Removable, opt => opt.Ignore())
                .ForMember(dest => dest.AdditionalEndText, opt => opt.Ignore());

            // Reduces a view model to only its Id.
            cfg.CreateMap<ResourceViewModel?, ObjectWithId>()
                .ForMember(x => x.Id, opt => opt.MapFrom(src => src.Id));
        }
    }
}
