/*
 * Describes a group found by search, with its access, membership and dashboard flags and its list
 * of admins.
 */
using System;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums.Groups;

namespace TellaRa.Models.Search;

/// <summary>
/// Represents a document of type <see cref="TellaRa.Enums.Search.SearchResultItemType.Group"/>
/// </summary>
public class SearchResultGroupItem : SearchResultItem
{
    
    public long Id { get; set; }
    public string Status { get; set; }
    public string Access { get; set; }
    /// <summary>
    /// Nullable, so a missing value is kept apart from false.
    /// </summary>
    public bool? DashboardEnabled { get; set; }
    public bool CurrentUserCanAccessGroupDashboard { get; set; }
    public string MembershipRole { get; set; }
    public GroupTypeEnum Type { get; set; }
    /// <summary>
    /// Nullable, so an unknown membership stays null instead of false.
    /// </summary>
    public bool? IsGroupMember { get; set; }
    public string ShortName { get; set; }
    public MembershipCountResultModel MembershipCount { get; set; }
    public bool AllowMembersToBeShown { get; set; }
    /// <summary>
    /// Each admin entry holds an institution profile id and name fields.
    /// </summary>
    public SearchResultGroupAdmin[] Admins { get; set; }



    /// <summary>
    /// FullName arrives as its own field and is not built from FirstName and LastName.
    /// </summary>
    public class SearchResultGroupAdmin
    {
        public long InstitutionProfileId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
    }

    

}
