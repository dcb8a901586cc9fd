/*
 * Document notification holding file and document ids. IsSecureDocument is fixed at construction
 * from whether the type is NewOrUpdatedSecureDocument.
 */
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels;

public class NotificationDocumentViewModel : BaseNotificationViewModel
{
	public NotificationDocumentViewModel(NotificationContainerViewModel model) : base(model)
	{
		CommonFileId = model.CommonFileId;
		DocumentId = model.DocumentId;
		IsSecureDocument = model.NotificationEventType == NotificationEventType.NewOrUpdatedSecureDocument;
	}

	public long CommonFileId { get; set; }
	public long DocumentId { get; set; }
	/// <summary>
	/// Read-only, so only the container constructor sets it.
	/// </summary>
	public bool IsSecureDocument { get; }
}
