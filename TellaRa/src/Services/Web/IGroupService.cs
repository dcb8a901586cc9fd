using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Models.Groups;
using TellaRa.Models.Groups.GetGroupByProfileContext;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web;

/// <summary>
/// Worker to get group and profile service information from the backend
/// </summary>
public interface IGroupService : ISimpleService
{
    /// <summary>
    /// Calls the service and gets the group with the given id
    /// </summary>
    Task<AulaServiceResponse<Group>> GetGroup(long groupId);

    /// <summary>
    /// Gets members (role = member) of a group/channel
    /// </summary>
    /// <param name="groupId"></param>
    /// <param name="roles"></param>
    /// <returns></returns>
    Task<AulaServiceResponse<List<MembershipLightPortalRoleGroupResultModel>>> GetMembershipsLight(long groupId, List<PortalRole> roles);

    /// <summary>
    /// Allows using the current InstitutionProfiles token to join a guardian to/remove from a channel
    /// </summary>
    /// <param name="institutionProfileIds"></param>
    /// <param name="groupId">Id for the channel to join</param>
    /// <param name="groupRole">Activity type (add, remove, update) and Member/Leader for member to join/remove as</param>
    /// <returns>The service response</returns>
    Task<AulaServiceResponse<bool>> JoinOrLeaveGroup(long[] institutionProfileIds, long groupId,
        GroupActionType groupRole);

    /// <summary>
    /// Calls the backend and retrieves the groups by the criterias defined in <see cref="GroupByContextRequestModel"/>
    /// </summary>
    Task<AulaServiceResponse<GroupByContextResultModel[]>> GetGroupByContext(GroupByContextRequestModel groupByContextRequestModel);
}
