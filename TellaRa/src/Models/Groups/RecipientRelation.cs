/*
 * Describes a person related to a recipient, with names, metadata, main group and role string. The
 * portal role is derived from that string.
 */
using TellaRa.Enums;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using TellaRa.Mapper;

namespace TellaRa.Models.Groups
{
    public class RecipientRelation
    {
        [JsonProperty("id")]
        public long InstProfileId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName { get; set; }

        public string ShortName { get; set; }

        public string Metadata { get; set; }

        public string Role { get; set; }

        public string MainGroupName { get; set; }

        /// <summary>
        /// Mapped from the Role string through the shared mapper on every read. Nothing is cached,
        /// so changing Role changes the result.
        /// </summary>
        public PortalRole PortalRole => AutoMapperConfig.AulaMapper.Map<PortalRole>(Role);
    }
}
