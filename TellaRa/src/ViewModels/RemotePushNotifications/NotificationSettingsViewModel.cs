/*
 * Holds the notification settings screen's state as plain settable flags, plus derived properties
 * that decide which parts of the email menu show. SetEmailInstantly and SetSpecificWeekdays keep
 * related flags in step, so the view should change those choices through them rather than through
 * the raw setters. The presence (ComeGo) toggles have no storage of their own: they read and write
 * the matching entries of ComeGoSettings. The email check is a computed property that carries an
 * IsTrue attribute. It is false when email is on but no institution profile has an email address.
 */
using TellaRa.Models.RemoteNotifications;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.ViewModels.MasterData;
using I18NPortable;

namespace TellaRa.ViewModels.RemotePushNotifications;

/// <summary>
/// The notification settings screen: which notifications reach the user by app and by email, and
/// when the email digest is sent. NotificationsMapper fills it from the server's settings and back.
/// </summary>
public class NotificationSettingsViewModel : IViewModelValidation
{
    public static string Title => "MOBILE_NOTIFICATION_SETTINGS_TITLE".Translate();
    public static string OnboardingTitle => "STEP_TITLE_NOTIFICATIONS".Translate();
    public static string OnboardingDescription => "STEP_DESCRIPTION_NOTIFICATIONS".Translate();
    public static string NotificationConsent => "NOTIFICATION_SETTINGS_CONSENT".Translate();
    public static string ContentMenuLabel => "NOTIFICATION_SETTINGS_CONTENT".Translate();
    public static string PlatformMenuLabel => "NOTIFICATION_SETTINGS_PLATFORM".Translate();
    public static string MobileMenuLabel => "NOTIFICATION_SETTINGS_MOBILE".Translate();
    public static string MobileNotAvailableText => "NOTIFICATION_SETTINGS_MOBILE_NOT_AVAILABLE".Translate();
    public static string MobileNotAvailableInfo => "NOTIFICATION_SETTINGS_MOBILE_NOT_AVAILABLE_INFO".Translate();
    public static string EmailMenuLabel => "NOTIFICATION_SETTINGS_EMAIL".Translate();
    public static string ReceiveEmailText => "NOTIFICATION_SETTINGS_RECEIVE_EMAIL".Translate();
    public static string ReceiveEmailAtSpecificTimeText => "NOTIFICATION_SETTINGS_RECEIVE_EMAIL_AT_SPECIFIC_TIME".Translate();
    public static string EmailInstantlyLabel => "NOTIFICATION_SETTINGS_EMAIL_INSTANTLY".Translate();
    public static string EmailTimeOfDayLabel => "NOTIFICATION_SETTINGS_EMAIL_TIME_OF_DAY".Translate();
    public static string EmailAllDaysLabel => "NOTIFICATION_SETTINGS_ALL_DAYS".Translate();
    public static string MondayLabel => "MONDAY".Translate();
    public static string TuesdayLabel => "TUESDAY".Translate();
    public static string WednesdayLabel => "WEDNESDAY".Translate();
    public static string ThursdayLabel => "THURSDAY".Translate();
    public static string FridayLabel => "FRIDAY".Translate();
    public static string SaturdayLabel => "SATURDAY".Translate();
    public static string SundayLabel => "SUNDAY".Translate();
    public static string MessagesMenuLabel => "MESSAGES".Translate();
    public static string MessagesFromEmployeesLabel => "NOTIFICATION_SETTINGS_MESSAGES_FROM_EMPLOYEES".Translate();
    public static string MessagesFromGuardiansLabel => "NOTIFICATION_SETTINGS_MESSAGES_FROM_GUARDIANS".Translate();
    public static string MessagesFromChildrenLabel => "NOTIFICATION_SETTINGS_MESSAGES_FROM_CHILDREN".Translate();
    public static string CalendarMenuLabel => "CALENDAR".Translate();
    public static string CalendarLabel => "NOTIFICATION_SETTINGS_CALENDAR".Translate();
    public static string NotifySubstituteTeacherLabel => "NOTIFICATION_SETTINGS_SUBSTITUTE_TEACHER".Translate();
    public static string NotifyLessonsChange => "NOTIFICATION_SETTINGS_LESSON_NOTE_CHANGED".Translate();
    public static string PostsMenuLabel => "POSTS".Translate();
    public static string PostsLabel => "NOTIFICATION_SETTINGS_POSTS".Translate();
    public static string MediaMenuLabel => "GALLERY".Translate();
    public static string MediaLabel => "NOTIFICATION_SETTINGS_MEDIA".Translate();
    public static string ComeGoMenuLabel => "PRESENCE".Translate();
    public static string ComeGoPickupActivityLabel => "NOTIFICATION_SETTINGS_PICKUP_ACTIVITY".Translate();
    public static string ComeGoVacationRegistrationRequestLabel => "NOTIFICATION_SETTINGS_VACATION_REQUEST".Translate();

    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public bool IsEditMode { get; set; }
    public object ModelState { get; set; }

    public bool MobileAllowed { get; set; }
    public bool MobileIsAvailable { get; set; }
    public bool EmailAllowed { get; set; }

    /// <summary>
    /// The email digest time as "HH:mm"; the server keeps it as "HHmm".
    /// </summary>
    public string EmailTimeOfDay { get; set; }
    /// <summary>
    /// Setting EmailInstantly or EmailTimed directly does not update the other one.
    /// SetEmailInstantly sets both, so exactly one of them is true.
    /// </summary>
    public bool EmailInstantly { get; set; }
    public bool EmailTimed { get; set; }
    /// <summary>
    /// When this is false, DisplayWeekdays hides the day toggles. SetSpecificWeekdays(false) then
    /// marks all seven days as selected.
    /// </summary>
    public bool SpecificWeekdays { get; set; }

    public bool MondaySelected { get; set; }
    public bool TuesdaySelected { get; set; }
    public bool WednesdaySelected { get; set; }
    public bool ThursdaySelected { get; set; }
    public bool FridaySelected { get; set; }
    public bool SaturdaySelected { get; set; }
    public bool SundaySelected { get; set; }

    public bool MessagesEmployeesAllowed { get; set; }
    public bool MessagesGuardiansAllowed { get; set; }
    public bool MessagesChildrenAllowed { get; set; }
    public bool CalendarAllowed { get; set; }
    public bool PostsAllowed { get; set; }
    public bool NewMediaAllow { get; set; }
    public bool NotifyAssignedAsSubstituteTeacherAllowed { get; set; }
    public bool NotifyLessonNoteChangedAllowed { get; set; }

    /// <summary>
    /// This may be null or empty. In that case ShouldShowComeGoSettings is false, and both presence
    /// toggles read false and ignore writes.
    /// </summary>
    public ComeGoNotificationSettings[] ComeGoSettings { get; set; }
    public List<WidgetNotificationSettings> WidgetSettings { get; set; } = new();

    /// <summary>
    /// The user's institution profiles, whose email addresses the digest goes to.
    /// </summary>
    public List<InstitutionProfileMasterDataViewModel> InstitutionProfiles { get; set; } = new();

    /// <summary>
    /// The times the digest can be sent at, every half hour of the day: "00:00", "00:30", ...
    /// </summary>
    public List<string> TimeIntervals { get; set; } = Enumerable.Range(0, 48)
        .Select(i => $"{i / 2:00}:{(i % 2) * 30:00}")
        .ToList();

    /// <summary>
    /// This is true only when all seven day flags are set, for example right after
    /// SetSpecificWeekdays(false). Clearing any one day makes it false.
    /// </summary>
    public bool AreAllDaysSelected => MondaySelected && TuesdaySelected && WednesdaySelected && ThursdaySelected &&
                                      FridaySelected && SaturdaySelected && SundaySelected;

    /// <summary>
    /// Each level of the email menu depends on the one above it. The expanded menu needs email on.
    /// The schedule needs email on and not instant. The weekdays need the schedule plus
    /// SpecificWeekdays.
    /// </summary>
    public bool DisplayExpandedEmailMenu => EmailAllowed;
    public bool DisplayScheduledChoices => EmailAllowed && !EmailInstantly;
    /// <summary>
    /// Example: with EmailAllowed true, EmailInstantly false and SpecificWeekdays false, the
    /// schedule shows but the day toggles do not.
    /// </summary>
    public bool DisplayWeekdays => DisplayScheduledChoices && SpecificWeekdays;

    /// <summary>
    /// Instant and timed email exclude each other.
    /// </summary>
    public void SetEmailInstantly(bool instantly)
    {
        // Both flags are written together so they never agree. For example,
        // SetEmailInstantly(false) gives EmailInstantly false and EmailTimed true, which also
        // makes DisplayScheduledChoices true when email is allowed.
        EmailInstantly = instantly;
        EmailTimed = !instantly;
    }

    /// <summary>
    /// Leaving specific weekdays means every day again.
    /// </summary>
    public void SetSpecificWeekdays(bool specific)
    {
        SpecificWeekdays = specific;
        // Turning specific weekdays on leaves the day flags as they were.
        if (!specific)
        {
            // Because every day is reset to selected, switching back to specific weekdays starts
            // from all seven days chosen, not from the earlier picks.
            MondaySelected = TuesdaySelected = WednesdaySelected = ThursdaySelected =
                FridaySelected = SaturdaySelected = SundaySelected = true;
        }
    }

    /// <summary>
    /// Email can only be on when one of the user's profiles has an email address to send it to.
    /// </summary>
    [IsTrue(ErrorMessageKey = "NOTIFICATION_SETTINGS_EMAIL_REQUIRED")]
    public bool IsDisableEmailOrAtLeastOneEmailFilledOut =>
        !EmailAllowed || InstitutionProfiles.Any(x => !string.IsNullOrWhiteSpace(x.ExternalEmail));

    /// <summary>
    /// Both employee-only rows use the same profile check. A non-employee therefore sees neither
    /// setting, whatever its stored value.
    /// </summary>
    public bool ShouldShowNotifySubstituteTeacherSetting => ProfileManager.Instance.IsEmployee();
    public bool ShouldShowNotifyLessonNoteChangeSetting => ProfileManager.Instance.IsEmployee();

    /// <summary>
    /// The server sends presence settings only to profiles that have them.
    /// </summary>
    public bool ShouldShowComeGoSettings() => ComeGoSettings?.Any() ?? false;

    /// <summary>
    /// This property has no backing field. Reads and writes go to the PickupActivity entry of
    /// ComeGoSettings, so the value lives in that array.
    /// </summary>
    public bool ComeGoPickupActivityAllow
    {
        get => GetComeGoSetting(ComeGoType.PickupActivity);
        set => SetComeGoSetting(ComeGoType.PickupActivity, value);
    }

    public bool ComeGoVacationRegistrationRequestAllow
    {
        get => GetComeGoSetting(ComeGoType.VacationRegistrationRequest);
        set => SetComeGoSetting(ComeGoType.VacationRegistrationRequest, value);
    }

    /// <summary>
    /// Finds the entry whose ComeGoType string equals the enum name, ignoring case; for example,
    /// "pickupactivity" finds PickupActivity. With duplicates the first entry wins. A null array or
    /// no match gives null.
    /// </summary>
    private ComeGoNotificationSettings FindComeGoSetting(ComeGoType type) =>
        ComeGoSettings?.FirstOrDefault(x => string.Equals(x.ComeGoType, type.ToString(), StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// A missing entry reads as off, so a toggle the server did not send shows unchecked.
    /// </summary>
    private bool GetComeGoSetting(ComeGoType type) => FindComeGoSetting(type)?.Activated ?? false;

    private void SetComeGoSetting(ComeGoType type, bool value)
    {
        var setting = FindComeGoSetting(type);
        // Without a matching entry the write is dropped and nothing is added. The getter then
        // keeps returning false even after the user turns the toggle on.
        if (setting != null)
        {
            // This changes the entry object inside ComeGoSettings itself, so anything that later
            // reads that array sees the new value.
            setting.Activated = value;
        }
    }
}
