/*
 * Message notification view model that copies group, folder, thread, message text and common inbox
 * fields from the container at construction. The nullable folder and inbox ids stay null when the
 * container lacks them.
 */
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels
{
    public class NotificationMessageViewModel : BaseNotificationViewModel
    {
        /// <summary>
        /// Only the container constructor is offered, unlike the calendar-based view models.
        /// </summary>
        public NotificationMessageViewModel(NotificationContainerViewModel model) : base(model)
        {
			GroupName = model.GroupName;
            GroupId = model.GroupId;
            FolderId = model.FolderId;
            ThreadId = model.ThreadId;
            MessageText = model.MessageText;
            CommonInboxName = model.CommonInboxName;
            CommonInboxId = model.CommonInboxId;
        }

		public string? GroupName { get; set; }
        public long GroupId { get; set; }
        public long? FolderId { get; set; }
        public long ThreadId { get; set; }
        public string? MessageText { get; set; }
        public long? CommonInboxId { get; set; }
        public string? CommonInboxName { get; set; }
    }
}
