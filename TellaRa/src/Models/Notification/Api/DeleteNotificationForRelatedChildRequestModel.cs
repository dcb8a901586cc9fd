/*
 * Request body for deleting notifications tied to a related child, serialized with
 * Newtonsoft.Json. The three enum properties are hidden from JSON and sent instead as their names,
 * through string getters that keep the original property names.
 */
using System;
using TellaRa.Enums;
using Newtonsoft.Json;

using TellaRa.Enums.Notifications;

namespace TellaRa.Models.Notification.Api
{
    public class DeleteNotificationForRelatedChildRequestModel
    {
        public long? InstitutionProfileId { get; set; }
        public long? RelatedChildInstitutionProfileId { get; set; }
        [JsonIgnore] public NotificationEventType NotificationEventType { get; set; }
        [JsonIgnore] public NotificationArea NotificationArea { get; set; }
        [JsonIgnore] public NotificationType NotificationType { get; set; }
        /// <summary>
        /// Each getter calls ToString on its enum, so renaming an enum member changes the value
        /// sent, and an undefined numeric value is sent as digits.
        /// </summary>
        [JsonProperty("NotificationEventType")]
        public string NotificationEventTypeString => NotificationEventType.ToString();
        [JsonProperty("NotificationArea")]
        public string NotificationAreaString => NotificationArea.ToString();
        [JsonProperty("NotificationType")]
        public string NotificationTypeString => NotificationType.ToString();
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
