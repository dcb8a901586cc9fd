using TellaRa.Configuration;
using TellaRa.DTOs;
using TellaRa.DTOs.MasterData;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.MasterData;

namespace TellaRa.Services.Web;

public class MasterDataService : SimpleService
{
    /// <summary>
    /// The master data of every profile of the login, one per portal role.
    /// </summary>
    public async Task<AulaServiceResponse<MasterDataDTO>> GetOnboardingMasterData()
    {
        return await Get<MasterDataDTO>(Urls.GET_ONBOARDING_MASTER_DATA, new { });
    }

    public async Task<AulaServiceResponse<MasterDataModelViewModel>> GetProfileMasterData(ProfileMasterDataArgument argument)
    {
        return await Get<MasterDataModelViewModel>(Urls.GET_MASTER_DATA, argument);
    }

    public async Task<AulaServiceResponse<bool>> PostMasterData(PostMasterDataDto data)
    {
        return await SimplePost(Urls.POST_MASTER_DATA, data);
    }

    /// <summary>
    /// A request without a media id removes the picture.
    /// </summary>
    public async Task<AulaServiceResponse<ProfilePictureDto>> PostUpdateProfilePicture(UpdateProfilePictureRequestModel requestModel)
    {
        return await Post<ProfilePictureDto>(Urls.UPDATE_DELETE_PROFILE_PICTURE, requestModel);
    }
}
