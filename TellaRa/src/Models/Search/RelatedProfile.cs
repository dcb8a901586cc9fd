/*
 * Describes a profile linked to a profile search result, with both its profile id and its
 * institution profile id.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Search;

public class RelatedProfile
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public long ProfileId { get; set; } // This is actual profileId.

    /// <summary>
    /// The payload's JSON key "id" is mapped here, so it fills InstitutionProfileId rather than
    /// ProfileId.
    /// </summary>
    [JsonProperty("id")] // This is institutionProfileId.
    public long InstitutionProfileId { get; set; }
    public string RelationType { get; set; }
    public string AulaEmail { get; set; }
    public MainGroup MainGroup { get; set; }
    public string Metadata { get; set; }
}
