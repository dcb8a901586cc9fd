/*
 * Gallery notification view model that copies album, media, related-child and title fields from
 * the container. IsDeletionRulesInfo flags the deletion-rules type.
 */
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels
{
    public class NotificationGalleryViewModel : BaseNotificationViewModel
    {
        public NotificationGalleryViewModel(NotificationContainerViewModel model) : base(model)
        {
            AlbumId = model.AlbumId;
            AlbumName = model.AlbumName;
            MediaIds = model.MediaIds;
            RelatedChildInstitutionProfileId = model.RelatedChildInstitutionProfileId;
            RelatedChildName = model.RelatedChildName;
            Title = model.Title;
        }

		public long? AlbumId { get; set; }
        public string? AlbumName { get; set; }
        /// <summary>
        /// Null when the container holds no media ids.
        /// </summary>
        public long[]? MediaIds { get; set; }
        public long? RelatedChildInstitutionProfileId { get; set; }
        public string? RelatedChildName { get; set; }
        /// <summary>
        /// Get-only, so the constructor fixes the title.
        /// </summary>
        public string? Title { get; }
        public bool IsDeletionRulesInfo => NotificationEventType == Enums.Notifications.NotificationEventType.DeletionRulesInfo;
    }
}
