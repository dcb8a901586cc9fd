/*
 * A user's institution profile as sent by the API. The JSON "id" fills InstitutionProfileId, which
 * is distinct from ProfileId.
 */
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.Models.Institutions;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api
{
    public class ProfileApiDto
    {
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }

        public long ProfileId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Role { get; set; }
        public string ShortName { get; set; }
        public string MainGroupName { get; set; }

        public string Metadata { get; set; }

        public Institution Institution { get; set; }
        /// <summary>
        /// The profile picture is read straight into DownloadFileFromAulaArguments, so it arrives
        /// as a name and URL pair.
        /// </summary>
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
    }
}
