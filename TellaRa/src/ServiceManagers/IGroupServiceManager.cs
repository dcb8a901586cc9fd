using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Exceptions;
using TellaRa.Models.Groups;
using TellaRa.Models.Groups.GetGroupByProfileContext;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.ServiceManagers.ServiceHandling.ErrorHandlers;
using TellaRa.Services.Web;
using TellaRa.SQLiteData.Managers;
using TellaRa.ViewModels;

namespace TellaRa.ServiceManagers
{
    /// <summary>
    /// The service manger to handle all REST requests regarding Groups
    /// </summary>
    public interface IGroupServiceManager
    {
        /// <summary>
        /// Return group by group id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<AulaServiceResponse<Group>> GetGroup(long id);

        /// <summary>
        /// Create a handler to check if group isn't found and act according
        /// </summary>
        ServiceHandling.ErrorHandlers.ThrowExceptionErrorHandler CreateGroupNotFoundHandler();

        /// <summary>
        /// Sets a member to channel
        /// </summary>
        /// <param name="regardingInstitutionProfileIds"></param>
        /// <param name="groupId"></param>
        /// <param name="groupRole"></param>
        /// <returns></returns>
        Task<AulaServiceResponse<bool>> SetMembership(long[] regardingInstitutionProfileIds, long groupId, GroupActionType groupRole);

        /// <summary>
        /// Call the webservice to get the list of memberships of a group
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="groupName">The name of the group</param>
        /// <param name="roles"></param>
        /// <returns>The list of memberships of the channel</returns>
        Task<List<ProfileRecipientViewModel>> GetMembershipsLight(long groupId, string groupName,
            List<PortalRole> roles = null);

        /// <summary>
        /// Calls the backend and retrieves the groups by the criterias defined in <see cref="GroupByContextRequestModel"/>
        /// </summary>
        Task<GroupByContextResultModel[]> GetGroupByProfileContext(GroupByContextRequestModel groupByContextRequestModel);

        /// <summary>
        /// Updates the groups
        /// </summary>
        /// <param name="silently">If set to true, does not throw exceptions or notify the user about errors. Defaults to false</param>
        Task<bool> UpdateGroups(bool silently = false);
        /// <summary>
        /// Handles an error response through the given handlers and shows the error to the user.
        /// </summary>
        Task HandleResponseShowError<X>(AulaServiceResponse<X> response, params IServiceHandler[] handlers);
        /// <summary>
        /// Handles an error response through the given handlers without showing it to the user.
        /// </summary>
        Task HandleResponseIgnoreError<X>(AulaServiceResponse<X> response, params IServiceHandler[] handlers);
        /// <summary>
        /// Handles an error response with the given handler manager; the other two methods are
        /// variants of this one.
        /// </summary>
        Task HandleResponse<X>(AulaServiceResponse<X> response, ServiceHandlerManager serviceManager,
            IServiceHandler[] handlers);
    }
}
