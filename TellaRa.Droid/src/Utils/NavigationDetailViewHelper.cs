/*
 * Routes a tapped push notification to the screen it refers to. NavigateOnPushNotificationClicked
 * acts only while the pin-login session is active. On the main thread it shows loading and takes
 * the activated remote notification from SessionPromptManager. It then pauses the counting thread,
 * navigates if the notification asks to, marks it handled, restarts counting and hides loading.
 * NavigateToNewNotification tests the notification's flags in a fixed order and hands off to
 * helpers, most of which load data through service managers before starting an activity. The
 * public GoTo helpers can also be called directly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Activities.Calendar;
using TellaRa.Droid.Activities.Calendar.Event.Notifications;
using TellaRa.Droid.Activities.ComeGo;
using TellaRa.Droid.Activities.Document.SecureDocuments.Details;
using TellaRa.Droid.Activities.Gallery;
using TellaRa.Droid.Activities.Messages.MessageThread;
using TellaRa.Droid.Activities.Posts;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Enums.Calendar;
using TellaRa.Enums.Document;
using TellaRa.Enums.Gallery;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Details;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.Droid.Utils;

public static class NavigationDetailViewHelper
{
	public static void NavigateOnPushNotificationClicked(Activities.Common.Interfaces.IPushNotificationNavigatorActivity navigatorInterface)
	{
		// When the session is no longer active this method neither navigates nor clears the stored
		// notification.
		var isSessionStillActive = SessionPromptManager.IsSessionStillActiveForPinLogin();

		if (isSessionStillActive)
		{
			ThreadingUtils.ExecuteOnMainThread(async () =>
			{
				// StartLoading is paired with StopLoading below, which runs whether or not a
				// notification was stored.
				navigatorInterface.StartLoading();

				var remoteNotification = SessionPromptManager.Instance.ActivatedRemoteNotification;

				if (remoteNotification is not null)
				{
					// The counting thread is dismissed before navigation and recalculated only
					// after the notification is marked handled; keep this order around the
					// navigation.
					SessionPromptManager.DismissTheCurrentCountingThread();
					var navigatorActivity = navigatorInterface.GetAppCompatActivity;

					// Notifications that do not ask to navigate on click are still marked handled
					// below.
					if (remoteNotification.ShouldNavigateOnClick)
						await NavigateToNewNotification(remoteNotification, navigatorActivity);

					// Waits 1.5 seconds after navigation before marking the notification handled
					// and recalculating the counting thread.
					await Task.Delay(1500);
					SessionPromptManager.RemoteNotificationIsHandled();
					SessionPromptManager.RecalculateCountingThreadOnMovedToForeground();
				}

				navigatorInterface.StopLoading();
			});
		}
	}

	private static async Task NavigateToNewNotification(Models.RemoteNotifications.RemoteNotification remoteNotification,
		AppCompatActivity navigatorActivity)
	{
		LogUtils.LogMessageForReport(
			$"Push notification clicked ({remoteNotification.NotificationType}) - Navigating from MainActivity");

		// Branches are tested in this order and only the first match runs, so a notification with
		// several flags set goes to the earliest matching screen.
		if (remoteNotification.IsNewPost || remoteNotification.IsNewPostComment || remoteNotification.IsFileScanFailedPostNotification)
			NavigateToPostDetailsFromPushNotification(navigatorActivity, remoteNotification);
		else if ((remoteNotification.IsNewMessage ||
				 remoteNotification.IsFileScanFailedMessageNotification) &&
				 !(remoteNotification.IsNewSensitiveMessage && !(ProfileManager.Instance.Profile?.IsSteppedUp ?? false)))
			await NavigateToThreadDetailsFromPushNotification(navigatorActivity, remoteNotification);
		else if (remoteNotification.IsEventDetailItem || remoteNotification.IsFileScanFailedEventNotification)
			await NavigateToEventDetailsFromPushNotification(navigatorActivity, remoteNotification);
		else if (remoteNotification.IsFileScanFailedInternalSecureDocumentNotification)
			await NavigateToSecureDocumentDetailsFromPushNotification(navigatorActivity, remoteNotification,
				DocumentTypeEnum.Internal);
		else if (remoteNotification.IsFileScanFailedExternalSecureDocumentNotification)
			await NavigateToSecureDocumentDetailsFromPushNotification(navigatorActivity, remoteNotification,
				DocumentTypeEnum.External);
		else if (remoteNotification.IsEventInvitationItem)
			GoToInvitations(navigatorActivity);
		else if (remoteNotification.IsVacationRequestItem)
			GoVacationRegistration(navigatorActivity);
		else if (remoteNotification.IsTaggedMedia)
		{
			// Tagged media passes a null album id to the album lookup, and its badges are cleared
			// without an album id.
			await NavigateToAlbumDetailsFromPushNotification(navigatorActivity, null);
			await DeleteNotificationsUtils.DeleteBadgesForMedia();
		}
		else if (remoteNotification.IsMediaInAlbum || remoteNotification.IsFileScanFailedMediaInAlbumNotification)
		{
			// The notification's element id serves as the album id for both navigation and badge
			// removal.
			var albumId = remoteNotification.ElementIdAsLong;
			await NavigateToAlbumDetailsFromPushNotification(navigatorActivity, albumId);
			await DeleteNotificationsUtils.DeleteBadgesForMedia(albumId);
		}
		else if (remoteNotification.IsFileScanFailedProfilePictureNotification)
			await NavigateToMasterDataDetailsFromPushNotification(navigatorActivity, remoteNotification);
		else if (remoteNotification.IsSurveyItem)
			await GoToSurvey(remoteNotification.Id);
		else if (remoteNotification.IsGeneralInformationItem)
			await SharedNotificationDetailViewHelper.GoToGeneralInformationDialog(remoteNotification);
		else if (remoteNotification.IsWidgetNotification)
		{
			// The Id is expected as a widget id, a dash, then an action name; only the number
			// before the first dash is parsed, so "12-open" gives 12.
			var widgetIdAndActionName = remoteNotification.Id;
			// Widget navigation happens only from MainActivity with a loaded notification overview
			// view model; otherwise nothing opens.
			if (navigatorActivity is MainActivity mainActivity &&
				widgetIdAndActionName is not null &&
				mainActivity.NotificationOverviewViewModel is not null)
			{
				var widgetId = int.Parse(widgetIdAndActionName[..widgetIdAndActionName.IndexOf('-')]);
				// A widget id found in the calendar list wins over the overview list; ids in
				// neither list open nothing.
				if (ProfileManager.Instance?.CalendarWidgetIds?.Contains(widgetId) == true)
				{
					GoToCalendarPage(mainActivity);
				}

				else
				if (ProfileManager.Instance?.OverviewWidgetIds?.Contains(widgetId) == true)
					GoToOverviewPage(mainActivity);
			}
		}
	}

	private static void NavigateToPostDetailsFromPushNotification(Activity activity,
		Models.RemoteNotifications.RemoteNotification notification)
	{
		var postId = notification.ElementIdAsLong;
		GoToPostDetailPage(activity, postId);
	}

	private static async Task NavigateToEventDetailsFromPushNotification(Activity activity,
		Models.RemoteNotifications.RemoteNotification notification)
	{
		var eventId = notification.ElementIdAsLong;
		// The event type is looked up first because the routing below depends on it.
		var eventType = await new CalendarServiceManager().GetEventTypeByEventId(eventId);

		await HandleNavigationToEventDetails(activity, notification, eventId, eventType);
	}

	private static async Task HandleNavigationToEventDetails(Activity activity,
		Models.RemoteNotifications.RemoteNotification notification, long eventId, EventType eventType)
	{
		// Notification types not listed here open nothing.
		switch (notification.NotificationType)
		{
			// Pulled or moved parent meetings always open as ParentalMeeting, whatever type was
			// looked up.
			case RemoteNotificationType.CalendarEventParentMeetingPulled:
			case RemoteNotificationType.CalendarEventParentMeetingMoved:
				await GoToEvent(activity, EventType.ParentalMeeting, eventId);
				break;

			case RemoteNotificationType.CalendarEventReminderItemAdded:
				// Task reminders open the parental meeting for the related child; other reminder
				// types open the event at the notification's occurrence date.
				if (eventType != EventType.TaskReminder)
					await GoToEvent(activity, eventType, eventId, notification.OccurrenceDateTime);
				else
					GoToParentalMeeting(activity, eventId, notification.RelatedChildInstProfileId);
				break;

			case RemoteNotificationType.CalendarEventFollowUpChildMoved:
				// With a related child id of 0 no screen opens.
				if (notification.RelatedChildInstProfileId != 0)
					GoToParentalMeeting(activity, eventId, notification.RelatedChildInstProfileId);
				break;
		}
	}

	private static async Task NavigateToThreadDetailsFromPushNotification(Activity activity,
		Models.RemoteNotifications.RemoteNotification notification)
	{
		var threadId = notification.ElementIdAsLong;
		// A common inbox recipient is built only when the notification carries a common inbox id;
		// otherwise null is passed on.
		var commonInbox = notification.CommonInboxId is not null
			? new RecipientApiModel(notification.CommonInboxId, isCommonInbox: true)
			: null;
		// An element id of -1 skips navigation.
		if (threadId != -1)
			await GoToMessageDetailPage(activity, threadId, commonInbox: commonInbox);
	}

	private static async Task NavigateToSecureDocumentDetailsFromPushNotification(Activity activity,
		Models.RemoteNotifications.RemoteNotification notification, DocumentTypeEnum documentType)
	{
		// Details are loaded before the activity starts; both internal and external documents open
		// through the internal details view model.
		var documentDetails = await SecureDocumentOverviewPageViewModel
			.GetDocumentDetailsDto(notification.ElementIdAsLong, documentType);
		activity.StartActivity(SecureDocumentDetailsActivity.NewIntent(activity,
			new InternalSecureDocumentDetailsPageViewModel(documentDetails)));
	}

	private static async Task NavigateToAlbumDetailsFromPushNotification(Activity activity, long? albumId)
	{
		// Only the first page filter is built, and only the Album on the result is used.
		var filter = GetMediaInAlbumFilter.GetFilterForAlbumFirstPage(albumId);
		var mediaListViewModel = await new GalleryServiceManager().GetMediasInAlbumCachedFor15Minutes(filter);
		// No screen opens when the result has no album.
		if (mediaListViewModel.Album is null) return;

		var viewModel = new AlbumDetailPageNavigatedFromAlbumViewModel(mediaListViewModel.Album, isSelectionMode: false);

		activity.StartActivity(AlbumDetailsActivity.NewIntent(activity, viewModel));
	}

	private static async Task NavigateToMasterDataDetailsFromPushNotification(Activity activity, Models.RemoteNotifications.RemoteNotification notification)
	{
        // Compares the picture's institution profile id with the current one to tell one's own
        // profile from another's.
        var isFileScanFailedFromOwnProfile = notification.ProfilePictureInstitutionProfileId == ProfileManager.Instance.InstitutionProfileId;
        // The master data is loaded before either intent is built.
        await new ProfileMenuViewModel((long)notification.ProfilePictureInstitutionProfileId, isFileScanFailedFromOwnProfile).LoadInstProfileMasterDataViewModel();

		// One's own profile opens MasterDataActivity without extras; another profile passes its id
		// and the file-scan-failed flag.
		var intent = isFileScanFailedFromOwnProfile
			? new Intent(activity, typeof(MasterDataActivity))
			: MasterDataActivity.NewIntent(activity, (long)notification.ProfilePictureInstitutionProfileId, null, isFromFileScanFailedNotification: true);

		activity.StartActivity(intent);
	}

	private static async Task GoToSurvey(string remoteNotificationId)
	{
		var notifications = await NotificationDataManager.Instance.GetPostListViewModel();
		// Matches by substring: the first NotificationId containing the remote id is taken, and
		// nothing happens if none matches or the list is null.
		var survey = notifications?.PostNotificationList?
			.FirstOrDefault(noti => noti.NotificationId.Contains(remoteNotificationId));

		// The survey notification is removed from the list in the callback handed to
		// RedirectToUrl.
		survey?.RedirectToUrl(async () =>
		{
			await notifications?.DeleteNotificationsFromNotificationList(survey);
		});
	}

	private static void GoToOverviewPage(MainActivity activity)
	{
		activity?.GoToOverviewPage();
	}

	private static void GoToCalendarPage(MainActivity activity)
	{
		activity?.GoToCalendarPage();
	}

	public static void GoToPostDetailPage(Activity activity, long postId)
	{
		// The post id travels as the long extra "PostId"; the key must match what ViewPostActivity
		// reads.
		var intent = new Intent(activity, typeof(ViewPostActivity));
		intent.PutExtra("PostId", postId);
		activity.StartActivity(intent);
	}

	public static async Task GoToMessageDetailPage(Activity activity, long threadId, string messageId = null,
		RecipientApiModel commonInbox = null)
	{
		// The thread is fetched first, scoped to the common inbox id when one is given.
		var threadSubscription =
			await new MessageServiceManager().GetThreadById(threadId, commonInbox?.Id);

		// Checked after the fetch, so a false result stops before any intent is started.
		if (!activity.CheckIfShouldContinue())
			return;

		// A null thread opens nothing.
		if (threadSubscription is not null)
		{
			// With a common inbox the subscription is built from its id and the thread's
			// institution code; otherwise from the thread's current folder and bundle id.
			var subscriptionInfo = commonInbox?.Id is not null
				? ThreadSubscriptionInfoViewModel.CreateWithCommonInboxId(threadSubscription, commonInbox.Id,
					threadSubscription.InstitutionCode)
				: new ThreadSubscriptionInfoViewModel(threadSubscription, threadSubscription.CurrentFolder,
					threadSubscription.BundleId);

			subscriptionInfo.MailBoxOwner = commonInbox;
			// Marks the thread as opened from search or push; messageId, when given, names the
			// message to look for in it.
			subscriptionInfo.ComingFromGlobalSearchOrPushNotification = true;

			subscriptionInfo.SearchedMessageId = messageId;

			activity.StartActivity(MessageThreadActivity.NewIntent(activity, subscriptionInfo));
		}
	}

	public static async Task GoToEvent(
		Activity activity,
		EventType eventType,
		long eventId,
		DateTime? selectedDate = default)
	{
		// Delegates to CalendarNavigationHelper with the third argument left at its default.
		await CalendarNavigationHelper.NavigateToEventDetails(
			eventId,
			eventType,
			default,
			activity,
			selectedDateTime: selectedDate);
	}

	private static void GoToParentalMeeting(Activity activity, long eventId, long childId)
	{
		CalendarNavigationHelper.NavigateToParentalMeetingForChild(activity, eventId, childId);
	}

	private static void GoToInvitations(Activity activity)
	{
		var intent = AllNotificationActivity.NewIntent(activity);
		activity.StartActivity(intent);
	}

	private static void GoVacationRegistration(Activity activity)
	{
		// The intent is built from the application context, while the activity starts it.
		var intent = ComeGoAllNotificationActivity.NewIntent(activity.ApplicationContext);
		activity.StartActivity(intent);
	}
}
