/*
 * Declares asynchronous master data calls: updating the profile picture, reading master data for
 * onboarding or for a profile, and posting updates. The failSilently and isOnboarding flags let
 * callers choose the mode.
 */
using TellaRa.DTOs;
using TellaRa.DTOs.MasterData;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.ViewModels.MasterData;

namespace TellaRa.Interfaces;

public interface IMasterDataServiceManager
{
    Task<ProfilePictureDto> UpdateProfilePicture(UpdateProfilePictureRequestModel requestModel);

    Task<MasterDataModelViewModel> GetMasterDataForOnboarding();

    Task<MasterDataModelViewModel> GetProfileMasterData(ProfileMasterDataArgument argument,
        bool failSilently);

    Task<bool> UpdateMasterData(PostMasterDataDto data, bool isOnboarding);
}
