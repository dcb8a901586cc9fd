/*
 * Section, subsection, permission and delivery-option identifiers share one enum, so many members
 * share a number. For example, MessageSubsection and ConsentSubsection equal
 * ContentSettingsSection (0), MobileAllowed equals GuardianAllowed (2), and Monday equals
 * NewMediaAllowed (8). Members with equal values compare equal, cannot both be case labels in one
 * switch, and ToString returns only one of their names.
 */
namespace TellaRa.Enums.Notifications;

public enum NotificationSettingsEnum
{
    ContentSettingsSection,
    PlatformSettingsSection,

    MessageSubsection = ContentSettingsSection,
    CalendarSubsection = 4,
    MediaSubsection = 7,
    PostsSubsection = 9,
    ComeGoSubsection = 11,
    WidgetsSubsection = 18,

    EmployeeAllowed = 1,
    GuardianAllowed,
    ChildAllowed,
    CalendarAllowed = 5,
    NotifySubstituteTeacherAllowed,
    NewMediaAllowed = 8,
    NewPostsAllowed = 10,

    VacationRegistrationRequestAllow = 12,
    PickupActivityAllow,
    NotifyLessonsChangeAllowed = 15,
    WidgetsAllowed = 19,

    /// <summary>
    /// MobileNotAvailableText equals MobileSubsection, which is PlatformSettingsSection, 1. The
    /// implicit MobileNotAvailableInfo after it is therefore 2.
    /// </summary>
    MobileNotAvailableText = MobileSubsection,
    MobileNotAvailableInfo,
    MobileSubsection = PlatformSettingsSection,
    EmailSubsection = 3,
    ConsentSubsection = ContentSettingsSection,
    MobileAllowed = GuardianAllowed,
    EmailAllowed = 4,
    /// <summary>
    /// Instant counts on from EmailAllowed 4 to 5, giving DatePicker 6, AllDay 7, and Monday 8
    /// through Sunday 14. SetTime is then 15, equal to NotifyLessonsChangeAllowed.
    /// </summary>
    Instant,
    DatePicker,
    AllDay,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
    Sunday,
    SetTime = 15,
    SetDateInWeek,
    EmailViews = 17
}
