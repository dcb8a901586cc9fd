/*
 * Builds a flat, display-ready copy of one notification item. The constructor copies each field of
 * a NotificationItemDto, turns several missing ids into 0, and builds Title by calling
 * GetLabelText. GetLabelText picks a translated sentence by NotificationEventType and fills the
 * DTO's names, titles and dates into localized templates through I18N.Current. IsNoNeedToResponse
 * is worked out again on each read from NotificationEventType, using a category mapping held by
 * NotificationBadgeListViewModel. After the parameterless constructor every member keeps its
 * default, so Title is null and the get-only VacationRequestName can never be set.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Models.Calendar.CalenderNotification;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification;
using I18NPortable;
using System;
using TellaRa.DTOs.Calendar;

namespace TellaRa.ViewModels.Calendar
{
    /// <summary>
    /// Holds one notification's data; because the members are settable, callers can also fill an
    /// instance field by field after the parameterless constructor.
    /// </summary>
    public class NotificationContainerViewModel
    {
        public string NotificationId { get; set; }
        /// <summary>
        /// The DTO constructor always sets this to false; nothing in this class sets it to true.
        /// </summary>
        public bool DeletedEvent { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime? ResponseDeadline { get; set; }

        public string Title { get; set; }
        public string OriginalTitle { get; set; }
        /// <summary>
        /// Decides both the label that GetLabelText picks and the result of IsNoNeedToResponse.
        /// </summary>
        public NotificationEventType NotificationEventType { get; set; }
        public NotificationType NotificationType { get; set; }
        public NotificationArea NotificationArea { get; set; }
        public DateTime? Triggered { get; set; }
        public string InstitutionCode { get; set; }
        public long? RelatedChildInstitutionProfileId { get; set; }
        public string RelatedChildName { get; set; }
        public long? EventId { get; set; }
        public string OtherCalendarPersonName { get; set; }
        public long? OtherCalendarInstitutionProfileId { get; set; }
        public string MessageText { get; set; }
        public string PostTitle { get; set; }
        public long InstitutionProfileId { get; set; }
        public string ResponderName { get; set; }
        public string SenderName { get; set; }
        public string RelatedInstitution { get; set; }
        public long PostId { get; set; }
        public string GroupName { get; set; }
        public long GroupId { get; set; }
        public long? FolderId { get; set; }
        public long ThreadId { get; set; }
        public long? AlbumId { get; set; }
        public string AlbumName { get; set; }
        public long MediaId { get; set; }
        public long[] MediaIds { get; set; }
        public long CommonFileId { get; set; }
        public long DocumentId { get; set; }
        public long? VacationRegistrationResponseId { get; set; }
        public string NotificationMessage { get; set; }
        public string roomName { get; set; }
        public DateTime? EventStartTime { get; set; }
        public DateTime? EventEndTime { get; set; }
        public DateTime? OccurrenceDateTime { get; set; }
        public HtmlDto Content { get; set; }
        public string Url { get; set; }
        public string Message { get; set; }
        public long? ProfilePictureInstitutionProfileId { get; set; }

        /// <summary>
        /// True when the event type's category is one of the five listed alert, message or post
        /// categories, and false for any other category. It is computed on each read, so changing
        /// NotificationEventType changes the result at once.
        /// </summary>
        public bool IsNoNeedToResponse
        {
            get
            {
                switch (NotificationBadgeListViewModel.GetNotificationEventType(NotificationEventType))
                {
                    case NotificationEventTypeCategories.AlertInvite:
                    case NotificationEventTypeCategories.Messages:
                    case NotificationEventTypeCategories.Posts:
                    case NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher:
                    case NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public long? CommonInboxId { get; set; }
        public string CommonInboxName { get; set; }
        public string NoteToGuardians { get; set; }
        public bool IsPresenceTimesRequired { get; set; }

        /// <summary>
        /// Get-only, so only the DTO constructor can assign it; after the parameterless constructor
        /// it stays null.
        /// </summary>
        public string VacationRequestName { get; }

        public int? WidgetId { get; set; }
        public string WidgetName { get; set; }
        public string ResourceName { get; set; }
        public long? ExceptionEventId { get; set; }
        public long? GeneralInformationId { get; set; }
        public long? CommentId { get; set; }

        public NotificationContainerViewModel()
        {

        }

        /// <summary>
        /// Copies the DTO member by member. It reads notificationItem straight away, so a null item
        /// throws NullReferenceException.
        /// </summary>
        public NotificationContainerViewModel(NotificationItemDto notificationItem)
        {
            OriginalTitle = notificationItem.Title;
            GeneralInformationId = notificationItem.GeneralInformationId;

            // GetLabelText reads only the DTO and not this instance, so its position among the
            // assignments below doesn't matter; an event type with no case gives an empty Title.
            Title = GetLabelText(notificationItem);

            InstitutionCode = notificationItem.InstitutionCode;
            RelatedChildInstitutionProfileId = notificationItem.RelatedChildInstitutionProfileId;

            RelatedChildName = notificationItem.RelatedChildName;
            EventId = notificationItem.EventId;
            // Copies the nullable value as it is: null stays null and a value is kept.
            OtherCalendarInstitutionProfileId = notificationItem.OtherCalendarInstitutionProfileId.HasValue ? (long?)notificationItem.OtherCalendarInstitutionProfileId.Value : null;
            OtherCalendarPersonName = notificationItem.OtherCalendarPersonName;
            MessageText = notificationItem.MessageText;
            Triggered = notificationItem.Triggered;
            NotificationId = notificationItem.NotificationId;
            DeletedEvent = false;
            StartTime = notificationItem.StartTime;
            EndTime = notificationItem.EndTime;
            StartDate = notificationItem.StartDate;
            EndDate = notificationItem.EndDate;
            Expires = notificationItem.Expires;
            // This assignment decides the final value: the DTO's OriginalTitle when present,
            // otherwise its Title, replacing the value assigned at the top.
            OriginalTitle = notificationItem.OriginalTitle ?? notificationItem.Title;
            // Stored in UTC. DateTime.ToUniversalTime treats a value of Unspecified kind as local
            // time before converting, and leaves a value of Utc kind unchanged.
            ResponseDeadline = notificationItem.ResponseDeadline.HasValue ? (DateTime?)notificationItem.ResponseDeadline.Value.ToUniversalTime() : null;
            NotificationEventType = notificationItem.NotificationEventType;
            NotificationType = notificationItem.NotificationType;
            NotificationArea = notificationItem.NotificationArea;
            PostTitle = notificationItem.PostTitle;
            // These non-nullable longs get 0 when the DTO has no value, so 0 here means the id was
            // missing.
            InstitutionProfileId = notificationItem.InstitutionProfileId ?? 0;
            ResponderName = notificationItem.ResponderName;
            SenderName = notificationItem.SenderName;
            RelatedInstitution = notificationItem.RelatedInstitution;
            PostId = notificationItem.PostId ?? 0;
            GroupName = notificationItem.GroupName;
            GroupId = notificationItem.GroupId ?? 0;
            FolderId = notificationItem.FolderId;
            ThreadId = notificationItem.ThreadId;
            // AlbumId is nullable, yet a missing album id is stored as 0 and not null, so a caller
            // checking HasValue still finds a value.
            AlbumId = notificationItem.AlbumId ?? 0;
            AlbumName = notificationItem.AlbumName;
            MediaId = notificationItem.MediaId ?? 0;
            MediaIds = notificationItem.MediaIds;
            DocumentId = notificationItem.DocumentId ?? 0;
            CommonFileId = notificationItem.CommonFileId ?? 0;
            roomName = notificationItem.RoomName;
            EventStartTime = notificationItem.EventStartTime;
            EventEndTime = notificationItem.EventEndTime;
            VacationRegistrationResponseId = notificationItem.VacationRegistrationResponseId;
            CommonInboxId = notificationItem.CommonInboxId;
            CommonInboxName = notificationItem.CommonInboxName;
            NoteToGuardians = notificationItem.NoteToGuardians;
            IsPresenceTimesRequired = notificationItem.IsPresenceTimesRequired;
            VacationRequestName = notificationItem.VacationRequestName;
            NotificationMessage = notificationItem.NotificationMessage;
            // Uses the full occurrence date-time and falls back to OccurrenceDate when that is
            // null.
            OccurrenceDateTime = notificationItem.OccurrenceDateTime ?? notificationItem.OccurrenceDate;
            WidgetId = notificationItem.WidgetId;
            WidgetName = notificationItem.WidgetName;
            Content = notificationItem.Content;
            Url = notificationItem.Url;
            Message = notificationItem.Message;
            ResourceName = notificationItem.ResourceName;
            ExceptionEventId = notificationItem.ExceptionEventId;
            CommentId = notificationItem.CommentId;
            ProfilePictureInstitutionProfileId = notificationItem.ProfilePictureInstitutionProfileId;
        }

        /// <summary>
        /// Returns the translated one-line label for model's NotificationEventType. Each case joins
        /// or formats resource strings with DTO fields, and any type without a case returns
        /// string.Empty. A null field joined with + turns into empty text, and a null argument
        /// passed to string.Format is also written as empty.
        /// </summary>
        public string GetLabelText(NotificationItemDto model)
        {
            switch (model.NotificationEventType)
            {
                case NotificationEventType.GrantedRightsForOtherCalendar:
                    // Puts OtherCalendarPersonName after a leading resource string and a space;
                    // the trailing resource string follows with no space before it.
                    return I18N.Current.Translate("ALERT_RIGHTS_GRANTED_1") + " " + model.OtherCalendarPersonName + I18N.Current.Translate("NOTIFICATION_CALENDAR_RIGHTS_GRANTED");

                case NotificationEventType.RemovedRightsForOthersCalendar:
                    return I18N.Current.Translate("ALERT_RIGHTS_LOST_1") + " " + model.OtherCalendarPersonName + I18N.Current.Translate("NOTIFICATION_CALENDAR_RIGHTS_GRANTED");

                case NotificationEventType.EventCancelledNoReason:
                case NotificationEventType.EventCancelledBySomeoneElse:
                case NotificationEventType.SingleOccurrenceEventCancelledNoReason:
                    // This date text is built only for the cancellation cases. It is empty when
                    // the start time gives no date; otherwise it is the abbreviated date plus a
                    // trailing space, so the template can place it right before the next word.
                    var dateText = model.StartTime.GetLongDate();
                    dateText = string.IsNullOrEmpty(dateText) ? string.Empty : string.Format(I18N.Current.Translate("DATE_ABBREVIATION"), dateText) + " ";

                    // When a canceller is named, the four-argument template is used (title, date
                    // text, canceller, trigger date); without one, the three-argument template
                    // leaves out the canceller.
                    if (!string.IsNullOrEmpty(model.CancelledBy))
                        return string.Format(
                            I18N.Current.Translate("ALERT_CANCELLED_BY"),
                            model.Title,
                            dateText,
                            model.CancelledBy,
                            model.Triggered.GetLongDate());

                    return string.Format(I18N.Current.Translate("ALERT_CANCELLED"), model.Title, dateText, model.Triggered.GetLongDate());

                case NotificationEventType.PostWasDeleted:
                    // The post title sits in double quotes between the two resource strings.
                    return I18N.Current.Translate("NOTIFICATION_POSTS") + " \"" + model.PostTitle + "\" " + I18N.Current.Translate("NOTIFICATION_POSTS_DELETE");

                case NotificationEventType.PostSharedWithMe:
                    return I18N.Current.Translate("NOTIFICATION_POSTS");

                case NotificationEventType.SomeoneElseRespondedToEvent:
                    // The responder's name comes first, then the action text, then the event
                    // title, with a space between each part.
                    return model.ResponderName + " " + I18N.Current.Translate("ALERT_RESPOND_ON_BEHALF") + " " + model.Title;

                case NotificationEventType.SomeoneElseRemovedYourResponseToEvent:
                    return model.ResponderName + " " + I18N.Current.Translate("ALERT_REMOVED_TIMESLOT_RESPONSE") + " " + model.Title;

                case NotificationEventType.EventChangedResponseRequired:
                case NotificationEventType.EventChangedNoResponseRequired:
                    return I18N.Current.Translate("NOTIFICATION_INVITATION_UPDATED") + " " + model.Title;

                case NotificationEventType.LostRoomBecauseOfExternalScheduling:
                    // The text runs: booking-cancelled text, room name, the word for "to", the
                    // event's day and time range from EventStartTime to EventEndTime, and then a
                    // closing resource string.
                    return I18N.Current.Translate("NOTIFICATION_CANCEL_BOOKING") + " " + model.RoomName + " " + I18N.Current.Translate("ALERT_TO") + " " + model.EventStartTime.GetDayDateMonthToAndFromTime(model.EventEndTime) + I18N.Current.Translate("NOTIFICATION_CANCEL_BOOKING2");

                case NotificationEventType.InvitedToEventResponseRequired:
                case NotificationEventType.InvitedToParentalMeeting:
                case NotificationEventType.InvitedToSchoolHomeMeeting:
                case NotificationEventType.InvitedToPerformanceMeeting:
                case NotificationEventType.InvitedToRepeatingEvent:
                case NotificationEventType.InvitedToExceptionEvent:
                case NotificationEventType.InvitedToSingleOccurrenceOfEvent:
                    // All seven invitation types share one label: the invitation text, a space,
                    // and the event title.
                    return I18N.Current.Translate("NOTIFICATION_INVITATION") + " " + model.Title;

                case NotificationEventType.VacationRequestCancelledNoReason:
                    return string.Format(I18N.Current.Translate("NOTIFICATION_CANCELLED_VACATION"), model.Title);

                case NotificationEventType.AddedToCommonInbox:
                    return string.Format(I18N.Current.Translate("NOTIFICATION_COMMON_INBOX_SHARED"), model.CommonInboxName);

                case NotificationEventType.RemovedFromCommonInbox:
                    return string.Format(I18N.Current.Translate("NOTIFICATION_COMMON_INBOX_REMOVED"), model.CommonInboxName);

                case NotificationEventType.SubstituteAdded:
                    // SubstituteAdded and LessonNoteChanged both start from the server's
                    // NotificationMessage and add a link text; if the message is null, the label
                    // starts with a space.
                    return model.NotificationMessage + " " + I18N.Current.Translate("CALENDAR_NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_SEE_LECTURE");

                case NotificationEventType.LessonNoteChanged:
                    return model.NotificationMessage + " " + I18N.Current.Translate("CALENDAR_NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_SEE_NOTE");

                case NotificationEventType.EventChangedBySomeoneElse:
                case NotificationEventType.WidgetNotification:
                    // These two types show the server's message unchanged, with null turned into
                    // an empty string.
                    return model.NotificationMessage ?? string.Empty;

                case NotificationEventType.InvitedToSurvey:
                    // The expiry date is formatted with DateUtils.VeryShortDateFormat and
                    // lowercased before it fills the template's second slot.
                    return string.Format(I18N.Current.Translate("SURVEY_NOTIFICATION"), model.Title, model.Expires.GetShortDate(DateUtils.VeryShortDateFormat).ToLower());

                case NotificationEventType.DeletionRulesInfo:
                    return string.Format(I18N.Current.Translate("DELETION_RULES_INFO_NOTIFICATION_TEXT"), model.Title, model.Message, I18N.Current.Translate("READ_MORE_HERE"));

                case NotificationEventType.ResourceReservationDeclined:
                    // Fills the template with the resource name, the event title, and StartTime
                    // written as full date and time with weekday and short month but no year.
                    return string.Format(I18N.Current.Translate("DECLINED_RESERVATION_NOTIFICATION_TEXT_FORMAT"), model.ResourceName, model.Title, model.StartTime.GetFullDateAndTimeIncludingWeekNameShortMonthWithoutYear());

                case NotificationEventType.GeneralInformationSent:
                    return string.Format(I18N.Current.Translate("GENERAL_INFORMATION_NOTIFICATION"), model.Title);

                case NotificationEventType.FileScanFailedPost:
                case NotificationEventType.FileScanFailedEvent:
                case NotificationEventType.FileScanFailedPrivateInboxMessage:
                case NotificationEventType.FileScanFailedCommonInboxMessage:
                case NotificationEventType.FileScanFailedInternalSecureDocument:
                case NotificationEventType.FileScanFailedExternalSecureFile:
                case NotificationEventType.FileScanFailedAlbum:
                case NotificationEventType.FileScanFailedProfilePicture:
                    // All eight file-scan failure types share one two-line label, joined by a
                    // newline character, that uses no DTO data.
                    return $"{I18N.Current.Translate("FILE_SCANNING_FAILED_ALERT_NOTIFICATION_TEXT_FIRST_LINE")}\n{I18N.Current.Translate("FILE_SCANNING_FAILED_ALERT_NOTIFICATION_TEXT_SECOND_LINE")}";

                default:
                    return string.Empty;
            }
        }
    }
}
