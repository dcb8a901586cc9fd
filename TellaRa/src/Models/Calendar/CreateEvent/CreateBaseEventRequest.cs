/*
 * Shared request body for creating or updating calendar events; whether EventId is set decides
 * which profile id key goes into the JSON.
 */
using TellaRa.Enums.Calendar;
using System.Collections.Generic;

namespace TellaRa.Models.Calendar.CreateEvent
{
    public class CreateBaseEventRequest
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long? EventId { get; set; }

        /// <summary>
        /// Never serialized itself; it only feeds CreateInstProfileId or UpdateInstProfileId.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long? FromInstProfileId { get; set; }
        
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName = "CreatorInstProfileId")]
        public long? CreateInstProfileId
        {
            // Example: EventId null and FromInstProfileId 42 sends "CreatorInstProfileId": 42 and
            // no "InstitutionProfileId"; with EventId 7 the key flips.
            get => EventId == null ? FromInstProfileId : null;
        }
        
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, PropertyName = "InstitutionProfileId")]
        public long? UpdateInstProfileId
        {
            get => EventId != null ? FromInstProfileId : null;
        }
        
        public string Title { get; set; }
        [Newtonsoft.Json.JsonIgnore] public EventType EventTypeEnum { get; set; }
        /// <summary>
        /// Derived on each read from EventTypeEnum, which is itself left out of the JSON.
        /// </summary>
        public string Type => EventTypeEnum.ToEventTypeString();
        public string Description { get; set; }
        public long[] InviteeIds { get; set; }
        public List<InviteeGroupRequest> InviteeGroups { get; set; }
        public long[] CoOrganizerIds { get; set; }
        public List<long> InvitedOtpInboxIds { get; set; }
        public long[] AttachmentIds { get; set; }
        
        public bool HideInOwnCalendar { get; set; }
        public string ResponseDeadline { get; set; }
    }

    /// <summary>
    /// One invited group with the portal roles, as strings, invited within it.
    /// </summary>
    public class InviteeGroupRequest
    {
        public long GroupId { get; set; }
        public List<string> PortalRoles { get; set; }
    }
}
