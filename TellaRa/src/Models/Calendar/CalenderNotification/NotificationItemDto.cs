/*
 * Describes one notification as a flat set of properties that Newtonsoft.Json fills from a
 * response. A single shape covers every notification area and type, so most fields apply only to
 * some kinds of notification and are nullable. A reader should check NotificationArea and
 * NotificationType before relying on a field, and expect null for fields the JSON did not carry.
 */
using System;
using TellaRa.DTOs.Calendar;
using TellaRa.Enums.Notifications;
using TellaRa.Services.Web;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.CalenderNotification
{
    public class NotificationItemDto
    {
        public string NotificationId { get; set; }

        public long? GeneralInformationId { get; set; }

        public long? InstitutionProfileId { get; set; }

        public NotificationEventType NotificationEventType { get; set; }

        public NotificationArea NotificationArea { get; set; }

        public NotificationType NotificationType { get; set; }

        public string InstitutionCode { get; set; }

        public DateTime? Expires { get; set; }

        public DateTime? ResponseDeadline { get; set; }

        public DateTime? Triggered { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The body comes as an HtmlDto rather than plain text. It stays null when the JSON has no
        /// content.
        /// </summary>
        public HtmlDto Content { get; set; }

        public long? RelatedChildInstitutionProfileId { get; set; }

        public string RelatedChildName { get; set; }

        public string Title { get; set; }

        public string OriginalTitle { get; set; }

        public long? EventId { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string OtherCalendarPersonName { get; set; }

        public int? OtherCalendarInstitutionProfileId { get; set; }

        public string ResponderName { get; set; }

        public string SenderName { get; set; }

        public string MessageText { get; set; }

        public string RelatedInstitution { get; set; }

        public long? FolderId { get; set; }

        /// <summary>
        /// Unlike the other id fields this one is not nullable. When the JSON has no value it reads
        /// as 0, not null.
        /// </summary>
        public long ThreadId { get; set; }

        public string PostTitle { get; set; }

        public long? PostId { get; set; }

        public string GroupName { get; set; }

        public long? GroupId { get; set; }

        public long? AlbumId { get; set; }

        public string AlbumName { get; set; }

        public long? MediaId { get; set; }

        /// <summary>
        /// This list of ids sits next to the single MediaId, and either one may be null.
        /// </summary>
        public long[] MediaIds { get; set; }

        public long? DocumentId { get; set; }

        public long? CommonFileId { get; set; }

        public string RoomName { get; set; }

        public DateTime? EventStartTime { get; set; }

        public DateTime? EventEndTime { get; set; }

        public long? VacationRegistrationResponseId { get; set; }

        public long? CommonInboxId { get; set; }

        public string CommonInboxName { get; set; }

        public string NoteToGuardians { get; set; }

        /// <summary>
        /// When the JSON has no value this reads as false.
        /// </summary>
        public bool IsPresenceTimesRequired { get; set; }

        public string VacationRequestName { get; set; }

        public string NotificationMessage { get; set; }

        public DateTime? OccurrenceDateTime { get; set; }

        public string CancelledBy { get; set; }

        public int? WidgetId { get; set; }

        public string WidgetName { get; set; }

        public string Message { get; set; }

        public string ResourceName { get; set; }

        public DateTime? OccurrenceDate { get; set; }

        public long? ExceptionEventId { get; set; }

        public long? CommentId { get; set; }

        public long? ProfilePictureInstitutionProfileId { get; set; }
    }
}
