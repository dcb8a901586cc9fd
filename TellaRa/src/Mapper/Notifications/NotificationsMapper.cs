/*
 * Registers two-way AutoMapper maps between the NotificationSettings model and two view models:
 * one for login settings and one for profile settings. CreateMap is the entry point and passes the
 * same configuration expression to each helper, so it must run while the mapper configuration is
 * being built. The profile maps rename fields and turn the model's disabled flags into allowed
 * flags and back. They also convert the scheduled time between a four-character string and an
 * "HH:MM" string. Members with no counterpart on the other side are ignored explicitly, so
 * AutoMapper's configuration validation does not report them as unmapped.
 */
using TellaRa.Models.RemoteNotifications;
using TellaRa.ViewModels.RemotePushNotifications;
using AutoMapper;

namespace TellaRa.Mapper.Notifications
{
    public static class NotificationsMapper
    {
        public static void CreateMap(IMapperConfigurationExpression cfg)
        {
            MapSettingsForLogin(cfg);
            MapSettingsForProfile(cfg);
            CreateMapForNotificationApiParameters(cfg);
        }

        public static void CreateMapForNotificationApiParameters(IMapperConfigurationExpression cfg)
        {
        }

        private static void MapSettingsForLogin(IMapperConfigurationExpression cfg)
        {
            // Relies on AutoMapper's match-by-name convention alone, because the login view model
            // needs no renamed or computed members.
            cfg.CreateMap<NotificationSettings, LoginNotificationSettingsViewModel>();

            // Ignoring WidgetSettings means that mapping a login view model onto an existing
            // settings object leaves that object's widget settings unchanged.
            cfg.CreateMap<LoginNotificationSettingsViewModel, NotificationSettings>()
                .ForMember(x => x.WidgetSettings, opt => opt.Ignore());
        }

        private static void MapSettingsForProfile(IMapperConfigurationExpression cfg)
        {
            // Model to profile view model: EmailAllowed and MobileAllowed are the negations of
            // EmailDisabled and AppDisabled, so a model with EmailDisabled true shows EmailAllowed
            // false. The ignored members at the end get no value from the model and keep whatever
            // the view model constructor gives them.
            cfg.CreateMap<NotificationSettings, NotificationSettingsViewModel>()
                .ForMember(x => x.EmailTimeOfDay, opt => opt.MapFrom(src => FormattedTimeOfDay(src.ScheduledTime)))
                .ForMember(x => x.EmailInstantly, opt => opt.MapFrom(src => src.Instant))
                .ForMember(x => x.MondaySelected, opt => opt.MapFrom(src => src.Monday))
                .ForMember(x => x.TuesdaySelected, opt => opt.MapFrom(src => src.Tuesday))
                .ForMember(x => x.WednesdaySelected, opt => opt.MapFrom(src => src.Wednesday))
                .ForMember(x => x.ThursdaySelected, opt => opt.MapFrom(src => src.Thursday))
                .ForMember(x => x.FridaySelected, opt => opt.MapFrom(src => src.Friday))
                .ForMember(x => x.SaturdaySelected, opt => opt.MapFrom(src => src.Saturday))
                .ForMember(x => x.SundaySelected, opt => opt.MapFrom(src => src.Sunday))
                .ForMember(x => x.MessagesEmployeesAllowed, opt => opt.MapFrom(src => src.NotifyMessagesFromEmployees))
                .ForMember(x => x.MessagesGuardiansAllowed, opt => opt.MapFrom(src => src.NotifyMessagesFromGuardians))
                .ForMember(x => x.MessagesChildrenAllowed, opt => opt.MapFrom(src => src.NotifyMessagesFromChildren))
                .ForMember(x => x.CalendarAllowed, opt => opt.MapFrom(src => src.NotifyCalendar))
                .ForMember(x => x.PostsAllowed, opt => opt.MapFrom(src => src.NotifyPosts))
                .ForMember(x => x.EmailAllowed, opt => opt.MapFrom(src => !src.EmailDisabled))
                .ForMember(x => x.MobileAllowed, opt => opt.MapFrom(src => !src.AppDisabled))
                .ForMember(x => x.MobileIsAvailable, opt => opt.MapFrom(src => src.AppAvailable))
                .ForMember(x => x.NewMediaAllow, opt => opt.MapFrom(src => src.NotifyGallery))
                .ForMember(x => x.ComeGoSettings, opt => opt.MapFrom(src => src.ComeGoNotificationSettings))
                .ForMember(x => x.NotifyAssignedAsSubstituteTeacherAllowed, opt => opt.MapFrom(src => src.NotifyAssignedAsSubstituteTeacher))
                .ForMember(x => x.NotifyLessonNoteChangedAllowed, opt => opt.MapFrom(src => src.NotifyLessonNoteChanged))
                .ForMember(x => x.ComeGoVacationRegistrationRequestAllow, opt => opt.Ignore())
                .ForMember(x => x.ComeGoPickupActivityAllow, opt => opt.Ignore())
                .ForMember(x => x.EmailTimed, opt => opt.Ignore())
                .ForMember(x => x.SpecificWeekdays, opt => opt.Ignore())
                .ForMember(x => x.IsEditMode, opt => opt.Ignore())
                .ForMember(x => x.AreAllDaysSelected, opt => opt.Ignore())
                .ForMember(x => x.TimeIntervals, opt => opt.Ignore())
                .ForMember(x => x.InstitutionProfiles, opt => opt.Ignore())
                .ForMember(x => x.ModelState, opt => opt.Ignore());


            // Profile view model back to model. NotifyMessages has no single source and is the OR
            // of the three per-sender flags: employees false, guardians true and children false
            // gives true. It is false only when all three are false. EmailAvailable, AppAvailable
            // and DeviceList are ignored, so a posted view model cannot change them. This is why
            // MobileIsAvailable maps in one direction only.
            cfg.CreateMap<NotificationSettingsViewModel, NotificationSettings>()
                .ForMember(x => x.ScheduledTime, opt => opt.MapFrom(src => DataFromFormattedTime(src.EmailTimeOfDay)))
                .ForMember(x => x.Instant, opt => opt.MapFrom(src => src.EmailInstantly))
                .ForMember(x => x.Monday, opt => opt.MapFrom(src => src.MondaySelected))
                .ForMember(x => x.Tuesday, opt => opt.MapFrom(src => src.TuesdaySelected))
                .ForMember(x => x.Wednesday, opt => opt.MapFrom(src => src.WednesdaySelected))
                .ForMember(x => x.Thursday, opt => opt.MapFrom(src => src.ThursdaySelected))
                .ForMember(x => x.Friday, opt => opt.MapFrom(src => src.FridaySelected))
                .ForMember(x => x.Saturday, opt => opt.MapFrom(src => src.SaturdaySelected))
                .ForMember(x => x.Sunday, opt => opt.MapFrom(src => src.SundaySelected))
                .ForMember(x => x.NotifyMessages, opt => opt.MapFrom(src => src.MessagesEmployeesAllowed || src.MessagesGuardiansAllowed || src.MessagesChildrenAllowed))
                .ForMember(x => x.NotifyMessagesFromEmployees, opt => opt.MapFrom(src => src.MessagesEmployeesAllowed))
                .ForMember(x => x.NotifyMessagesFromGuardians, opt => opt.MapFrom(src => src.MessagesGuardiansAllowed))
                .ForMember(x => x.NotifyMessagesFromChildren, opt => opt.MapFrom(src => src.MessagesChildrenAllowed))
                .ForMember(x => x.NotifyCalendar, opt => opt.MapFrom(src => src.CalendarAllowed))
                .ForMember(x => x.NotifyPosts, opt => opt.MapFrom(src => src.PostsAllowed))
                .ForMember(x => x.EmailDisabled, opt => opt.MapFrom(src => !src.EmailAllowed))
                .ForMember(x => x.AppDisabled, opt => opt.MapFrom(src => !src.MobileAllowed))
                .ForMember(x => x.NotifyGallery, opt => opt.MapFrom(src => src.NewMediaAllow))
                .ForMember(x => x.ComeGoNotificationSettings, opt => opt.MapFrom(src => src.ComeGoSettings))
                .ForMember(x => x.NotifyAssignedAsSubstituteTeacher, opt => opt.MapFrom(src => src.NotifyAssignedAsSubstituteTeacherAllowed))
                .ForMember(x => x.NotifyLessonNoteChanged, opt => opt.MapFrom(src => src.NotifyLessonNoteChangedAllowed))
                .ForMember(x => x.EmailAvailable, opt => opt.Ignore())
                .ForMember(x => x.AppAvailable, opt => opt.Ignore())
                .ForMember(x => x.DeviceList, opt => opt.Ignore());
        }

        /// <summary>
        /// Inserts a colon after the first two characters: "0730" becomes "07:30". Any characters
        /// after the fourth are dropped. A string shorter than four characters makes Substring
        /// throw ArgumentOutOfRangeException, and a null string throws NullReferenceException.
        /// Either exception surfaces during mapping.
        /// </summary>
        private static string FormattedTimeOfDay(string data)
        {
            return data.Substring(0, 2) + ":" + data.Substring(2, 2);
        }

        /// <summary>
        /// Removes every colon, so "07:30" becomes "0730", which reverses FormattedTimeOfDay for
        /// four-character values. Input with no colon is returned unchanged, and a null time throws
        /// when Split is called.
        /// </summary>
        private static string DataFromFormattedTime(string time)
        {
            var splitted = time.Split(':');
            return string.Join("", splitted);
        }
    }
}
