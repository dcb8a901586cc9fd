/*
 * Carries a login's notification settings as plain settable properties: a scheduled time with an
 * instant flag and one flag per weekday, per-kind flags for messages and other content, the
 * disabled and available flags for the email and app channels, optional come-go settings and a
 * device list. It holds no logic, so whatever fills or reads it decides how the flags combine.
 */
using System.Collections.Generic;
using TellaRa.Models.RemoteNotifications;

namespace TellaRa.ViewModels.RemotePushNotifications;

#nullable enable
public class LoginNotificationSettingsViewModel
{
    /// <summary>
    /// Kept as text; no time format is checked here.
    /// </summary>
    public string ScheduledTime { get; set; }
    public bool Instant { get; set; }
    public bool Monday { get; set; }
    public bool Tuesday { get; set; }
    public bool Wednesday { get; set; }
    public bool Thursday { get; set; }
    public bool Friday { get; set; }
    public bool Saturday { get; set; }
    public bool Sunday { get; set; }

    public bool NotifyMessages { get; set; }

    public bool NotifyMessagesFromEmployees { get; set; }

    public bool NotifyMessagesFromChildren { get; set; }

    public bool NotifyMessagesFromGuardians { get; set; }

    public bool NotifyAssignedAsSubstituteTeacher { get; set; }

    public bool NotifyLessonNoteChanged { get; set; }

    public bool NotifyGallery { get; set; }

    public bool NotifyCalendar { get; set; }

    public bool NotifyPosts { get; set; }

    public bool EmailDisabled { get; set; }

    public bool EmailAvailable { get; set; }

    public bool AppDisabled { get; set; }

    public bool AppAvailable { get; set; }

    public ComeGoNotificationSettings[]? ComeGoNotificationSettings { get; set; }
    public List<SimpleDevice> DeviceList { get; set; }
}
