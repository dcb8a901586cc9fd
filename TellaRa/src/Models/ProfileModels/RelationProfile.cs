/*
 * A profile related to another profile, holding names, mailbox id, main group name, picture
 * content, a nested institution and a role already typed as PortalRole; the JSON field "id" fills
 * InstitutionProfileId.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Institutions;
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels
{
    public class RelationProfile
    {
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }
        public long ProfileId { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string LastName { get; set; }
        public long MailBoxId { get; set; }
        public string ShortName { get; set; }
        public string MainGroupName { get; set; }
        public string Metadata { get; set; }
        public AulaFileContent ProfilePicture { get; set; }
        public Institution Institution { get; set; }
        public PortalRole Role { get; set; }
    }
}
