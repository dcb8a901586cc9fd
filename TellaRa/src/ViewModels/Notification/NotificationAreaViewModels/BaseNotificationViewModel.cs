/*
 * Carries one notification's identity, event type, area, institution and widget fields. The
 * copying constructor takes nine of these from a container model, leaving Content and Url null;
 * the parameterless constructor leaves every property at its default for callers to set.
 */
using TellaRa.DTOs.Calendar;
using TellaRa.Enums.Notifications;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.Notification.NotificationAreaViewModels
{
    public class BaseNotificationViewModel
    {
        public string NotificationId { get; set; }

        public NotificationEventType NotificationEventType { get; set; }

        public string InstitutionCode { get; set; }

        public NotificationType NotificationType { get; set; }

        public NotificationArea NotificationArea { get; set; }

        public long InstitutionProfileId { get; set; }
        
        public int? WidgetId { get; set; }
        
        public string WidgetName { get; set; }
        
        public HtmlDto Content { get; set; }
        
        public string Url { get; set; }
        
        public long? GeneralInformationId { get; set; }

        /// <summary>
        /// Reads every field straight from model, so a null model throws at the first assignment;
        /// no value is checked or transformed on the way.
        /// </summary>
        public BaseNotificationViewModel(NotificationContainerViewModel model)
        {
            NotificationId = model.NotificationId;
            GeneralInformationId = model.GeneralInformationId;
            NotificationEventType = model.NotificationEventType;
            InstitutionCode = model.InstitutionCode;
            NotificationType = model.NotificationType;
            NotificationArea = model.NotificationArea;
            InstitutionProfileId = model.InstitutionProfileId;
            WidgetId = model.WidgetId;
            WidgetName = model.WidgetName;
        }

        public BaseNotificationViewModel()
        {
        }
    }
}
