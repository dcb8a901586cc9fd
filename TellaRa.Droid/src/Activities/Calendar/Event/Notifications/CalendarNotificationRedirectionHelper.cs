/*
 * Routes a tapped calendar notification to the Android screen that fits it. RedirectToView chooses
 * a branch from flags on the notification (conversation meeting, vacation event, someone else
 * responded) and then from its NotificationEventType. The "someone else responded" path and
 * file-scan-failed event notifications ask the calendar service for the event's type before
 * picking the event details, conversation meeting or lesson screen.
 * NavigateToFileScanFailedDetailView handles failed file scans by loading the thread, document,
 * album or profile data each destination needs before starting it. Every route that navigates ends
 * in context.StartActivity, and event type lookups share one static CalendarServiceManager.
 */
using Android.Content;
using TellaRa.Droid.Activities.Calendar;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels.Calendar;
using TellaRa.Enums.Document;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Document;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.Details;
using TellaRa.ViewModels.Calendar.EventEditForm;
using TellaRa.ViewModels.Document.SecureDocument.Details;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.ViewModels.Calendar.Repeat;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.Calendar.Event.Notifications;

public static class CalendarNotificationRedirectionHelper
{
    /// <summary>
    /// Created once when the class is initialized and reused by every event type lookup in
    /// GoToEventBasedOnType.
    /// </summary>
    private static readonly TellaRa.ServiceManagers.CalendarServiceManager ServiceManager = new();

    /// <summary>
    /// Because this is async void, callers cannot await it or observe its exceptions, and on the
    /// awaited path the activity starts after the method has returned. notificationDeletionHandler
    /// is used only by the declined-reservation route.
    /// </summary>
    public static async void RedirectToView(Context context, NotificationCalendarViewModel item,
        System.Action<BaseNotificationViewModel>? notificationDeletionHandler = null)
    {
        // Order matters: a notification flagged as both a conversation meeting and a vacation
        // event opens the conversation meeting screen.
        if (item.IsConversationMeeting)
        {
            GoToCommunicationActivity(context, item);
        }
        else if (item.IsVacationEvent)
        {
            GotoGuardianVacationRequestActivity(context, item);
        }
        else
        {
            // When someone else responded, the event type stored on the server decides the screen,
            // not the notification's event type.
            if (item.IsSomeOneElseRespondedTo)
            {
                await GoToEventBasedOnType(context, item);
            }
            else
            {
                switch (item.NotificationEventType)
                {
                    // Substitute and lesson note changes open the lesson view, declined resource
                    // reservations open the edit form, and every other type opens the event
                    // details in response mode.
                    case NotificationEventType.SubstituteAdded:
                    case NotificationEventType.LessonNoteChanged:
                        GoToViewLessonActivity(context, item);
                        break;
                    case NotificationEventType.ResourceReservationDeclined:
                        GoToEventEditForm(context, item, notificationDeletionHandler);
                        break;
                    default:
                        GoToViewEventActivity(context, item);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Needs EventId to be set: the null-forgiving operator only silences the warning, and .Value
    /// throws if it is null. Event types not listed in the switch fall through without opening
    /// anything.
    /// </summary>
    private static async Task GoToEventBasedOnType(Context context, NotificationCalendarViewModel item)
    {
        var eventType = await ServiceManager.GetEventTypeByEventId(item.EventId!.Value);

        switch (eventType)
        {
            case TellaRa.Enums.Calendar.EventType.PersonalEvent:
            case TellaRa.Enums.Calendar.EventType.PreschoolGroupEvent:
            case TellaRa.Enums.Calendar.EventType.SchoolEvent:
                GoToViewEventActivity(context, item);
                break;
            case TellaRa.Enums.Calendar.EventType.MeetingWithGuardian:
            case TellaRa.Enums.Calendar.EventType.MeetingWithEmployee:
            case TellaRa.Enums.Calendar.EventType.MeetingWithGuardians:
            case TellaRa.Enums.Calendar.EventType.MeetingWithEmployees:
                GoToCommunicationActivity(context, item);
                break;
            case TellaRa.Enums.Calendar.EventType.Lesson:
                GoToViewLessonActivity(context, item);
                break;
        }
    }

    /// <summary>
    /// Each guard returns silently, so nothing opens when the event id or occurrence time is
    /// missing, the details cannot be loaded, or CheckIfShouldContinue returns false for the
    /// context.
    /// </summary>
    private static async void GoToEventEditForm(Context context, NotificationCalendarViewModel notificationViewModel,
        System.Action<BaseNotificationViewModel>? notificationDeletionHandler)
    {
        if (notificationViewModel.EventId == null || notificationViewModel.OccurrenceDateTime == null)
        {
            return;
        }

        var eventDetailViewModel = await EventDetailsViewModel.GetById(notificationViewModel.EventId.Value,
            notificationViewModel.OccurrenceDateTime);

        if (eventDetailViewModel == null || !ServiceOperationUtils.CheckIfShouldContinue(context))
        {
            return;
        }

        eventDetailViewModel.NotificationViewModel = notificationViewModel;

        // For a recurring event, the edit is limited to the single occurrence the notification
        // refers to rather than the whole series.
        if (eventDetailViewModel.RepeatTypeData is RepeatTypeOccurence occurenceData)
        {
            occurenceData.IsOneOccurrenceOfSeries = true;
        }


        var eventEditFormViewModel = new EventEditFormViewModel(eventDetailViewModel);

        var isContainHtml =
            TellaRa.Utils.HtmlUtils.IsContainingHtml(eventDetailViewModel.Description);

        // A description containing HTML makes the user confirm through
        // ShouldRemoveFormatToContinueEditEvent, and a false answer cancels the navigation.
        if (isContainHtml)
        {
            var shouldContinue =
                await eventDetailViewModel.ShouldRemoveFormatToContinueEditEvent();

            if (!shouldContinue)
            {
                return;
            }
        }

        // The callback ignores both of its arguments and hands the original notification to the
        // deletion handler, so the caller can remove the notification once the form reports back.
        var intent = EventEditFormActivity.NewIntent(
            context,
            eventEditFormViewModel,
            eventDetailViewModel.IsCoorganizer,
            (_, _) => notificationDeletionHandler?.Invoke(notificationViewModel));

        context.StartActivity(intent);
    }

    private static void GoToViewLessonActivity(Context context, NotificationCalendarViewModel notification)
    {
        // A missing EventId does nothing here, while GoToViewEventActivity throws in the same
        // case.
        if (notification.EventId.HasValue)
        {
            context.StartActivity(
                ViewLessonActivity.NewIntent(context,
                    new ViewEventInput { EventId = notification.EventId.Value }));
        }
    }

    private static void GoToViewEventActivity(Context context, NotificationCalendarViewModel item)
    {
        // SelectedDateTime picks which occurrence of a recurring event is shown, and the
        // notification travels along so the details screen can respond to it.
        context.StartActivity(EventDetailsActivity.NewIntent(context,
            new ViewEventInput
            {
                EventId = item.EventId!.Value,
                IsResponseMode = true,
                NotificationViewModel = item,
                SelectedDateTime = item.OccurrenceDateTime,
            }));
    }

    private static void GotoGuardianVacationRequestActivity(Context context, NotificationCalendarViewModel item)
    {
        // Wraps the notification itself in a ForcedRegisterVacationViewModel, so the vacation
        // screen reads its data straight from the notification.
        context.StartActivity(TellaRa.Droid.Activities.ComeGo.ForcedRegisterVacation
            .GuardianRegisterVacationOnEmployeeRequestActivity
            .NewIntent(context,
                new TellaRa.ViewModels.ComeGo.PresenceDataViewModels.ForcedRegisterVacationViewModel(item), true,
                -1));
    }

    private static void GoToCommunicationActivity(Context context, NotificationCalendarViewModel item)
    {
        // EventId must be set, because .Value throws on null, and the notification is passed along
        // with it.
        context.StartActivity(RespondConversationMeetingActivity.NewIntent(context,
            new ConversationMeetingUpdateInput
                { EventId = item.EventId!.Value, NotificationCalendarViewModel = item }, null));
    }

    #region File Scan Failed methods

    /// <summary>
    /// Notifications that are not NotificationFileScanFailedViewModel, and event types missing from
    /// the switch, return without navigating. Unlike RedirectToView, this returns a Task, so
    /// callers can await it.
    /// </summary>
    public static async Task NavigateToFileScanFailedDetailView(Context context,
        NotificationCalendarViewModel notificationViewModel)
    {
        if (notificationViewModel is not NotificationFileScanFailedViewModel item)
        {
            return;
        }

        switch (item.NotificationEventType)
        {
            case NotificationEventType.FileScanFailedPost:
                GoToPostDetailActivity(context, item);
                break;

            case NotificationEventType.FileScanFailedEvent:
                // Event scan failures reuse the event type lookup, so the event opens in the same
                // screen a "someone else responded" notification would use.
                await GoToEventBasedOnType(context, item);
                break;
            case NotificationEventType.FileScanFailedPrivateInboxMessage:
            case NotificationEventType.FileScanFailedCommonInboxMessage:
                await GoToMessageThreadDetailActivity(context, item);
                break;

            case NotificationEventType.FileScanFailedInternalSecureDocument:
                // The internal variant opens an internal secure document. The external variant
                // below opens an external secure file with the same DocumentId.
                await GoToSecureDocumentsDetailActivity(context, item, DocumentTypeEnum.Internal);
                break;

            case NotificationEventType.FileScanFailedExternalSecureFile:
                await GoToSecureDocumentsDetailActivity(context, item, DocumentTypeEnum.External);
                break;
            case NotificationEventType.FileScanFailedAlbum:
                await GoToAlbumDetailActivity(context, item);
                break;
            case NotificationEventType.FileScanFailedProfilePicture:
                await GoToContactInformationDetailActivity(context, item);
                break;
        }
    }

    private static void GoToPostDetailActivity(Context context, NotificationFileScanFailedViewModel item)
    {
        context.StartActivity(Posts.ViewPostActivity.NewIntent(context, item.PostId));
    }

    private static async Task GoToMessageThreadDetailActivity(Context context, NotificationFileScanFailedViewModel item)
    {
        // A new MessageServiceManager is made for each call, and a thread that cannot be found
        // ends the method without navigating.
        var threadDto = await new MessageServiceManager().GetThreadById(item.ThreadId, item.CommonInboxId, item.FolderId);
        if (threadDto is null) return;
        ThreadSubscriptionInfoViewModel messageThread;
        // Common inbox threads are built with the inbox id and get a mailbox owner for that inbox.
        // Other threads use the folder and bundle reported on the thread itself.
        if (item.CommonInboxId.HasValue)
        {
            messageThread = ThreadSubscriptionInfoViewModel.CreateWithCommonInboxId(threadDto, item.CommonInboxId.Value,
                threadDto.InstitutionCode);
            messageThread.MailBoxOwner =
                new TellaRa.Models.MessageThreads.Argument.RecipientApiModel(item.CommonInboxId, true);
        }
        else
        {
            messageThread =
                new ThreadSubscriptionInfoViewModel(threadDto, threadDto.CurrentFolder, threadDto.BundleId);
        }

        context.StartActivity(Messages.MessageThread.MessageThreadActivity.NewIntent(context, messageThread));
    }

    private static async Task GoToSecureDocumentsDetailActivity(Context context, NotificationFileScanFailedViewModel item,
        DocumentTypeEnum documentType)
    {
        // Internal and external documents both open through
        // InternalSecureDocumentDetailsPageViewModel, and only documentType tells the loader which
        // kind of DocumentId to fetch.
        SecureDocumentDto secureDocumentDto = await
            SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(item.DocumentId, documentType);

        context.StartActivity(Document.SecureDocuments.Details.SecureDocumentDetailsActivity.NewIntent(context,
            new InternalSecureDocumentDetailsPageViewModel(secureDocumentDto)));
    }

    private static async Task GoToAlbumDetailActivity(Context context,
        NotificationFileScanFailedViewModel item)
    {
        // Only the album's first page is requested, since the loaded model is used just to get the
        // Album. A missing album stops navigation.
        var mediaInAlbumFilter = GetMediaInAlbumFilter.GetFilterForAlbumFirstPage(item.AlbumId);
        MediaListViewModel model = await new GalleryServiceManager().GetMediasInAlbumCachedFor15Minutes(
            mediaInAlbumFilter, true);

        if (model.Album is null)
            return;

        var viewModel = new AlbumDetailPageNavigatedFromAlbumViewModel(model.Album, false);
        context.StartActivity(Gallery.AlbumDetailsActivity.NewIntent(context, viewModel));
    }

    private static async Task GoToContactInformationDetailActivity(Context context,
        NotificationFileScanFailedViewModel item)
    {
        // Compares the nullable id with the signed-in profile's id. If the picture's profile id is
        // null, the comparison is false and the following .Value throws.
        bool isFileScanFailedFromOwnProfile = item.ProfilePictureInstitutionProfileId ==
                                              ProfileManager.Instance.InstitutionProfileId;
        // Master data is loaded and awaited before the activity starts, but the
        // ProfileMenuViewModel is not kept afterwards.
        await new ProfileMenuViewModel(item.ProfilePictureInstitutionProfileId!.Value, isFileScanFailedFromOwnProfile)
            .LoadInstProfileMasterDataViewModel();
        // Another person's profile gets an intent carrying their institution profile id, while the
        // user's own profile opens MasterDataActivity with no extras.
        var intent = !isFileScanFailedFromOwnProfile
            ? MasterDataActivity.NewIntent(context, item.ProfilePictureInstitutionProfileId!.Value, null, false, false, true)
            : new Intent(context, typeof(MasterDataActivity));
        context.StartActivity(intent);
    }

    #endregion
}
