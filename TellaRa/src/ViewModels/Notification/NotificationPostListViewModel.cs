/*
 * Picks which post notifications appear in the overview and deletes the notifications tied to a
 * clicked calendar item. FilterPostAlertNotifications stores the whole input in
 * AllNotificationList and appends the selected entries to PostNotificationList. The computed
 * properties re-filter those two lists on every read, by category or by type.
 * DeleteNotificationsFromNotificationList gathers delete parameters from both the overview list
 * and the badge entries of the full list, merges them and sends them in one call to the shared
 * service manager.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Enums.Notifications;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Notification.Api;
using TellaRa.ViewModels.Calendar;
using TellaRa.Utils;

namespace TellaRa.ViewModels.Notification
{
    public class NotificationPostListViewModel : NotificationCalendarListViewModel
    {
        /// <summary>
        /// Static, so every instance of this view model sends deletes through the same manager.
        /// </summary>
        private static readonly NotificationServiceManager _serviceManager = new NotificationServiceManager();

        /// <summary>
        /// Appended to, not replaced, by FilterPostAlertNotifications, so entries from earlier
        /// calls stay in it.
        /// </summary>
        public List<NotificationPostViewModel> PostNotificationList;

        /// <summary>
        /// Replaced wholesale by FilterPostAlertNotifications; starting empty lets the badge
        /// properties return an empty result before the first filter call.
        /// </summary>
        public List<NotificationPostViewModel> AllNotificationList = new List<NotificationPostViewModel>();

        public NotificationPostListViewModel()
        {
            PostNotificationList = new List<NotificationPostViewModel>();
        }
        /// <summary>
        /// Counts only the overview entries, not the badge entries in AllNotificationList.
        /// </summary>
        public string PostsBadgeString => FormatBadgeString(PostNotificationList.Count);

        /// <summary>
        /// Reads the full list rather than the overview list. If AllNotificationList was set to
        /// null, the null-conditional chain yields null and the fallback returns an empty list.
        /// </summary>
        public List<NotificationPostViewModel> AllBadgeNotifications => AllNotificationList
            ?.Where(x => x.NotificationType == NotificationType.Badge).ToList()
            ?? new List<NotificationPostViewModel>();

        /// <summary>
        /// Each of these properties builds a new list on every read, so changes to
        /// PostNotificationList show at once.
        /// </summary>
        public List<NotificationPostViewModel> AllPostAlertNotifications => PostNotificationList
            .Where(x => x.NotificationEventTypeCategories == NotificationEventTypeCategories.Standard ||
                        x.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInvite).ToList();

        public List<NotificationPostViewModel> PostAlertInviteWithResponseList =>
            PostNotificationList
                .Where(x => x.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertInviteWithResponse)
                .ToList();

        public List<NotificationPostViewModel> PostAlertChangedWithResponseList =>
            PostNotificationList
                .Where(x => x.NotificationEventTypeCategories == NotificationEventTypeCategories.AlertChangedWithResponse)
                .ToList();

        /// <summary>
        /// The caller's list is kept by reference, so later changes to it reach
        /// AllBadgeNotifications. A null argument throws in AddRange after AllNotificationList has
        /// already been set to null.
        /// </summary>
        public void FilterPostAlertNotifications(List<NotificationPostViewModel> notificationViewModels)
        {
            AllNotificationList = notificationViewModels;

            PostNotificationList.AddRange(AllNotificationList.Where(ShouldNotificationBeShownInOverview));
        }

        /// <summary>
        /// An entry qualifies in two cases. The first is a non-alert Presence entry whose category
        /// is Standard or AlertInvite. The second is any Alert entry in Presence, Messages,
        /// Calendar or FileScanning. For example, a Badge entry in Messages fails both tests and is
        /// dropped. A null item fails the property pattern and both null-conditional tests, so it
        /// returns false.
        /// </summary>
        private bool ShouldNotificationBeShownInOverview(NotificationPostViewModel item)
        {
            if (item is
                {
                    NotificationEventTypeCategories: NotificationEventTypeCategories.Standard
                        or NotificationEventTypeCategories.AlertInvite
                } &&
                item?.NotificationType != NotificationType.Alert && item?.NotificationArea == NotificationArea.Presence)
            {
                return true;
            }

            if (item?.NotificationType == NotificationType.Alert &&
                item?.NotificationArea is NotificationArea.Presence or NotificationArea.Messages or NotificationArea.Calendar
                    or NotificationArea.FileScanning)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only NotificationCalendarViewModel instances are handled; any other type returns without
        /// a service call. Without an EventId the cases are tried in order: survey, general
        /// information, OS outdated, deletion rules info, then a fallback. An item flagged as both
        /// survey and general information is therefore treated as a survey.
        /// </summary>
        public override async Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
        {
            if (baseNotificationViewModel is NotificationCalendarViewModel calendarViewModel)
            {
                DeleteNotificationParameter[] notificationParams;

                if (!calendarViewModel.EventId.HasValue)
                {
                    if (calendarViewModel.IsSurvey)
                    {
                        // Survey entries must match the other-calendar profile, the event type and
                        // the exact notification id.
                        notificationParams = PostNotificationList
                            .Where(x => x.OtherCalendarInstitutionProfileId == calendarViewModel.OtherCalendarInstitutionProfileId &&
                                        x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                        x.NotificationId == calendarViewModel.NotificationId)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray();

                        // Badge matches come from the full list, so badges that never entered the
                        // overview are deleted as well.
                        DeleteNotificationParameter[] badgeNotificationParams = AllBadgeNotifications?
                            .Where(x => x.OtherCalendarInstitutionProfileId == calendarViewModel.OtherCalendarInstitutionProfileId &&
                                        x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                        x.NotificationId == calendarViewModel.NotificationId)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                        // Joins overview and badge matches and drops duplicates under
                        // DeleteNotificationParameter's equality before sending.
                        notificationParams = notificationParams.Concat(badgeNotificationParams).Distinct()
                            .ToArray();
                    }
                    else if (calendarViewModel.IsGeneralInformation)
                    {
                        // General information entries match on event type and
                        // GeneralInformationId, whatever their notification id.
                        notificationParams = PostNotificationList
                            ?.Where(x => x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                          x.GeneralInformationId == calendarViewModel.GeneralInformationId)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                        DeleteNotificationParameter[] badgeNotificationParams = AllBadgeNotifications
                            ?.Where(x => x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                         x.GeneralInformationId == calendarViewModel.GeneralInformationId)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                        notificationParams = notificationParams.Concat(badgeNotificationParams).Distinct()
                            .ToArray();
                    }
                    else if (calendarViewModel.IsOSOutdated)
                    {
                        // Acknowledged through the helper instead of the service, and the method
                        // returns before any delete call.
                        SharedNotificationDetailViewHelper.SetAcknowledgeOSOutdatedNotification();
                        return;
                    }

                    else if (calendarViewModel is NotificationPostViewModel notificationPost && notificationPost.IsDeletionRulesInfo)
                    {
                        // Deletion rules info entries match on event type and notification id
                        // only, with no profile check.
                        notificationParams = PostNotificationList
                          .Where(x => x.NotificationEventType == notificationPost.NotificationEventType &&
                                      x.NotificationId == notificationPost.NotificationId)
                          .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                          .ToArray();

                        DeleteNotificationParameter[] badgeNotificationParams = AllBadgeNotifications?
                            .Where(x => x.NotificationEventType == notificationPost.NotificationEventType &&
                                        x.NotificationId == notificationPost.NotificationId)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                        notificationParams = notificationParams.Concat(badgeNotificationParams).Distinct()
                            .ToArray();
                    }
                    else
                    {
                        // The fallback takes every entry with the same other-calendar profile and
                        // event type, whatever its notification id, so several notifications can
                        // be cleared at once.
                        notificationParams = PostNotificationList.Where(x => x.OtherCalendarInstitutionProfileId == calendarViewModel.OtherCalendarInstitutionProfileId &&
                                        x.NotificationEventType == calendarViewModel.NotificationEventType)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray();

                        DeleteNotificationParameter[] badgeNotificationParams = AllBadgeNotifications?
                            .Where(x => x.OtherCalendarInstitutionProfileId == calendarViewModel.OtherCalendarInstitutionProfileId &&
                                        x.NotificationEventType == calendarViewModel.NotificationEventType)
                            .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                            .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                        notificationParams = notificationParams.Concat(badgeNotificationParams).Distinct()
                            .ToArray();
                    }
                }
                else
                {
                    // Entries with no EventId count as 0 through GetValueOrDefault. For
                    // ResourceReservationDeclined, only entries whose ids match once Alert and
                    // Badge are stripped are taken, so other declines on the same event stay. When
                    // the clicked item has a RelatedChildInstitutionProfileId, only that child's
                    // entries match.
                    notificationParams = PostNotificationList
                        .Where(x => x.EventId.GetValueOrDefault() == calendarViewModel.EventId.Value && 
                                    x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                    (calendarViewModel?.NotificationEventType != NotificationEventType.ResourceReservationDeclined || NotificationViewModelHelper.AreNotificationsFromTheSameTriggeredEvent(x, calendarViewModel)) &&
                                    (calendarViewModel.RelatedChildInstitutionProfileId == null ||
                                    x.RelatedChildInstitutionProfileId == calendarViewModel.RelatedChildInstitutionProfileId))
                        .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                        .ToArray();

                    DeleteNotificationParameter[] badgeNotificationParams = AllBadgeNotifications?
                        .Where(x => x.EventId.GetValueOrDefault() == calendarViewModel.EventId.Value &&
                                    x.NotificationEventType == calendarViewModel.NotificationEventType &&
                                    (calendarViewModel?.NotificationEventType != NotificationEventType.ResourceReservationDeclined || NotificationViewModelHelper.AreNotificationsFromTheSameTriggeredEvent(x, calendarViewModel)) &&
                                    (calendarViewModel.RelatedChildInstitutionProfileId == null ||
                                    x.RelatedChildInstitutionProfileId == calendarViewModel.RelatedChildInstitutionProfileId))
                        .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                        .ToArray() ?? Array.Empty<DeleteNotificationParameter>();

                    notificationParams = notificationParams.Concat(badgeNotificationParams).Distinct()
                        .ToArray();
                }

                // Uses the area and type of the clicked item for the whole batch, and still sends
                // an empty array when nothing matched.
                await _serviceManager.DeleteNotifications(notificationParams,
                    baseNotificationViewModel.NotificationArea, baseNotificationViewModel.NotificationType);
            }
        }
    }
}
