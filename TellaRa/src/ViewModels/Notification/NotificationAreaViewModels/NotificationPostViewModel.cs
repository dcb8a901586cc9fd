/*
 * Post notification view model built on the calendar view model. It adds a post title and id and
 * its own deletion rule.
 */
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels
{
	public class NotificationPostViewModel : NotificationCalendarViewModel
	{
		public NotificationPostViewModel(NotificationContainerViewModel model) : base(model)
		{
			Title = model.Title;
			OriginalTitle = model.OriginalTitle;
			PostTitle = model.PostTitle;
			RelatedInstitution = model.RelatedInstitution;
			PostId = model.PostId;
			GroupName = model.GroupName;
			GroupId = model.GroupId;
			IsNoNeedToResponse = model.IsNoNeedToResponse;
		}

		public string? PostTitle { get; set; }
        public long PostId { get; set; }
        public string? ResponderName { get; set; }
        public string? SenderName { get; set; }

		public bool IsDeletionRulesInfo => NotificationEventType == Enums.Notifications.NotificationEventType.DeletionRulesInfo;

		public override bool ShouldDeleteNotification
		{
			get
			{
				// Simpler than the base rule: any post notification with no response needed or a
				// deleted event is removed, except surveys and deletion-rules info. A deleted
				// EventChangedBySomeoneElse notification is removed here but kept by the base
				// rule.
				if ((IsNoNeedToResponse || DeletedEvent)
				&& !IsSurvey
				&& !IsDeletionRulesInfo)
				{
					return true;
				}
				return false;
			}
		}
	}
}
