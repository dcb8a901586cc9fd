/*
 * Keeps the calendar-area notifications for one view, derives filtered lists from them, and sends
 * delete requests for selected ones. SortCalendarNotifications fills NotificationViewModels; every
 * list property below filters that list again on each read, so callers always see its current
 * contents but get a new list each time. Alert lists start from AllAlertNotifications, badge lists
 * from CalendarBadges. Each delete method builds DeleteNotificationParameter entries from
 * NotificationViewModels and passes them to one shared NotificationServiceManager for the calendar
 * area and alert type, without changing the local list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class NotificationCalendarListViewModel : BaseNotificationListViewModel
    {
        public static string NOTIFICATION_OVERVIEW_TITLE => "MOBILE_NOTIFICATION_SETTINGS_TITLE_SHORT".Translate();

        public static string NOTIFICATION_OVERVIEW_SEE_ALL_BUTTON_TEXT => "SEE_ALL_BUTTON_TEXT".Translate();

        public const int MaxNotificationsShownInOverview = 2;

        /// <summary>
        /// Counts only alert-type notifications, so badge-type entries never raise this number; it
        /// is recomputed by filtering on every read.
        /// </summary>
        public int CalendarOverviewBadgeCount => AllAlertNotifications.Count;

        public static string NO_NOTIFICATION_TEXT =>
            "CALENDAR_NO_NOTIFICATION".Translate();

        /// <summary>
        /// Base set for all alert lists below; rebuilt from NotificationViewModels on each access.
        /// </summary>
        public List<NotificationCalendarViewModel> AllAlertNotifications => NotificationViewModels
            .Where(x => x.NotificationType == NotificationType.Alert).ToList();

        public List<NotificationCalendarViewModel> AlertInviteWithResponseList => AllAlertNotifications
            .Where(x => x.NotificationEventTypeCategories ==
                        NotificationEventTypeCategories.AlertInviteWithResponse).ToList();

        public List<NotificationCalendarViewModel> SubstituteAddedList => AllAlertNotifications
            .Where(x => x.NotificationEventType == NotificationEventType.SubstituteAdded)
            .ToList();

        public List<NotificationCalendarViewModel> SubstituteAddedOrLessonNoteChangedList => AllAlertNotifications
            .Where(x => x.NotificationEventType == NotificationEventType.SubstituteAdded ||
                        x.NotificationEventType == NotificationEventType.LessonNoteChanged).ToList();

        public List<NotificationCalendarViewModel> AlertChangedOrCancelledBySomeoneElseList => AllAlertNotifications
            .Where(x => x.NotificationEventType == NotificationEventType.EventCancelledBySomeoneElse ||
                            x.NotificationEventType == NotificationEventType.EventChangedBySomeoneElse).ToList();

        /// <summary>
        /// Result order is invites needing a response, then changes needing a response, then
        /// substitute-added or lesson-note-changed items; no de-duplication is applied across the
        /// three.
        /// </summary>
        public List<NotificationCalendarViewModel> AlertInviteAndChangedResponseList => AlertInviteWithResponseList
            .Concat(AlertChangedWithResponseList)
            .Concat(SubstituteAddedOrLessonNoteChangedList)
            .ToList();

        public List<NotificationCalendarViewModel> AlertInviteList => AllAlertNotifications.Where(x =>
            x.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite).ToList();

        public List<NotificationCalendarViewModel> AlertChangedWithResponseList => AllAlertNotifications.Where(x =>
            x.NotificationEventTypeCategories == NotificationEventTypeCategories
                .AlertChangedWithResponse).ToList();

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the two "by someone else" exclusions apply
        /// only to the AlertInviteGoToAfterClickAndShowCross category; every
        /// AlertChangedWithoutResponse item is kept whatever its event type.
        /// </summary>
        public List<NotificationCalendarViewModel> AlertChangedWithoutResponseList => AllAlertNotifications.Where(x =>
            x.NotificationEventTypeCategories == NotificationEventTypeCategories
                .AlertChangedWithoutResponse || x.NotificationEventTypeCategories ==
            NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross && x.NotificationEventType !=
            NotificationEventType.EventCancelledBySomeoneElse && x.NotificationEventType !=
            NotificationEventType.EventChangedBySomeoneElse
        ).ToList();

        public List<NotificationCalendarViewModel> VacationResponseRequiredList =>
            AllAlertNotifications.Where(x => x.IsVacationEvent).ToList();

        public List<NotificationCalendarViewModel> NotificationViewModels { get; set; } = new();

        public List<NotificationCalendarViewModel> CalendarBadges => NotificationViewModels
            .Where(x => x.NotificationType == NotificationType.Badge).ToList();

        /// <summary>
        /// Subset of badge-type entries whose event type needs no response: invitations and changes
        /// alike.
        /// </summary>
        public List<NotificationCalendarViewModel> NotificationsWithExclamationMark => CalendarBadges.Where(x =>
            x.NotificationEventType == NotificationEventType.InvitedToEventNoResponseRequired ||
            x.NotificationEventType == NotificationEventType.EventChangedNoResponseRequired
            ).ToList();

        /// <summary>
        /// Turns the alert count into display text through the base class helper.
        /// </summary>
        public string CalendarOverviewBadgeCountString =>
            BaseNotificationListViewModel.FormatBadgeString(CalendarOverviewBadgeCount);

        public string AccessNotificationTitleText =>
            "ACCESS_NOTIFICATIONS".Translate() + " " +
            "MESSAGE_AND".Translate() + " " +
            "CALENDAR_NAVBAR_TAB_NOTIFICATIONS".Translate();

        public List<NotificationCalendarViewModel> GetAlertNotificationsByEventId(long eventId)
        {
            return AllAlertNotifications.Where(x => x.EventId == eventId).ToList();
        }

        /// <summary>
        /// With an active delegate, only entries of the delegate's institution profile are kept;
        /// otherwise the given list is used as is. Then only calendar-area entries remain, with one
        /// per NotificationId, e.g. calendar entries with ids 5, 5 and 7 leave two.
        /// </summary>
        public void SortCalendarNotifications(List<NotificationCalendarViewModel> notificationList)
        {
            NotificationViewModels = DelegateAccessManager.Instance.CurrentDelegate != null
                ? notificationList
                    .Where(x => x.InstitutionProfileId == DelegateAccessManager.Instance.CurrentDelegate
                        .InstitutionProfileId)
                    .ToList()
                : notificationList;

            NotificationViewModels = NotificationViewModels.Where(x => x.NotificationArea == NotificationArea.Calendar)
                .DistinctByCustom(x => x.NotificationId).ToList();
        }

        /// <summary>
        /// One manager instance serves all delete calls of this view model.
        /// </summary>
        private readonly NotificationServiceManager _notificationServiceManager = new();

        /// <summary>
        /// Collects every notification for the event regardless of category and sends them labelled
        /// as calendar alerts; with no match an empty array is still passed. Being async void,
        /// callers cannot await completion or catch its exceptions.
        /// </summary>
        public async void DeleteNotificationsForAnEvent(long eventId)
        {
            var delNotificationsParameter = NotificationViewModels
                .Where(x => x.EventId == eventId)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                .ToArray();

            await _notificationServiceManager.DeleteNotifications(delNotificationsParameter,
                NotificationArea.Calendar,
                NotificationType.Alert);
        }

        /// <summary>
        /// Same as DeleteNotificationsForAnEvent, but only entries flagged
        /// IsGoToEventAndDeleteNotification are sent.
        /// </summary>
        public async void DeleteGoAndDeleteNotificationsForAnEvent(long eventId)
        {
            var delNotificationsParameter = NotificationViewModels
                .Where(x => x.EventId == eventId && x.IsGoToEventAndDeleteNotification)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                .ToArray();

            await _notificationServiceManager.DeleteNotifications(delNotificationsParameter,
                NotificationArea.Calendar,
                NotificationType.Alert);
        }

        /// <summary>
        /// Removes on the server the given notification and its siblings of the same event type;
        /// any argument that is not a calendar notification does nothing.
        /// </summary>
        public override async Task DeleteNotificationsFromNotificationList(
            BaseNotificationViewModel baseNotificationViewModel)
        {
            if (baseNotificationViewModel is NotificationCalendarViewModel calendarViewModel)
            {
                DeleteNotificationParameter[] delNotificationsParameter;

                // Without an event id, siblings are found through the other calendar's institution
                // profile plus the event type.
                if (!calendarViewModel.EventId.HasValue)
                    delNotificationsParameter = NotificationViewModels
                        .Where(x => x.OtherCalendarInstitutionProfileId ==
                                    calendarViewModel.OtherCalendarInstitutionProfileId &&
                                    x.NotificationEventType == calendarViewModel.NotificationEventType
                        )
                        .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                        .ToArray();
                else
                    delNotificationsParameter = NotificationViewModels
                        .Where(x => x.EventId.GetValueOrDefault() == calendarViewModel.EventId.Value &&
                                    x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                    (calendarViewModel.NotificationEventType != NotificationEventType
                                         .ResourceReservationDeclined ||
                                     x.AreNotificationsFromTheSameTriggeredEvent(calendarViewModel)) &&
                                    (!calendarViewModel.RelatedChildInstitutionProfileId.HasValue ||
                                     x.RelatedChildInstitutionProfileId ==
                                     calendarViewModel.RelatedChildInstitutionProfileId)
                        )
                        .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                        .ToArray();

                // The target itself is included whenever it sits in NotificationViewModels, since
                // it satisfies its own filter.
                await _notificationServiceManager.DeleteNotifications(delNotificationsParameter,
                    NotificationArea.Calendar, NotificationType.Alert);
            }
        }
    }
}
