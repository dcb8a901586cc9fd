/*
 * Profile of a file's creator, implementing IInstitutionProfile. The JSON "id" fills
 * InstProfileId, and InstitutionProfileId simply mirrors that value.
 */
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Interfaces.Profile;
using TellaRa.Mapper;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaFileResultProfileDto : IInstitutionProfile
    {
        [JsonProperty("id")]
        public long InstProfileId { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public string Role { get; set; }

        public long ProfileId { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string Metadata { get; set; }

        /// <summary>
        /// Maps the Role string through the shared AutoMapper configuration on every read; the
        /// result is not cached.
        /// </summary>
        public PortalRole PortalRoleEnum => AutoMapperConfig.AulaMapper.Map<PortalRole>(Role);

        public long InstitutionProfileId => InstProfileId;

        public AulaFileContent ProfilePicture { get; set; }
    }
}
