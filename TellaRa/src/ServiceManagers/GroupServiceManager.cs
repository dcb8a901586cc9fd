/*
 * Wraps the group web service. Each public call forwards to the service, passes the response
 * through the base manager's error handling, and then shapes the result for the caller. A
 * successful join or leave triggers a full profile refresh. UpdateGroups fetches the current
 * profile and rewrites the singleton GroupManager's Groups list from that profile's institution
 * groups and municipal groups, so that list is state shared with the rest of the app.
 */
namespace TellaRa.ServiceManagers
{
    using Enums;
    using Enums.Groups;
    using Models.Common.Api.Files.Parameters;
    using Models.Web;
    using ServiceHandling.ErrorHandlers;
    using Utils;
    using ViewModels;

    public class GroupServiceManager : GenericServiceManager<Services.Web.IGroupService>, IGroupServiceManager
    {
        /// <summary>
        /// Builds its own concrete GroupService; the other constructor takes an IGroupService from
        /// the caller instead.
        /// </summary>
        public GroupServiceManager() : base(new Services.Web.GroupService())
        {
        }

        public GroupServiceManager(Services.Web.IGroupService serviceManager) : base(serviceManager)
        {
        }

        public async Task<AulaServiceResponse<Models.Groups.Group>> GetGroup(long id)
        {
            AulaServiceResponse<Models.Groups.Group> response = await Service.GetGroup(id);

            // Errors go to a session-expired handler and to the 403 handler below; the response is
            // returned to the caller whatever its status.
            await HandleResponseShowError(response, new SessionExpiredErrorHandler(), CreateGroupNotFoundHandler());

            return response;
        }

        /// <summary>
        /// Builds a handler whose predicate matches only HTTP 403 responses and whose factory wraps
        /// the failed response in an ApiFailWithDetailsException; GetGroup and GetMembershipsLight
        /// each build a fresh instance per call.
        /// </summary>
        public ThrowExceptionErrorHandler CreateGroupNotFoundHandler()
        {
            return new ThrowExceptionErrorHandler(
                (serviceResponse) => serviceResponse.Status.HttpCode == 403,
                (serviceResponse) =>
                    new Exceptions.API.ApiFailWithDetailsException<object>(serviceResponse)
            );
        }

        public async Task<AulaServiceResponse<bool>> SetMembership(long[] regardingInstitutionProfileId, long groupId, GroupActionType groupRole)
        {
            // An empty id array means the current user: it becomes a single-element array holding
            // the current institution profile id, or -1 when none is set. Example: [] with profile
            // id 42 becomes [42]; [7, 8] is sent unchanged.
            long[] wrapSingleId = regardingInstitutionProfileId.Any()
                ? regardingInstitutionProfileId
                : new[] { Services.Singleton.ProfileManager.Instance.InstitutionProfileId ?? -1 };

            var response = await Service.JoinOrLeaveGroup(wrapSingleId, groupId, groupRole);

            await HandleResponseShowError(response);

            // Only a response whose Data is true refreshes the profile; a null response or false
            // Data skips the refresh.
            if (response?.Data ?? false)
            {
                await ForceUpdateProfileAfterJoiningOrLeavingGroup();
            }

            return response;
        }

        private async Task ForceUpdateProfileAfterJoiningOrLeavingGroup()
        {
            // ignoreException is false, so a failure during the refresh propagates out of
            // SetMembership even though the membership call itself already succeeded.
            await ProfileServiceManager.Instance.UpdateAllProfileInformation(ignoreException: false);
        }

        public async Task<List<ProfileRecipientViewModel>> GetMembershipsLight(long groupId, string groupName, List<PortalRole> roles = null)
        {
            try
            {
                AulaServiceResponse<List<DTOs.Group.ResultModel.MembershipLightPortalRoleGroupResultModel>> response =
                    await Service.GetMembershipsLight(groupId, roles);

                await HandleResponseShowError(response,
                    new SessionExpiredErrorHandler(),
                    CreateGroupNotFoundHandler());

                // Flattens the role groups into one list: each institution profile becomes a
                // recipient carrying its group's PortalRole, the Otp relation when it has an
                // OtpInboxId, and its picture URL wrapped as download arguments. Example: groups
                // holding 2 and 3 profiles yield 5 recipients; null Data yields an empty list.
                List<ProfileRecipientViewModel> returnObj =
                response?.Data?.SelectMany(roleGroup =>
                         roleGroup.InstitutionProfiles.Select(instProfile => new ProfileRecipientViewModel(
                             null,
                             instProfile.FullName,
                             null,
                             null,
                             null,
                             roleGroup.PortalRole,
                             instProfile.ProfileId,
                             instProfile.InstitutionProfileId,
                             instProfile.ShortName,
                             null,
                             instProfile.OtpInboxId.HasValue ? UserRelationType.Otp : UserRelationType.Others,
                             new DownloadFileFromAulaArguments() { Url = instProfile.ProfilePictureUrl },
                             false,
                             null,
                             null,
                             instProfile.OtpInboxId,
                             instProfile.Metadata
                         )))
                        ?.ToList() ?? new List<ProfileRecipientViewModel>();

                return returnObj;
            }
            catch (Exception)
            {
                // do nothing
            }

            // Reached only when something above threw, including exceptions raised by the error
            // handlers; the caller then gets an empty list, the same result as a group with no
            // members.
            return new List<ProfileRecipientViewModel>();

        }

        /// <summary>
        /// Fetches detailed informaiton about groups matching the user's current profile context (same municipality and institution) and selected role
        /// </summary>
        public async Task<Models.Groups.GetGroupByProfileContext.GroupByContextResultModel[]> GetGroupByProfileContext(Models.Groups.GetGroupByProfileContext.GroupByContextRequestModel groupByContextRequestModel)
        {
            AulaServiceResponse<Models.Groups.GetGroupByProfileContext.GroupByContextResultModel[]> result =
                await Service.GetGroupByContext(groupByContextRequestModel);

            await HandleResponseShowError(result);

            // A null result and null Data both give an empty array, so callers never receive null.
            if (result?.Data == null)
            {
                return Array.Empty<Models.Groups.GetGroupByProfileContext.GroupByContextResultModel>();
            }

            return result.Data;

        }

        public async Task<bool> UpdateGroups(bool silently = false)
        {
            // Fetches the profile for the current portal role; silently is passed straight through
            // to GetProfile.
            AulaServiceResponse<Models.ProfileModels.Profile> response = await ProfileServiceManager.Instance.GetProfile(silently, ProfileUtil.GetCurrentPortalRole());
            // The group list is rewritten only when the fetch succeeded with data; otherwise the
            // old list stays and false is returned.
            var returnObj = response.Success && response.Data != null;
            if (returnObj)
            {
                UpdateGroups(response.Data);
            }

            return returnObj;
        }

        public static void UpdateGroups(Models.ProfileModels.Profile profile)
        {
            // Update list of groups available in user groups ...
            Services.Singleton.GroupManager.Instance.Groups = profile.Institutions
                .SelectMany(inst => inst.Groups.Select(gr =>
                {
                    // Stamps each group object with the code of the institution it was listed
                    // under, changing the profile's own objects in place, before the list is
                    // de-duplicated by Id and assigned over the previous Groups list.
                    gr.InstitutionCode = inst.InstitutionCode;
                    return gr;
                }).ToList())
                .DistinctByCustom(gr => gr.Id)
                .ToList();

            // Add municipal groups, if any, to list
            if (profile.MunicipalGroups != null)
            {
                // Municipal groups are appended after the Id de-duplication, so they are not
                // filtered against the institution groups.
                Services.Singleton.GroupManager.Instance.Groups.AddRange(profile.MunicipalGroups);
            }
        }
    }
}
