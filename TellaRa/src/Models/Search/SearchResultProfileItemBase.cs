/*
 * Holds the fields shared by profile search results, mapping the JSON id to InstitutionProfileId
 * and the JSON email to ExternalEmail. Role is worked out from the PortalRole string on each read,
 * and MainGroupName gives an empty string when no main group is set.
 */
using TellaRa.Models.ProfileModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using TellaRa.Utils;
using TellaRa.Enums.Groups;

namespace TellaRa.Models.Search;
public class SearchResultProfileItemBase : SearchResultItem
{
    /// <summary>
    /// InstitutionProfileId is a public field, not a property, and Json.NET still maps it through
    /// the attribute.
    /// </summary>
    [JsonProperty("id")]
    public long InstitutionProfileId;
    public long? ProfileId { get; set; }
    public Address Address { get; set; }
    public string PortalRole { get; set; }
    /// <summary>
    /// Calls the GetInstitutionRole extension on PortalRole each time it is read.
    /// </summary>
    public Enums.PortalRole Role => PortalRole.GetInstitutionRole();
    public Enums.InstitutionRole? InstitutionRole { get; set; }
    public string HomePhoneNumber { get; set; }
    public string MobilePhoneNumber { get; set; }
    public string WorkPhoneNumber { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Gender { get; set; }
    public string AulaEmail { get; set; }

    [JsonProperty("email")]
    public string ExternalEmail { get; set; }

    public List<RoleDefinition> RoleDefinitions { get; set; }
    public MainGroup MainGroup { get; set; } = null;
    public string ShortName { get; set; }
    public string Metadata { get; set; }

    public List<RelatedGroup> RelatedGroups { get; set; }

    public string MainGroupName
    {
        // Returns an empty string, never null, when MainGroup is unset.
        get { return this.MainGroup == null ? string.Empty : this.MainGroup.Name; }
    }

    public Common.Api.Files.Parameters.DownloadFileFromAulaArguments ProfilePicture { get; set; }
}
