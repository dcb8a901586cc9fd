/*
 * Models one push notification payload and classifies it for the app. The Type string is mapped to
 * a RemoteNotificationType by the switch in NotificationType. Every flag property re-runs that
 * switch on each read and tests the result against a freshly built list, so nothing is cached and
 * no property read changes the object. ElementIdAsLong turns the string ElementId into a number.
 * Flags overlap: a NewSensitiveMessagePrivateInbox push sets ShouldNavigateOnClick, IsNewMessage
 * and IsNewSensitiveMessage together, so a caller that branches on several flags gets different
 * results depending on the order in which it tests them.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TellaRa.Models.RemoteNotifications
{
    /// <summary>
    /// Push payload as received for one notification; every Is... property below derives from Type
    /// through NotificationType, so a Type string not matched in the switch makes them all false.
    /// </summary>
    public class RemoteNotification
    {
        /// <summary>
        /// As a non-nullable long this reads 0 when it is never set, so 0 cannot be told apart from
        /// an absent value.
        /// </summary>
        public long ProfileId { get; set; }
        /// <summary>
        /// Kept as a string; ElementIdAsLong is the numeric view of it.
        /// </summary>
        public string ElementId { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// This is the only input to NotificationType and to every flag, and it must match a case
        /// label character for character.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Unlike the nullable ids below, this has no null state and reads 0 when it is not set.
        /// </summary>
        public long RelatedChildInstProfileId { get; set; }
        /// <summary>
        /// The nullable fields below use null to mean absent, so a caller can tell a missing value
        /// from a zero.
        /// </summary>
        public long? CommonInboxId { get; set; }
        public int? CommentId { get; set; }
        public DateTime? OccurrenceDateTime { get; set; }
        public long? ProfilePictureInstitutionProfileId { get; set; }
        /// <summary>
        /// Yields 0, not -1, when ElementId is null, empty or non-numeric, because TryParse
        /// overwrites result with 0 on failure. The catch never runs because TryParse does not
        /// throw for these inputs.
        /// </summary>
        public long ElementIdAsLong
        {
            get
            {
                long result = -1;
                // The try block guards only the TryParse call below.
                try
                {
                    // TryParse uses NumberStyles.Integer with the current culture, so surrounding
                    // whitespace and a leading sign are accepted. For example, " 42 " gives 42 and
                    // "-7" gives -7, while "4.2" and "9223372036854775808", which overflows long,
                    // both give 0.
                    long.TryParse(ElementId, out result);
                }
                catch (Exception)
                {
                    result = -1;
                }

                // A valid "0" and a failed parse both return 0 here, so callers cannot tell them
                // apart from this value alone.
                return result;
            }
        }
        /// <summary>
        /// Matching is ordinal and case-sensitive, and any unlisted or null Type maps to Unknown.
        /// Some enum names differ from their wire strings, so add a new type here by its exact wire
        /// string.
        /// </summary>
        public RemoteNotificationType NotificationType
        {
            get
            {
                // Each case returns directly, so only one label decides the result, and C# rejects
                // duplicate case labels, so a wire string can appear only once.
                switch (Type)
                {
                case "PostSharedWithMeNotification":
                    return RemoteNotificationType.PostSharedWithMe;
                case "NewMessagePrivateInboxNotification":
                    return RemoteNotificationType.NewMessagePrivateInbox;
                case "NewSensitiveMessagePrivateInboxNotification":
                    return RemoteNotificationType.NewSensitiveMessagePrivateInbox;
                case "InvitedToEventNoResponseRequiredNotification":
                    return RemoteNotificationType.InvitedToEventNoResponseRequired;
                case "InvitedToEventResponseRequiredNotification":
                    return RemoteNotificationType.InvitedToEventResponseRequired;
                // This wire string has no "ResponseRequired" in it, yet it maps to
                // InvitedToRepeatingEventResponseRequired, so such a push sets
                // IsEventInvitationItem.
                case "InvitedToRepeatingEventNotification":
                    return RemoteNotificationType.InvitedToRepeatingEventResponseRequired;
                case "EventChangedResponseRequiredNotification":
                    return RemoteNotificationType.EventChangedResponseRequired;
                case "EventChangedNoResponseRequiredNotification":
                    return RemoteNotificationType.EventChangedNoResponseRequired;
                case "EventCancelledNoReasonNotification":
                    return RemoteNotificationType.EventCancelledNoReason;
                // These two wire strings carry no "Notification" suffix, unlike their neighbours.
                case "EventChangedBySomeoneElse":
                    return RemoteNotificationType.EventChangedBySomeoneElse;
                case "EventCancelledBySomeoneElse":
                    return RemoteNotificationType.EventCancelledBySomeoneElse;
                case "InvitedToParentalMeetingNotification":
                    return RemoteNotificationType.InvitedToParentalMeeting;
                case "InvitedToSchoolHomeMeetingNotification":
                    return RemoteNotificationType.InvitedToSchoolHomeMeeting;
                case "InvitedToPerformanceMeetingNotification":
                    return RemoteNotificationType.InvitedToPerformanceMeeting;
                // The spellings differ between this pair: "Other" here and "Others" in the next
                // label, and each must be kept exactly.
                case "GrantedRightsForOtherCalendarNotification":
                    return RemoteNotificationType.GrantedRightsForOtherCalendar;
                case "RemovedRightsForOthersCalendarNotification":
                    return RemoteNotificationType.RemovedRightsForOthersCalendar;
                case "LostRoomBecauseOfExternalSchedulingNotification":
                    return RemoteNotificationType.LostRoomBecauseOfExternalScheduling;
                case "SomeoneElseRespondedToEventNotification":
                    return RemoteNotificationType.SomeoneElseRespondedToEvent;
                case "SomeoneElseRemovedYourResponseToEventNotification":
                    return RemoteNotificationType.SomeoneElseRemovedYourResponseToEvent;
                // Neither post-removal type appears in any Is... list or in ShouldNavigateOnClick,
                // so only NotificationType itself identifies them.
                case "PostWasRemovedFromGroupByAdminNotification":
                    return RemoteNotificationType.PostWasRemovedFromGroupByAdmin;
                case "PostWasDeletedNotification":
                    return RemoteNotificationType.PostWasDeleted;
                case "SubstituteAddedNotification":
                    return RemoteNotificationType.SubstituteAdded;
                case "LessonNoteChangedNotification":
                    return RemoteNotificationType.LessonNoteChanged;
                // DashboardWasUpdated is not in the ShouldNavigateOnClick list and no Is... flag
                // lists it, so a caller can identify it only through NotificationType.
                case "DashboardWasUpdatedNotification":
                    return RemoteNotificationType.DashboardWasUpdated;
                case "AlbumSharedNotification":
                    return RemoteNotificationType.AlbumShared;
                case "TaggedInMediaNotification":
                    return RemoteNotificationType.TaggedInMedia;
                case "NewCommonFileNotification":
                    return RemoteNotificationType.NewCommonFile;
                case "NewOrUpdatedSecureDocumentNotification":
                    return RemoteNotificationType.NewOrUpdatedSecureDocument;
                case "MediaAddedToAlbumNotification":
                    return RemoteNotificationType.MediaAddedToAlbum;
                case "NewMediaNotification":
                    return RemoteNotificationType.NewMedia;
                // No Is... flag lists this type, and it is excluded from navigation.
                case "PresenceRegistrationUpdatedExitWithNotification":
                    return RemoteNotificationType.PresenceRegistrationUpdatedExitWith;
                case "VacationResponseRequiredNotification":
                    return RemoteNotificationType.VacationResponseRequired;
                // The wire string says "Request" and "NoReason", but the enum member says
                // "Response" and "NoResponse". Renaming either side breaks the match, and the push
                // then falls to Unknown.
                case "VacationRequestCancelledNoReasonNotification":
                    return RemoteNotificationType.VacationResponseCancelledNoResponse;
                case "NewMessageCommonInboxNotification":
                    return RemoteNotificationType.NewMessageCommonInbox;
                case "NewSensitiveMessageCommonInboxNotification":
                    return RemoteNotificationType.NewSensitiveMessageCommonInbox;
                // This enum member keeps the "Notification" suffix that the other members drop, so
                // it matches the wire string exactly.
                case "WidgetPushNotification":
                    return RemoteNotificationType.WidgetPushNotification;
                case "InvitedToExceptionEventNotification":
                    return RemoteNotificationType.InvitedToExceptionEvent;
                // The enum member inserts "Of" that the wire string lacks, so it is
                // InvitedToSingleOccurrenceOfEvent.
                case "InvitedToSingleOccurrenceEventNotification":
                    return RemoteNotificationType.InvitedToSingleOccurrenceOfEvent;
                // Partial and complete survey pushes both map to one type, so callers cannot tell
                // them apart.
                case "SurveyPartialNotification":
                case "SurveyCompleteNotification":
                    return RemoteNotificationType.InvitedToSurvey;
                case "GeneralInformationPushNotification":
                    return RemoteNotificationType.GeneralInformation;
                case "NewPostCommentNotification":
                    return RemoteNotificationType.NewPostComment;
                case "FileScanFailedPostNotification":
                    return RemoteNotificationType.FileScanFailedPost;
                case "FileScanFailedEventNotification":
                    return RemoteNotificationType.FileScanFailedEvent;
                case "FileScanFailedPrivateInboxMessageNotification":
                    return RemoteNotificationType.FileScanFailedPrivateInboxMessage;
                case "FileScanFailedCommonInboxMessageNotification":
                    return RemoteNotificationType.FileScanFailedCommonInboxMessage;
                case "FileScanFailedInternalSecureDocumentNotification":
                    return RemoteNotificationType.FileScanFailedInternalSecureDocument;
                case "FileScanFailedExternalSecureFileNotification":
                    return RemoteNotificationType.FileScanFailedExternalSecureFile;
                case "FileScanFailedAlbumNotification":
                    return RemoteNotificationType.FileScanFailedAlbum;
                case "FileScanFailedProfilePictureNotification":
                    return RemoteNotificationType.FileScanFailedProfilePicture;
                // Unknown also results from any wire string that differs from a label only in
                // letter case, for example "postSharedWithMeNotification".
                default:
                    return RemoteNotificationType.Unknown;
                }
            }
        }
        /// <summary>
        /// Unknown is absent from this list, so unrecognised pushes never navigate. PostWasDeleted,
        /// PostWasRemovedFromGroupByAdmin, calendar-rights, LostRoom, NewCommonFile,
        /// NewOrUpdatedSecureDocument, NewMedia and PresenceRegistrationUpdatedExitWith are also
        /// left out.
        /// </summary>
        public bool ShouldNavigateOnClick
        {
            // For example, Type "NewMediaNotification" maps to NewMedia, which is absent from the
            // list, so this is false, while "MediaAddedToAlbumNotification" maps to
            // MediaAddedToAlbum and gives true.
            get
            {
                // A new list is built on every read, and each read re-runs the Type switch.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.PostSharedWithMe,
                    RemoteNotificationType.NewMessagePrivateInbox,
                    RemoteNotificationType.NewSensitiveMessagePrivateInbox,
                    RemoteNotificationType.InvitedToEventNoResponseRequired,
                    RemoteNotificationType.InvitedToEventResponseRequired,
                    RemoteNotificationType.InvitedToRepeatingEventResponseRequired,
                    RemoteNotificationType.EventChangedResponseRequired,
                    RemoteNotificationType.EventChangedNoResponseRequired,
                    RemoteNotificationType.InvitedToParentalMeeting,
                    RemoteNotificationType.InvitedToSchoolHomeMeeting,
                    RemoteNotificationType.InvitedToPerformanceMeeting,
                    RemoteNotificationType.SomeoneElseRespondedToEvent,
                    RemoteNotificationType.SomeoneElseRemovedYourResponseToEvent,
                    RemoteNotificationType.SubstituteAdded,
                    RemoteNotificationType.LessonNoteChanged,
                    RemoteNotificationType.AlbumShared,
                    RemoteNotificationType.MediaAddedToAlbum,
                    RemoteNotificationType.TaggedInMedia,
                    RemoteNotificationType.VacationResponseRequired,
                    RemoteNotificationType.VacationResponseCancelledNoResponse,
                    RemoteNotificationType.EventCancelledNoReason,
                    RemoteNotificationType.NewMessageCommonInbox,
                    RemoteNotificationType.NewSensitiveMessageCommonInbox,
                    RemoteNotificationType.EventChangedBySomeoneElse,
                    RemoteNotificationType.EventCancelledBySomeoneElse,
                    RemoteNotificationType.InvitedToExceptionEvent,
                    RemoteNotificationType.InvitedToSingleOccurrenceOfEvent,
                    RemoteNotificationType.WidgetPushNotification,
                    RemoteNotificationType.InvitedToSurvey,
                    RemoteNotificationType.GeneralInformation,
                    RemoteNotificationType.NewPostComment,
                    RemoteNotificationType.FileScanFailedPost,
                    RemoteNotificationType.FileScanFailedEvent,
                    RemoteNotificationType.FileScanFailedPrivateInboxMessage,
                    RemoteNotificationType.FileScanFailedCommonInboxMessage,
                    RemoteNotificationType.FileScanFailedInternalSecureDocument,
                    RemoteNotificationType.FileScanFailedExternalSecureFile,
                    RemoteNotificationType.FileScanFailedAlbum,
                    RemoteNotificationType.FileScanFailedProfilePicture
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// Only PostSharedWithMe counts here; a NewPostComment push leaves this false and sets
        /// IsNewPostComment instead.
        /// </summary>
        public bool IsNewPost
        {
            get
            {
                return NotificationType == RemoteNotificationType.PostSharedWithMe;
            }
        }

        public bool IsNewPostComment
        {
            get
            {
                // This is true only for the wire string "NewPostCommentNotification".
                return NotificationType == RemoteNotificationType.NewPostComment;
            }
        }
        /// <summary>
        /// This includes the sensitive variants, so a sensitive message is also a new message.
        /// Check IsNewSensitiveMessage first when the two need different handling.
        /// </summary>
        public bool IsNewMessage
        {
            get
            {
                // Contains compares enum values by equality, so the order of entries makes no
                // difference. For example, "NewSensitiveMessageCommonInboxNotification" gives true
                // here.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.NewMessagePrivateInbox,
                    RemoteNotificationType.NewSensitiveMessagePrivateInbox,
                    RemoteNotificationType.NewMessageCommonInbox,
                    RemoteNotificationType.NewSensitiveMessageCommonInbox
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// This list is a strict subset of the IsNewMessage list, so whenever this is true
        /// IsNewMessage is true as well.
        /// </summary>
        public bool IsNewSensitiveMessage
        {
            get
            {
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.NewSensitiveMessagePrivateInbox,
                    RemoteNotificationType.NewSensitiveMessageCommonInbox
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// These are the event types that open without a response. SubstituteAdded also appears in
        /// IsSubstituteTeacherItem, so both flags are true for it.
        /// </summary>
        public bool IsEventDetailItem 
        { 
            get 
            { 

                // For example, "LessonNoteChangedNotification" maps to LessonNoteChanged, so this
                // is true while IsEventInvitationItem stays false.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.InvitedToEventNoResponseRequired,
                    RemoteNotificationType.EventChangedNoResponseRequired,
                    RemoteNotificationType.SomeoneElseRespondedToEvent,
                    RemoteNotificationType.SubstituteAdded,
                    RemoteNotificationType.LessonNoteChanged,
                    RemoteNotificationType.CalendarEventParentMeetingPulled,
                    RemoteNotificationType.CalendarEventParentMeetingMoved,
                    RemoteNotificationType.CalendarEventReminderItemAdded,
                    RemoteNotificationType.CalendarEventFollowUpChildMoved
                }.Contains(NotificationType);
            } 
        }

        /// <summary>
        /// These event types expect a response or show a change or cancellation. They do not
        /// overlap IsEventDetailItem, although EventCancelledNoReason and both BySomeoneElse types
        /// carry no response requirement in their names.
        /// </summary>
        public bool IsEventInvitationItem
        {
            get
            {
                // For example, the suffix-less wire string "EventCancelledBySomeoneElse" maps to
                // EventCancelledBySomeoneElse and gives true here.
                // InvitedToRepeatingEventResponseRequired is also listed.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.InvitedToEventResponseRequired,
                    RemoteNotificationType.InvitedToRepeatingEventResponseRequired,
                    RemoteNotificationType.EventChangedResponseRequired,
                    RemoteNotificationType.InvitedToParentalMeeting,
                    RemoteNotificationType.InvitedToSchoolHomeMeeting,
                    RemoteNotificationType.InvitedToPerformanceMeeting,
                    RemoteNotificationType.SomeoneElseRemovedYourResponseToEvent,
                    RemoteNotificationType.EventCancelledNoReason,
                    RemoteNotificationType.EventCancelledBySomeoneElse,
                    RemoteNotificationType.EventChangedBySomeoneElse,
                    RemoteNotificationType.InvitedToExceptionEvent,
                    RemoteNotificationType.InvitedToSingleOccurrenceOfEvent
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// Because both survey wire strings map to InvitedToSurvey, this flag is true for partial
        /// and complete survey pushes alike.
        /// </summary>
        public bool IsSurveyItem
        {
            get
            {
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.InvitedToSurvey
                }.Contains(NotificationType);
            }
        }

        public bool IsGeneralInformationItem
        {
            get
            {
                // This is true only for the wire string "GeneralInformationPushNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.GeneralInformation
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// This covers both the vacation request and its cancellation.
        /// </summary>
        public bool IsVacationRequestItem
        {
            get
            {
                // For example, "VacationRequestCancelledNoReasonNotification" maps to
                // VacationResponseCancelledNoResponse and gives true here.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.VacationResponseRequired,
                    RemoteNotificationType.VacationResponseCancelledNoResponse
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// TaggedInMedia is kept out of this flag and is checked separately by IsTaggedMedia.
        /// </summary>
        public bool IsMediaInAlbum
        {
            get
            {
                // NewMedia is not listed, so "NewMediaNotification" leaves this false even though
                // that push also concerns media.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.AlbumShared,
                    RemoteNotificationType.MediaAddedToAlbum
                }.Contains(NotificationType);
            }
        }

        public bool IsWidgetNotification
        {
            get
            {
                // This is true only for the wire string "WidgetPushNotification", which is listed
                // for navigation as well.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.WidgetPushNotification
                }.Contains(NotificationType);
            }
        }

        public bool IsTaggedMedia 
        { 
            get
            {
                // A direct equality test; it gives the same result as the one-element lists used
                // by its neighbours.
                return NotificationType == RemoteNotificationType.TaggedInMedia;
            }
        }
        public bool IsSubstituteTeacherItem
        {
            get
            {
                // The one-element list behaves like an equality test against SubstituteAdded, the
                // only type that maps from "SubstituteAddedNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.SubstituteAdded
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedPostNotification
        {
            get
            {
                // Each file-scan-failure flag except the message flag matches exactly one enum
                // member, which maps from one wire string.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedPost
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedEventNotification 
        { 
            get
            {
                // This is true only for the wire string "FileScanFailedEventNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedEvent
                }.Contains(NotificationType);
            }
        }

        /// <summary>
        /// A single flag covers private-inbox and common-inbox message scan failures.
        /// </summary>
        public bool IsFileScanFailedMessageNotification
        {
            get
            {
                // For example, both "FileScanFailedPrivateInboxMessageNotification" and
                // "FileScanFailedCommonInboxMessageNotification" give true here.
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedPrivateInboxMessage,
                    RemoteNotificationType.FileScanFailedCommonInboxMessage
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedInternalSecureDocumentNotification
        {
            get
            {
                // This is true only for the wire string
                // "FileScanFailedInternalSecureDocumentNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedInternalSecureDocument
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedExternalSecureDocumentNotification
        {
            get
            {
                // Although the flag name says SecureDocument, it matches
                // FileScanFailedExternalSecureFile, which maps from
                // "FileScanFailedExternalSecureFileNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedExternalSecureFile
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedMediaInAlbumNotification
        {
            get
            {
                // The flag name says MediaInAlbum, but it matches FileScanFailedAlbum, which maps
                // from "FileScanFailedAlbumNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedAlbum
                }.Contains(NotificationType);
            }
        }

        public bool IsFileScanFailedProfilePictureNotification
        {
            get
            {
                // This is true only for the wire string
                // "FileScanFailedProfilePictureNotification".
                return new List<RemoteNotificationType>
                {
                    RemoteNotificationType.FileScanFailedProfilePicture
                }.Contains(NotificationType);
            }
        }
    }
}
