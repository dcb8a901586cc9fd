using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Notifications;

/// <summary>
/// Other is passed to the converter as the default member, although it sits in the middle of the
/// list.
/// </summary>
[JsonConverter(typeof(DefaultUnknownEnumConverter), NotificationEventTypeCategories.Other)]
public enum NotificationEventTypeCategories
{
    AlertInviteWithResponse,

    AlertChangedWithResponse,
    AlertChangedWithoutResponse,
    AlertInviteAssignedAsSubstituteTeacher,
    AlertInviteGoToAfterClickAndShowCross,
    AlertInvite,
    NotificationWithoutAlert,
    Posts,
    Messages,
    Schedule,
    Other,
    AlertSurveyInvite,
    AlertDeletionRulesInfo,
    AlertResourceReservationDeclined,
    AlertGeneralInfo,
    AlertOSOutdated,
    FileScanFailed,
    /// <summary>
    /// The lists read the category of a notification that needs no special handling as None or
    /// Standard; both are the fallback, Other.
    /// </summary>
    None = Other,
    Standard = Other
}
