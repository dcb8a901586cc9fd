/*
 * The base profile shared by the institution, child and consent profiles, holding ids, names, role
 * text and picture; the JSON field "id" fills InstitutionProfileId.
 */
using TellaRa.DTOs;
using TellaRa.Enums;
using TellaRa.Interfaces.Profile;
using TellaRa.Mapper;
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels
{
    public class InstitutionProfileBase : IInstitutionProfile
    {
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }
        public long ProfileId { get; set; }
        public long UniPersonId { get; set; }
        public long? MailBoxId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string Metadata { get; set; }
        public string Role { get; set; }
        public string EncryptionKey { get; set; }
        public ProfilePictureDto ProfilePicture { get; set; }
        public string MainGroup { get; set; }
        /// <summary>
        /// Converts Role to the enum on each read: a null Role gives PortalRole.Other, and any
        /// other text goes through the shared AutoMapper configuration's mapping to PortalRole.
        /// </summary>
        public PortalRole PortalRoleEnum => Role == null
            ? PortalRole.Other
            : AutoMapperConfig.AulaMapper.Map<PortalRole>(Role);
    }
}
