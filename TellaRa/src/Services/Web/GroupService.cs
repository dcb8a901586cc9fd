/*
 * Reads groups and memberships and posts join or leave actions. Request models are turned into
 * query objects with ToApiObject before Get.
 */
using TellaRa.Configuration;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Models.Groups;
using TellaRa.Models.Groups.GetGroupByProfileContext;
using TellaRa.Models.Groups.GetMemberships;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web;

public class GroupService : SimpleService, IGroupService
{
    public async Task<AulaServiceResponse<Group>> GetGroup(long groupId)
    {
        // The id travels in the URL path, so the query is an empty object.
        return await Get<Group>(Urls.GET_GROUP(groupId), new { });
    }

    /// <summary>
    /// Only members of the group are listed, optionally narrowed to some portal roles.
    /// </summary>
    public async Task<AulaServiceResponse<List<MembershipLightPortalRoleGroupResultModel>>> GetMembershipsLight(long groupId, List<PortalRole> roles)
    {
        // A null roles list leaves PortalRoles null instead of failing on ToArray.
        var request = new GetMembershipsRequestModel(groupId) { PortalRoles = roles?.ToArray() };
        return await Get<List<MembershipLightPortalRoleGroupResultModel>>(Urls.GET_MEMBERSHIP_LIGHT, request.ToApiObject());
    }

    public async Task<AulaServiceResponse<bool>> JoinOrLeaveGroup(long[] institutionProfileIds, long groupId, GroupActionType groupRole)
    {
        // One endpoint serves both join and leave; the action string from ToApiString decides
        // which, and Post reads the bool from the body.
        return await Post<bool>(Urls.JOIN_OR_LEAVE_GROUP, new
        {
            groupId,
            institutionProfileIds,
            action = groupRole.ToApiString()
        });
    }

    public async Task<AulaServiceResponse<GroupByContextResultModel[]>> GetGroupByContext(GroupByContextRequestModel groupByContextRequestModel)
    {
        // The context model is converted with ToApiObject, and the answer is read as an array.
        return await Get<GroupByContextResultModel[]>(Urls.GET_GROUPS_BY_CONTEXT, groupByContextRequestModel.ToApiObject());
    }
}
