/*
 * Carries the parameters for fetching a group's memberships and turns them into the request body.
 * The role enums are converted to their API strings.
 */
using TellaRa.Enums;
using TellaRa.Services;
using System.Linq;
namespace TellaRa.Models.Groups.GetMemberships
{
    public class GetMembershipsRequestModel
    {
        /// <summary>
        /// Defaults to true, so only actual members are asked for unless a caller clears it.
        /// </summary>
        public bool FilterOnlyMember { set; get; } = true;

        public GetMembershipsRequestModel(long groupId)
        {
            GroupId = groupId;
        }

        public long GroupId { get; set; }

        public int? Limit { get; set; }

        public PortalRole[] PortalRoles { get; set; }

        public object ToApiObject()
        {
            // When PortalRoles is null the "?." keeps portalRoles null instead of sending an empty
            // array. For example, two roles become two role strings.
            return new
            {
                groupId = GroupId,
                limit = Limit,
                filterOnlyMember = FilterOnlyMember,
                portalRoles = PortalRoles
                    ?.Select(x => x.ToPortalRoleString()).ToArray()
            };
        }
    }
}
