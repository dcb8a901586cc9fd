/*
 * Event kinds a notification can report, valued by position from Other 0 to
 * GalleryImagesToNewAlbum 63. Other is both the default value and the converter argument.
 * Same-named members of RemoteNotificationType carry other numbers, e.g. PostSharedWithMe is 16
 * here and 0 there, so the two enums line up only by name.
 */
using TellaRa.JsonConverters;
using Newtonsoft.Json;

namespace TellaRa.Enums.Notifications;

[JsonConverter(typeof(DefaultUnknownEnumConverter), NotificationEventType.Other)]
public enum NotificationEventType
{
    Other,
    NewMessagePrivateInbox,
    NewSensitiveMessagePrivateInbox,
    InvitedToEventNoResponseRequired,
    InvitedToEventResponseRequired,
    EventChangedResponseRequired,
    EventChangedNoResponseRequired,
    EventCancelledNoReason,
    InvitedToParentalMeeting,
    InvitedToSchoolHomeMeeting,
    InvitedToPerformanceMeeting,
    GrantedRightsForOtherCalendar,
    RemovedRightsForOthersCalendar,
    LostRoomBecauseOfExternalScheduling,
    SomeoneElseRemovedYourResponseToEvent,
    SomeoneElseRespondedToEvent,
    PostSharedWithMe,
    PostWasRemovedFromGroupByAdmin,
    PostWasDeleted,
    SubstituteAdded,
    DashboardWasUpdated,
    NewMedia,
    TaggedInMedia,
    TaggedInMediaWithoutPushNotification,
    MediaAddedToAlbum,
    AlbumShared,
    NewOrUpdatedSecureDocument,
    NewCommonFile,
    VacationResponseRequired,
    InvitedToRepeatingEvent,
    PresenceRegistrationUpdatedExitWith,
    UpdatedSharingCommonFile,
    NewOrUpdatedCommonFile,
    VacationRequestCancelledNoReason,
    NewMessageCommonInbox,
    NewSensitiveMessageCommonInbox,
    AddedToCommonInbox,
    RemovedFromCommonInbox,
    LessonNoteChanged,
    EventChangedBySomeoneElse,
    EventCancelledBySomeoneElse,
    WidgetNotification,
    InvitedToExceptionEvent,
    InvitedToSingleOccurrenceOfEvent,
    SingleOccurrenceEventCancelledNoReason,
    InvitedToSurvey,
    DeletionRulesInfo,
    ResourceReservationDeclined,
    GeneralInformationSent,
    NewPostComment,
    OSOutdated,
    /// <summary>
    /// The nine FileScanFailed members run contiguously from 51 to 59, one per kind of content
    /// named.
    /// </summary>
    FileScanFailedPost,
    FileScanFailedEvent,
    FileScanFailedPrivateInboxMessage,
    FileScanFailedCommonInboxMessage,
    FileScanFailedInternalSecureDocument,
    FileScanFailedExternalSecureFile,
    FileScanFailedAlbum,
    FileScanFailedProfilePicture,
    FileScanFailedCommonFile,
    /// <summary>
    /// AlbumDeleted is 60; inserting any member above it shifts every later number by one.
    /// </summary>
    AlbumDeleted,
    AlbumReassigned,
    GalleryImagesDeleted,
    GalleryImagesToNewAlbum
}
