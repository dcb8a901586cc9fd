/*
 * Holds the notification fetch filter, either left empty or copied from a notification table
 * filter.
 */
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.Models.Notification.Api
{
    public class GetNotificationsApiParameter
    {
        public GetNotificationsApiParameter() { }

        public GetNotificationsApiParameter(NotificationTableViewFilter filter)
        {
            ActiveChildrenIds = filter.ActiveChildrenIds;
            ActiveInstitutionCodes = filter.ActiveInstitutionCodes;
            // The filter's OtherCalendarsOwnerInstProfileId lands in OtherCalendarsOwnerProfileId.
            OtherCalendarsOwnerProfileId = filter.OtherCalendarsOwnerInstProfileId;
        }

        /// <summary>
        /// With NullValueHandling.Ignore, a null array is left out of the JSON rather than sent as
        /// null. OtherCalendarsOwnerProfileId lacks this attribute.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long[] ActiveChildrenIds { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] ActiveInstitutionCodes { get; set; }

        public long? OtherCalendarsOwnerProfileId { get; set; }
    }
}
