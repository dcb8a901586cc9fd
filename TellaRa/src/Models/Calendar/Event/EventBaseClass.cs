/*
 * Holds the calendar event fields shared by EventDetailsDto and EventSimpleDto, which add
 * detail-level and list-level members on top. Type stays a raw string here, and invited groups
 * come in two shapes: InviteeGroups with role names and InvitedGroups as plain group records.
 * Resources are described by the nested EventResource type.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.Event
{
    public class EventBaseClass
    {
        public string InstitutionCode { get; set; }
        public bool? AllDay { get; set; }
        public bool? OldAllDay { get; set; }
        public bool AddedToInstitutionCalendar { get; set; }
        public bool HideInOwnCalendar { get; set; }
        public DateTime? ResponseDeadline { get; set; }
        public bool IsDeadlineExceeded { get; set; }
        public DateTime EndDateTime { get; set; }
        public DateTime StartDateTime { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public bool? Private { get; set; }
        public bool? ResponseRequired { get; set; }
        public IEnumerable<long> BelongsToProfiles { get; set; }
        public IEnumerable<long> BelongsToResources { get; set; }
        /// <summary>
        /// Id is an int here, while the request models carry event ids as long.
        /// </summary>
        public int Id { get; set; }
        public int? SecurityLevel { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? OldEndDateTime { get; set; }
        public DateTime? OldStartDateTime { get; set; }
        public List<EventGroupWithRolesDTO> InviteeGroups { get; set; }
        public List<SimpleGroupDto> InvitedGroups { get; set; }

        public string PrimaryResourceText { get; set; }
        public EventResource PrimaryResource { get; set; }
        public List<EventResource> AdditionalResources { get; set; }
        public string AdditionalResourceText { get; set; }
        
        public RepeatingEventDto Repeating { get; set; }
        
        /// <summary>
        /// Nullable, so an absent response stays null rather than taking the enum's default value.
        /// </summary>
        public ResponseType? ResponseStatus { get; set; }
        public bool DirectlyRelated { get; set; }
        
        public long? MaximumNumberOfParticipants { get; set; }
        public long? ActualNumberOfParticipants { get; set; }

        public DateTime? OccurrenceDateTime { get; set; }
        /// <summary>
        /// A resource attached to an event; its category is read from the JSON key
        /// "ResourceCategory" into Category.
        /// </summary>
        public class EventResource
        {
            public string Name { get; set; }
            public string Label { get; set; }
            public string Value { get; set; }
            [JsonProperty("ResourceCategory")] public ResourceCategory Category { get; set; }
            public string InstitutionCode { get; set; }
            public string InstitutionName { get; set; }
            public int Id { get; set; }
            public string ShortName { get; set; }

            /// <summary>
            /// Wraps only the resource type, matching a nested category object in the JSON.
            /// </summary>
            public class ResourceCategory
            {
                public ResourceType ResourceType { get; set; }
            }
        }
    }
}
