/*
 * View model for a calendar-related notification. It copies its fields from a
 * NotificationContainerViewModel, then exposes computed flags and texts that the notification list
 * uses to choose text, layout and actions. The inherited NotificationEventType drives most of
 * them, including DisplayTitle, the Is… predicates and ShouldDeleteNotification. Vacation-response
 * notifications get UTC start and end dates and a composed title. RedirectToUrl shows an HTML
 * confirm dialog and opens Url in the external browser when the user accepts.
 */
using TellaRa.Enums.Notifications;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels;

public class NotificationCalendarViewModel : BaseNotificationViewModel
{
	/// <summary>
	/// Event types whose display should use NotificationMessage; this list is read through
	/// ShouldUseNotificationMessage.
	/// </summary>
	private readonly List<NotificationEventType> _shouldUseNotificationMessageList =
	[
		NotificationEventType.EventChangedBySomeoneElse, NotificationEventType.EventCancelledBySomeoneElse,
	];

	public NotificationCalendarViewModel(NotificationContainerViewModel model) : base(model)
	{
		// Copies the container's fields; subclasses repeat some of these assignments after this
		// constructor runs.
		DeletedEvent = model.DeletedEvent;
		StartTime = model.StartTime;
		EndTime = model.EndTime;
		// Both dates must be present for either one to be converted; if only one is set, both are
		// copied unchanged.
		StartDate = model is { NotificationEventType: NotificationEventType.VacationResponseRequired, StartDate: not null, EndDate: not null }
			? model.StartDate.Value.ToUniversalTime()
			: model.StartDate;
		EndDate = model is { NotificationEventType: NotificationEventType.VacationResponseRequired, StartDate: not null, EndDate: not null }
			? model.EndDate.Value.ToUniversalTime()
			: model.EndDate;
		ResponseDeadline = model.ResponseDeadline;
		Title = model.Title;
		OriginalTitle = model.OriginalTitle;
		Triggered = model.Triggered;
		InstitutionCode = model.InstitutionCode;
		RelatedInstitution = model.RelatedInstitution;
		RelatedChildInstitutionProfileId = model.RelatedChildInstitutionProfileId;
		OtherCalendarInstitutionProfileId = model.OtherCalendarInstitutionProfileId;
		EventId = model.EventId;
		OtherCalendarPersonName = model.OtherCalendarPersonName;
		InstitutionProfileId = model.InstitutionProfileId;
		GroupName = model.GroupName;
		GroupId = model.GroupId;
		RelatedInstitution = model.RelatedInstitution;
		IsNoNeedToResponse = model.IsNoNeedToResponse;
		RelatedChildName = model.RelatedChildName;
		VacationRegistrationResponseId = model.VacationRegistrationResponseId;
		NoteToGuardians = model.NoteToGuardians;
		IsPresenceTimesRequired = model.IsPresenceTimesRequired;
		VacationRequestName = model.VacationRequestName;
		NotificationMessage = model.NotificationMessage;
		OccurrenceDateTime = model.OccurrenceDateTime;
		Url = model.Url;
		Content = model.Content;
		ExceptionEventId = model.ExceptionEventId;
	}

	public string? NotificationMessage { get; set; }

	public bool IsPresenceTimesRequired { get; set; }

	public string? VacationRequestName { get; set; }

	public string? RelatedChildName { get; set; }

	public bool DeletedEvent { get; set; }

	public DateTime? StartTime { get; set; }

	public DateTime? EndTime { get; set; }
	public DateTime? StartDate { get; set; }
	public DateTime? EndDate { get; set; }
	public DateTime? Expires { get; set; }
	public DateTime? ResponseDeadline { get; set; }
	public string? Title { get; set; }
	public string? OriginalTitle { get; set; }
	public DateTime? Triggered { get; set; }
	public long? RelatedChildInstitutionProfileId { get; set; }
	public long? EventId { get; set; }
	public string? OtherCalendarPersonName { get; set; }
	public long? OtherCalendarInstitutionProfileId { get; set; }
	public string? GroupName { get; set; }
	public long GroupId { get; set; }
	public string? RelatedInstitution { get; set; }
	public bool IsNoNeedToResponse { get; set; }
	public long? VacationRegistrationResponseId { get; set; }
	public DateTime? OccurrenceDateTime { get; set; }
	public long? ExceptionEventId { get; set; }

	/// <summary>
	/// Category derived from the type through the badge list's mapping; IsFailedFileScan depends on
	/// it.
	/// </summary>
	public NotificationEventTypeCategories NotificationEventTypeCategories =>
		NotificationBadgeListViewModel.GetNotificationEventType(NotificationEventType);


	/// <summary>
	/// A reply prompt appears only when a response is needed; otherwise the text is empty.
	/// </summary>
	public string DisplayText => !IsNoNeedToResponse
		? "ALERT_REPLY".Translate()
		: string.Empty;

	public static string NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_TEXT => "CALENDAR_NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_SEE_LECTURE".Translate();
	public static string NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_NOTE_TEXT => "CALENDAR_NOTIFICATION_SUBSTITUTE_TEACHER_LINK_TO_LESSON_SEE_NOTE".Translate();
	public static string GO_TO_EVENT_TEXT => "GO_TO_EVENT_HERE_TEXT".Translate();
	public string DisplayTitle
	{
		get
		{
			// Builds "[request name - ]child: text start - end". A missing name drops its prefix,
			// and a missing date leaves an empty slot, so a start date alone gives "Child: text
			// <start> - ".
			if (NotificationEventType == NotificationEventType.VacationResponseRequired)
			{
				var titleText = !string.IsNullOrEmpty(VacationRequestName)
				? VacationRequestName + " - "
				: string.Empty;
				return string.Format("{0}{1}: {2} {3} - {4}",
					titleText,
					RelatedChildName,
					"NOTIFICATION_GUARDIAN_REGISTER_CALENDAR".Translate(),
					StartDate.HasValue ? DateUtils.GetDateAndYear(StartDate) : string.Empty,
					EndDate.HasValue ? DateUtils.GetDateAndYear(EndDate) : string.Empty);
			}

			// These types show the notification message instead of the title, and may return null.
			if (NotificationEventType is NotificationEventType.SubstituteAdded or NotificationEventType.LessonNoteChanged)
			{
				return NotificationMessage;
			}

			return Title;
		}
	}

	/// <summary>
	/// True for the three meeting invitation types plus changed-without-response and
	/// removed-response events.
	/// </summary>
	public bool IsConversationMeeting
	{
		get
		{
			switch (NotificationEventType)
			{
				case NotificationEventType.EventChangedNoResponseRequired:
				case NotificationEventType.InvitedToParentalMeeting:
				case NotificationEventType.InvitedToSchoolHomeMeeting:
				case NotificationEventType.InvitedToPerformanceMeeting:
				case NotificationEventType.SomeoneElseRemovedYourResponseToEvent:
					return true;
			}

			return false;
		}
	}

	public bool IsVacationEvent => NotificationEventType == NotificationEventType.VacationResponseRequired;

	/// <summary>
	/// Leaves the properties declared here at their defaults.
	/// </summary>
	public NotificationCalendarViewModel()
	{
	}

	/// <summary>
	/// NotificationPostViewModel overrides this with its own rule.
	/// </summary>
	public virtual bool ShouldDeleteNotification
	{
		get
		{
			// Deletes when no response is needed or the event was deleted, except for
			// changed-without-response, substitute, lesson note, changed-by-someone-else and
			// survey types. A deleted EventChangedBySomeoneElse notification is therefore kept.
			if (NotificationEventType != NotificationEventType.EventChangedNoResponseRequired
				&& (IsNoNeedToResponse || DeletedEvent)
				&& NotificationEventType != NotificationEventType.SubstituteAdded
				&& NotificationEventType != NotificationEventType.LessonNoteChanged
				&& NotificationEventType != NotificationEventType.EventChangedBySomeoneElse
				&& !IsSurvey)
			{
				return true;
			}
			return false;
		}
	}

	public bool IsChangedEventWithoutResponse => NotificationEventType == NotificationEventType.EventChangedNoResponseRequired;

	public bool IsSomeOneElseRespondedTo => NotificationEventType == NotificationEventType.SomeoneElseRespondedToEvent;

	public bool IsLessonNote => NotificationEventType == NotificationEventType.LessonNoteChanged;

	public bool IsEventChangedBySomeoneElse => NotificationEventType == NotificationEventType.EventChangedBySomeoneElse;

	/// <summary>
	/// True when any of the four single-type flags above is true.
	/// </summary>
	public bool IsGoToEventAndDeleteNotification => IsChangedEventWithoutResponse
		|| IsSomeOneElseRespondedTo
		|| IsLessonNote
		|| IsEventChangedBySomeoneElse;

	public string? NoteToGuardians { get; set; }

	/// <summary>
	/// True for events changed or cancelled by someone else.
	/// </summary>
	public bool ShouldUseNotificationMessage => _shouldUseNotificationMessageList.Contains(NotificationEventType);

	/// <summary>
	/// Uses the category mapping rather than one type, so every type mapped to FileScanFailed
	/// counts.
	/// </summary>
	public bool IsFailedFileScan => NotificationEventTypeCategories == NotificationEventTypeCategories.FileScanFailed;

	public bool IsSurvey => NotificationEventType == NotificationEventType.InvitedToSurvey;

	public bool IsGeneralInformation => NotificationEventType == NotificationEventType.GeneralInformationSent;
	public bool IsOSOutdated => NotificationEventType == NotificationEventType.OSOutdated;

	/// <summary>
	/// Shows OriginalTitle in large bold type above the Content HTML. Accepting opens Url
	/// externally; any other result calls onCancel, if one was given.
	/// </summary>
	public async void RedirectToUrl(Action? onCancel = null)
	{
		try
		{
			var titleFontSize = 24;
			// The trailing block with a non-breaking space adds an empty line before the content.
			var linkDescription = $"<div><span style=\"font-size:{titleFontSize}pt;\"><strong>{OriginalTitle}</strong></span></div>" +
								  $"<div>\u00A0</div>";
			// A true result from the dialog counts as acceptance.
			var addToCalendar = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
			{
				IsHtmlText = true,
				Description = linkDescription+(Content?.Html??string.Empty),
				CancelBtnTxt = "SURVEY_NOTIFICATION_DO_NOT_PARTICIPATE".Translate(),
				OKBtnTxt = "CALENDAR_ACCEPT_EVENT_BUTTON".Translate(),
				Title = string.Empty,
				ShowLogo = true,
				ShowCloseButton = true,
				ShouldDismissOnOutsideClick = false,
				ShouldCloseWorkAsCancel = false,
			});
			if (addToCalendar)
			{
				await Browser.OpenAsync(Url, BrowserLaunchMode.External);
			}
			else
			{
				onCancel?.Invoke();
			}
		}
		catch (Exception)
		{
		}
	}
}
