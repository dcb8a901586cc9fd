/*
 * View model for a failed file scan notification. It extends the post view model with thread,
 * inbox, folder, document, album and profile-picture ids, and offers a static HTML formatter that
 * colours a two-line message.
 */
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels;

public class NotificationFileScanFailedViewModel : NotificationPostViewModel
{
	public NotificationFileScanFailedViewModel(NotificationContainerViewModel model) : base(model)
	{
		ThreadId = model.ThreadId;
		CommonInboxId = model.CommonInboxId;
		FolderId = model.FolderId;
		DocumentId = model.DocumentId;
		AlbumId = model.AlbumId;
		ProfilePictureInstitutionProfileId = model.ProfilePictureInstitutionProfileId;
	}

	public long ThreadId { get; set; }
	public long? CommonInboxId { get; set; }
	public long? FolderId { get; set; }
	public long DocumentId { get; set; }
	public long? AlbumId { get; set; }
	public long? ProfilePictureInstitutionProfileId { get; set; }
	public static string ApplyHtmlStylingToNotificationMessage(string textToStyle, string firstLineColorHex, string secondLineColorHex)
	{
		if (string.IsNullOrEmpty(textToStyle))
			return string.Empty;

		// Splits on the first newline only, so "a\nb\nc" puts "a" in the first colour and "b\nc"
		// in the second; without a newline, the second font element is empty.
		var lines = textToStyle.Split('\n', 2);

		var firstLine = lines.Length > 0 ? lines[0] : string.Empty;
		var secondLine = lines.Length > 1 ? lines[1] : string.Empty;

		var padding = "padding: 0;";
		var margin = "margin: 0;";
		var lineSpacing = "line-height: 1.5;";

		return $"<span style='{margin} {padding} {lineSpacing}'>" +
			   $"<font color='{firstLineColorHex}'>{firstLine}</font><br/>" +
			   $"<font color='{secondLineColorHex}'>{secondLine}</font>" +
			   $"</span>";
	}
}
