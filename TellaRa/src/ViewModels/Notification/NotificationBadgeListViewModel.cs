/*
 * Turns a list of notification containers into per-area badge counts and the lists behind them.
 * ProcessNotificationsAndUpdateBadgesCounts runs three steps in order. The first two rebuild the
 * calendar delete-parameter list and the no-response calendar list. The third sorts each Badge
 * notification into an area counter or list. ClearViewModel zeroes the counters and empties the
 * lists between runs, and NotificationBadgesSum adds the counters into one total. A static switch
 * maps each event type to a display category.
 */
using TellaRa.Models.Notification.Api;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification;

public class NotificationBadgeListViewModel : BaseNotificationListViewModel
{
	/// <summary>
	/// Incremented once per calendar Badge notification during processing and set back to 0 by
	/// ClearViewModel.
	/// </summary>
	public int CalendarBadges { get; set; } = 0;

	/// <summary>
	/// Has no counter of its own: emptying PostsBadgeModels resets it, and a null list gives 0.
	/// </summary>
	public int PostsBadges => PostsBadgeModels?.Count ?? 0;

	/// <summary>
	/// Assigned from NotificationMessages.Count after the processing loop rather than incremented
	/// inside it.
	/// </summary>
	public int MessagesBadges { get; set; } = 0;

	/// <summary>
	/// Holds the number of distinct AlbumIds among gallery notifications, not the number of
	/// notifications.
	/// </summary>
	public int GalleryBadges { get; set; } = 0;

	/// <summary>
	/// Incremented per schedule Badge notification whose OtherCalendarPersonName is null.
	/// </summary>
	public int ScheduleBadges { get; set; } = 0;

	/// <summary>
	/// Widgets count once per distinct WidgetId through WidgetBadges.Count, not by the per-widget
	/// totals, and album notifications are not included.
	/// </summary>
	public int NotificationBadgesSum
	{
		get
		{
			// Example: 2 post models, 1 calendar badge and widgets {5: 3, 7: 1}, with every other
			// counter at 0, give 2 + 1 + 2 = 5.
			return PostsBadges + CalendarBadges + MessagesBadges + DocumentBadges + ComeGoBadges + GalleryBadges + ScheduleBadges + WidgetBadges.Count;
		}
	}

	public int DocumentBadges { get; set; } = 0;

	public int ComeGoBadges { get; set; } = 0;

	/// <summary>
	/// Maps a widget id to its notification count; processing only adds keys that have a value.
	/// </summary>
	public Dictionary<int?, int> WidgetBadges { get; set; } = new();

	/// <summary>
	/// Holds post badges and file-scanning badges, which together drive PostsBadges.
	/// </summary>
	public List<NotificationContainerViewModel> PostsBadgeModels { get; set; } = new();

	/// <summary>
	/// Replaced as a whole on each run; it holds the notification and institution profile id pairs
	/// of calendar badges.
	/// </summary>
	public List<DeleteNotificationParameter> CalendarBadgeNotificationIds { get; set; } = new();

	/// <summary>
	/// Subset of calendar badges whose event type needs no response; replaced as a whole on each
	/// run.
	/// </summary>
	public List<NotificationCalendarViewModel> NotificationsWithExclamationMark { get; set; } = new();

	public List<NotificationContainerViewModel> NotificationMessages { get; set; } = new();

	public List<NotificationContainerViewModel> NotificationGallery { get; set; } = new();

	public List<NotificationContainerViewModel> NotificationAlbum { get; set; } = new();

	public NotificationBadgeListViewModel()
	{
	}

	/// <summary>
	/// Counts are added to, not reset, so ClearViewModel must run before reprocessing or every
	/// badge is counted twice.
	/// </summary>
	public void ProcessNotificationsAndUpdateBadgesCounts(List<NotificationContainerViewModel> notifications)
	{
		// These two steps replace their lists and skip null entries, so running them twice does
		// not double anything.
		UpdateCalendarBadgeNotificationIds(notifications);
		UpdateNotificationsWithExclamationMark(notifications);
		// This step reads NotificationType on every item without a null check, so the list must
		// not contain null entries even though the earlier filters skip them.
		ProcessIndividualNotificationsAndUpdateAggregates(notifications);
	}

	private void UpdateCalendarBadgeNotificationIds(List<NotificationContainerViewModel> notifications)
	{
		// Each matching calendar badge yields one parameter, and repeated ids are kept as separate
		// entries.
		CalendarBadgeNotificationIds = notifications
			.Where(x => x != null && x.NotificationArea == NotificationArea.Calendar && x.NotificationType == NotificationType.Badge)
			.Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
			.ToList();
	}

	private void UpdateNotificationsWithExclamationMark(List<NotificationContainerViewModel> notifications)
	{
		// Every notification is wrapped here, not just calendar ones; the filter below keeps only
		// calendar badges that need no response.
		var deserializedContent = notifications
			.Select(arg => new NotificationCalendarViewModel(arg))
			.ToList();

		// Only invited-without-response and changed-without-response calendar badges pass; other
		// calendar badges are left out.
		NotificationsWithExclamationMark = deserializedContent
			.Where(x => x != null &&
				x.NotificationArea == NotificationArea.Calendar &&
				x.NotificationType == NotificationType.Badge &&
				(x.NotificationEventType == NotificationEventType.InvitedToEventNoResponseRequired ||
				 x.NotificationEventType == NotificationEventType.EventChangedNoResponseRequired))
			.ToList();
	}

	private void ProcessIndividualNotificationsAndUpdateAggregates(List<NotificationContainerViewModel> notifications)
	{
		// Only Badge notifications are counted; each one lands in at most the first matching area
		// below.
		foreach (var notification in notifications.Where(x => x.NotificationType == NotificationType.Badge))
		{
			// Calendar badges are counted whatever OtherCalendarPersonName holds, unlike most of
			// the other areas.
			if (notification.NotificationArea == NotificationArea.Calendar)
			{
				CalendarBadges++;
			}			
			else if (notification != null && notification.NotificationArea == NotificationArea.Messages && notification.OtherCalendarPersonName == null)
			{
				// Only collected here; MessagesBadges is taken from this list's size after the
				// loop.
				NotificationMessages.Add(notification);
			}
			else if (notification != null &&
					 ((notification.NotificationArea == NotificationArea.Posts &&
					   notification.OtherCalendarPersonName == null &&
					   (notification.PostId != 0 ||
						notification.NotificationEventType == NotificationEventType.GeneralInformationSent ||
						notification.NotificationEventType == NotificationEventType.OSOutdated)) ||
					  notification.NotificationArea == NotificationArea.FileScanning))
			{
				// A Posts badge needs a null OtherCalendarPersonName plus a nonzero PostId or a
				// GeneralInformationSent or OSOutdated event, so a PostId of 0 with another event
				// type is dropped. FileScanning badges are added whatever those fields hold.
				PostsBadgeModels.Add(notification);
			}
			else if (notification != null && notification.NotificationArea == NotificationArea.Schedule && notification.OtherCalendarPersonName == null)
			{
				// Schedule badges are counted directly and kept in no list.
				ScheduleBadges++;
			}
			else if (notification != null && notification.NotificationArea == NotificationArea.Gallery && notification.OtherCalendarPersonName == null)
			{
				// Gallery notifications are kept so they can be grouped by AlbumId after the loop.
				NotificationGallery.Add(notification);
			}
			else if (notification != null && notification.NotificationArea == NotificationArea.Album && notification.OtherCalendarPersonName == null)
			{
				// Album notifications are collected here but feed no counter.
				NotificationAlbum.Add(notification);
			}
			else if (notification.NotificationArea == NotificationArea.Documents)
			{
				// Documents and Presence badges are counted without any OtherCalendarPersonName
				// check.
				DocumentBadges++;
			}
			else if (notification.NotificationArea == NotificationArea.Presence)
			{
				ComeGoBadges++;
			}
			else if (notification != null && notification.NotificationArea == NotificationArea.Widget)
			{
				// A widget notification without a WidgetId is skipped and adds nothing to
				// WidgetBadges.
				if (notification.WidgetId.HasValue)
				{
					bool keyExists = WidgetBadges.ContainsKey(notification.WidgetId);
					// Counts notifications per widget, starting at 1 for a widget not yet seen.
					WidgetBadges[notification.WidgetId] = keyExists ? WidgetBadges[notification.WidgetId] + 1 : 1;
				}
			}
		}

		// Runs after the loop, so these two counts are set from the finished lists.
		MessagesBadges = NotificationMessages.Count;
		// Gallery badges are counted once per album, so three notifications for one AlbumId give a
		// count of 1.
		var galleryNotificationsReadyToDisplay = NotificationGallery.GroupBy(x => x.AlbumId).Select(y => y.First()).ToList();
		// GroupBy puts all notifications with a null AlbumId into one group, which counts as one
		// gallery badge.
		GalleryBadges = galleryNotificationsReadyToDisplay.Count;
	}

	/// <summary>
	/// CalendarBadgeNotificationIds and NotificationsWithExclamationMark are not cleared here; they
	/// are replaced on the next processing run.
	/// </summary>
	public void ClearViewModel()
	{
		// The lists are emptied in place, so anything holding a reference to them sees them become
		// empty.
		CalendarBadges = 0;
		// Emptying this list is what brings PostsBadges back to 0.
		PostsBadgeModels.Clear();
		MessagesBadges = 0;
		ScheduleBadges = 0;
		GalleryBadges = 0;
		DocumentBadges = 0;
		ComeGoBadges = 0;
		WidgetBadges.Clear();
		NotificationGallery.Clear();
		NotificationAlbum.Clear();
		NotificationMessages.Clear();
	}

	/// <summary>
	/// Any event type not listed falls back to Other.
	/// </summary>
	public static NotificationEventTypeCategories GetNotificationEventType(NotificationEventType eventType)
	{
		// The first arm that lists the value decides the category; each event type appears in at
		// most one arm.
		return eventType switch
		{
			NotificationEventType.InvitedToEventResponseRequired or 
				NotificationEventType.InvitedToParentalMeeting or 
				NotificationEventType.InvitedToSchoolHomeMeeting or 
				NotificationEventType.InvitedToPerformanceMeeting or 
				NotificationEventType.VacationResponseRequired or
				NotificationEventType.InvitedToRepeatingEvent or 
				NotificationEventType.InvitedToExceptionEvent or
				NotificationEventType.InvitedToSingleOccurrenceOfEvent 
			=> NotificationEventTypeCategories.AlertInviteWithResponse,

			NotificationEventType.EventChangedResponseRequired or 
				NotificationEventType.SomeoneElseRemovedYourResponseToEvent
			=> NotificationEventTypeCategories.AlertChangedWithResponse,

			NotificationEventType.EventCancelledNoReason or
				NotificationEventType.GrantedRightsForOtherCalendar or
				NotificationEventType.RemovedRightsForOthersCalendar or
				NotificationEventType.LostRoomBecauseOfExternalScheduling or
				NotificationEventType.VacationRequestCancelledNoReason or
				NotificationEventType.EventCancelledBySomeoneElse or
				NotificationEventType.SingleOccurrenceEventCancelledNoReason
			=> NotificationEventTypeCategories.AlertInvite,

			NotificationEventType.EventChangedNoResponseRequired or 
				NotificationEventType.SomeoneElseRespondedToEvent
			=> NotificationEventTypeCategories.AlertChangedWithoutResponse,

			NotificationEventType.EventChangedBySomeoneElse
			=> NotificationEventTypeCategories.AlertInviteGoToAfterClickAndShowCross,			

			NotificationEventType.InvitedToEventNoResponseRequired
			=> NotificationEventTypeCategories.NotificationWithoutAlert,

			NotificationEventType.PostSharedWithMe or 
				NotificationEventType.PostWasRemovedFromGroupByAdmin or
				NotificationEventType.PostWasDeleted
			=> NotificationEventTypeCategories.Posts,

			NotificationEventType.SubstituteAdded or
				NotificationEventType.LessonNoteChanged
			=> NotificationEventTypeCategories.AlertInviteAssignedAsSubstituteTeacher,

			NotificationEventType.AddedToCommonInbox or
				NotificationEventType.RemovedFromCommonInbox
			=> NotificationEventTypeCategories.Messages,

			NotificationEventType.InvitedToSurvey
			=> NotificationEventTypeCategories.AlertSurveyInvite,			

			NotificationEventType.DeletionRulesInfo
			=> NotificationEventTypeCategories.AlertDeletionRulesInfo,			

			NotificationEventType.ResourceReservationDeclined
			=> NotificationEventTypeCategories.AlertResourceReservationDeclined,			

			NotificationEventType.GeneralInformationSent
			=> NotificationEventTypeCategories.AlertGeneralInfo,			

			NotificationEventType.OSOutdated
			=> NotificationEventTypeCategories.AlertOSOutdated,			

			NotificationEventType.FileScanFailedPost or
				NotificationEventType.FileScanFailedEvent or 
				NotificationEventType.FileScanFailedPrivateInboxMessage or 
				NotificationEventType.FileScanFailedCommonInboxMessage or 
				NotificationEventType.FileScanFailedInternalSecureDocument or 
				NotificationEventType.FileScanFailedExternalSecureFile or 
				NotificationEventType.FileScanFailedAlbum or 
				NotificationEventType.FileScanFailedProfilePicture
			=> NotificationEventTypeCategories.FileScanFailed,			

			_ => NotificationEventTypeCategories.Other,
		};
	}

    /// <summary>
    /// Overrides the base deletion so that this badge list removes nothing.
    /// </summary>
    public override Task DeleteNotificationsFromNotificationList(BaseNotificationViewModel baseNotificationViewModel)
    {
		// Always completes at once without removing anything from this list.
		return Task.FromResult<object>(null);
    }
}
