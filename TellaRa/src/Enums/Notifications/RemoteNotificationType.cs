/*
 * Remote notification kinds, valued by position from PostSharedWithMe 0 to
 * CalendarEventFollowUpChildMoved 53. The converter argument is Unknown, yet
 * default(RemoteNotificationType) is PostSharedWithMe because Unknown is not first. Numbers differ
 * from same-named NotificationEventType members, so the two enums match only by name.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Notifications;

[JsonConverter(typeof(DefaultUnknownEnumConverter), RemoteNotificationType.Unknown)]
public enum RemoteNotificationType
{
    PostSharedWithMe,
    NewMessagePrivateInbox,
    NewSensitiveMessagePrivateInbox,
    InvitedToEventNoResponseRequired,
    InvitedToEventResponseRequired,
    InvitedToRepeatingEventResponseRequired,
    EventChangedResponseRequired,
    EventChangedNoResponseRequired,
    EventCancelledNoReason,
    InvitedToParentalMeeting,
    InvitedToSchoolHomeMeeting,
    InvitedToPerformanceMeeting,
    GrantedRightsForOtherCalendar,
    RemovedRightsForOthersCalendar,
    LostRoomBecauseOfExternalScheduling,
    SomeoneElseRespondedToEvent,
    SomeoneElseRemovedYourResponseToEvent,
    PostWasRemovedFromGroupByAdmin,
    PostWasDeleted,
    SubstituteAdded,
    DashboardWasUpdated,
    AlbumShared,
    MediaAddedToAlbum,
    TaggedInMedia,
    NewMedia,
    NewCommonFile,
    NewOrUpdatedSecureDocument,
    PresenceRegistrationUpdatedExitWith,
    VacationResponseRequired,
    VacationResponseCancelledNoResponse,
    NewMessageCommonInbox,
    NewSensitiveMessageCommonInbox,
    /// <summary>
    /// Unknown sits mid-list at 32, and later members keep counting, e.g. LessonNoteChanged is 33,
    /// so any insertion above it renumbers Unknown too.
    /// </summary>
    Unknown,
    LessonNoteChanged,
    EventChangedBySomeoneElse,
    EventCancelledBySomeoneElse,
    /// <summary>
    /// Several names here differ from their nearest NotificationEventType counterparts, such as
    /// WidgetPushNotification against WidgetNotification and GeneralInformation against
    /// GeneralInformationSent, so a lookup by name finds no partner for them.
    /// </summary>
    WidgetPushNotification,
    InvitedToExceptionEvent,
    InvitedToSingleOccurrenceOfEvent,
    InvitedToSurvey,
    GeneralInformation,
    NewPostComment,
    FileScanFailedPost,
    FileScanFailedEvent,
    FileScanFailedPrivateInboxMessage,
    FileScanFailedCommonInboxMessage,
    FileScanFailedInternalSecureDocument,
    FileScanFailedExternalSecureFile,
    FileScanFailedAlbum,
    FileScanFailedProfilePicture,
    /// <summary>
    /// Meeting and reminder pushes that open the event page themselves (see the app's event
    /// navigation); they stand for nothing above.
    /// </summary>
    CalendarEventParentMeetingPulled,
    CalendarEventParentMeetingMoved,
    CalendarEventReminderItemAdded,
    CalendarEventFollowUpChildMoved
}
