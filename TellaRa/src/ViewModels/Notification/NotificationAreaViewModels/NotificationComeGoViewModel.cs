/*
 * Notification view model for come-and-go events. It reuses the calendar view model and reassigns
 * a subset of the same fields from the container after the base constructor has already copied
 * them.
 */
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels
{
	public class NotificationComeGoViewModel : NotificationCalendarViewModel
	{
		public NotificationComeGoViewModel(NotificationContainerViewModel model) : base(model)
		{
			VacationRequestName = model.VacationRequestName;
			RelatedChildName = model.RelatedChildName;

			// Same UTC rule as the base: only a vacation response with both dates set is
			// converted, so the result matches what the base assigned.
			StartDate = model is { NotificationEventType: Enums.Notifications.NotificationEventType.VacationResponseRequired, StartDate: not null, EndDate: not null }
				? model.StartDate.Value.ToUniversalTime()
				: model.StartDate;
			
			EndDate = model is { NotificationEventType: Enums.Notifications.NotificationEventType.VacationResponseRequired, StartDate: not null, EndDate: not null }
				? model.EndDate.Value.ToUniversalTime()
				: model.EndDate;
			Title = model.Title;
			OriginalTitle = model.OriginalTitle;
			OtherCalendarInstitutionProfileId = model.OtherCalendarInstitutionProfileId;
			EventId = model.EventId;
			RelatedChildInstitutionProfileId = model.RelatedChildInstitutionProfileId;
			IsPresenceTimesRequired = model.IsPresenceTimesRequired;
			NoteToGuardians = model.NoteToGuardians;
			VacationRegistrationResponseId = model.VacationRegistrationResponseId;
			DeletedEvent = model.DeletedEvent;
		}
		
		public NotificationComeGoViewModel()
		{
		}
	}
}
