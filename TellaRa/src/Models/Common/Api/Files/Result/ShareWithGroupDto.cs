/*
 * A group that something is shared with, implementing ILinkedGroupResultModel: its id, names,
 * institution, portal roles, membership count and whether members may be shown.
 */
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class ShareWithGroupDto : ILinkedGroupResultModel
    {
        public long Id { get; set; }
        public PortalRole[] PortalRoles { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string InstitutionCode { get; set; }
        public string InstitutionName { get; set; }
        public MembershipCountResultModel MembershipCount { get; set; }
        public bool AllowMembersToBeShown { get; set; }
    }
}
