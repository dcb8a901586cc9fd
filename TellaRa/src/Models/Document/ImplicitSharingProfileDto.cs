using System.Collections.Generic;
using TellaRa.Enums.Document;
using Newtonsoft.Json;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// A profile that gets a document through the children it is associated with, and the
    /// permission that overrides it.
    /// </summary>
    public class ImplicitSharingProfileDto
    {
        [JsonProperty("institutionProfile")]
        public SimpleInstitutionProfileDto SimpleInstitutionProfileDto { get; set; }

        [JsonProperty("permissionOverride")]
        public ImplicitSharingPermissionOverride PermissionOverrideEnum { get; set; }
    }

    public class GetImplicitSharingsDto
    {
        public List<ImplicitSharingProfileDto> ImplicitSharings { get; set; } = new List<ImplicitSharingProfileDto>();
    }

    /// <summary>
    /// A changed permission for one implicitly sharing profile, sent with a created or updated
    /// document.
    /// </summary>
    public class ImplicitSharingOverride
    {
        public long InstitutionProfileId { get; set; }

        [JsonProperty("permissionOverride")]
        public ImplicitSharingPermissionOverride PermissionOverrideEnum { get; set; }
    }
}
