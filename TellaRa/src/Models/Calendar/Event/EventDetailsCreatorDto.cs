/*
 * Describes an event's creator: profile ids, names, portal and institution roles, and institution.
 */
using TellaRa.Enums;

namespace TellaRa.Models.Calendar.Event
{
    public class EventDetailsCreatorDto
    {
        /// <summary>
        /// JSON "id" fills InstitutionProfileId; ProfileId is a separate value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")] public long InstitutionProfileId { get; set; }
        public long ProfileId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Metadata { get; set; }
        public PortalRole Role { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public InstitutionRole InstitutionRole { get; set; }
    }
}
